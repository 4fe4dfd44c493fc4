/*
 * Keeps timed callbacks in a linked list sorted by due time, measured on an elapsed-time timer
 * that is either owned or shared. AddTimedEvent stamps each event with the timer's current elapsed
 * time plus the delay and inserts it before the first later event. ProcessEventList must be
 * polled: it pops due events from the head and runs them. Purge drops events on one side of a
 * time. Add and Purge both restart the list's single enumeration cursor.
 */
using UnityEngine;

public delegate void EventCallback( object obj );

public class EventList 
{
	/// <summary>
	/// One queued event; either callback may be set, and if both are, the object callback runs
	/// first.
	/// </summary>
	private class eventItem : List.Element
	{
		public float time;
		public object data;
		public EventCallback callback ;
		public System.Action actionCallback;
	}

	public enum PurgeType
	{
		Before,
		After
	}

	private List eventList;
	private Timers.Elapsed elapsedTimer;
	/// <summary>
	/// Added to elapsed time when judging due events, so a positive offset fires events that much
	/// earlier.
	/// </summary>
	private float timerOffset;
	
	public EventList()
	{
		eventList = new List();
		elapsedTimer = new Timers.Elapsed();
		elapsedTimer.StartTimer();
	}

	/// <summary>
	/// The given timer is not started here; its owner must run it.
	/// </summary>
	public EventList( Timers.Elapsed timer )
	{
		eventList = new List();
		elapsedTimer = timer;
	}

	public void SetTimerOffset( float offset )
	{
		this.timerOffset = offset;
	}
	
	public void Purge( float time, PurgeType pt )
	{
		// The list is ascending by time, so a Before purge can return at the first event it keeps:
		// times 1, 2, 5 with Purge(3, Before) remove 1 and 2, then stop at 5.
		eventList.ResetEnumeration();
		while( eventList.NextEnumeration() )
		{
			eventItem item = eventList.GetCurrentEnumeration() as eventItem;
			if( item == null )
				continue;

			// If the event lies on the purged side of the given time, purge the event.
			if( ( pt == PurgeType.After && item.time > time ) ||
				( pt == PurgeType.Before && item.time < time ) )
			{
				eventList.Remove( item );
				// Removing moves the list's cursor, so the walk restarts from the head.
				eventList.ResetEnumeration();
			}
			else if( pt == PurgeType.Before )
				return;
		}
	}

	public bool IsEmpty { get { return ( eventList.Count == 0 ); } }

	public Timers.Elapsed EventTimer { get { return elapsedTimer; } }

	// Add a timed event, callback will be called with the data parameter given in delta seconds from now
	public void AddTimedEvent( float timeFromNow, EventCallback callback, object data )
	{
		eventItem i = new eventItem();
		i.time = elapsedTimer.ElapsedTime + timeFromNow;
		i.callback = callback;
		i.data = data;

		eventList.ResetEnumeration();
		while( eventList.NextEnumeration() )
		{
			eventItem current = eventList.GetCurrentEnumeration() as eventItem;
			if( current == null ) 
				continue;
			// Strict comparison puts a new event after existing ones with the same time, so equal
			// times fire in the order added.
			if( current.time > i.time )
			{
				eventList.InsertBefore( current, i );
				return;
			}
		}
		eventList.InsertTail( i );
	}

	// Add a timed event, callback will be called in delta seconds from now
	public void AddTimedEvent( float timeFromNow, System.Action callback )
	{
		eventItem i = new eventItem();
		i.time = elapsedTimer.ElapsedTime + timeFromNow;
		i.actionCallback = callback;
		
		eventList.ResetEnumeration();
		while( eventList.NextEnumeration() )
		{
			eventItem current = eventList.GetCurrentEnumeration() as eventItem;
			if( current == null ) 
				continue;
			if( current.time > i.time )
			{
				eventList.InsertBefore( current, i );
				return;
			}
		}
		eventList.InsertTail( i );
	}

	// Must call this periodically.
	public void ProcessEventList()
	{
		while ( true )
		{
			eventItem item = eventList.GetHead() as eventItem;
			// Only the head is checked because it is the earliest. Removing it before the call
			// lets callbacks add events; due ones run in this same pass.
			if( item != null && item.time <= elapsedTimer.ElapsedTime + timerOffset )
			{
				eventList.Remove( item );
				try 
				{
					if ( item.callback != null )
						item.callback( item.data );

					if( item.actionCallback != null )
						item.actionCallback();
				}
				catch( System.Exception e )
				{
					Debug.LogError( e );
				}
			}
			else
				break;
		}
	}
}

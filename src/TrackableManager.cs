using UnityEngine;

public class TrackableManager 
{
	/// <summary>
	/// Names must be unique, checked before insertion. Data stored as null looks untracked to
	/// FindItem.
	/// </summary>
	public void TrackItem( string name, object data )
	{
		List.KeyElement item = new List.KeyElement( name, data );
		Utils.Assert( FindItem( name ) == null, "Item " + name + " already exists in the TrackableManager." );
		list.InsertTail( item );
	}

	// Find an item being tracked, or return null.
	public object FindItem( string name )
	{
		// Repeated lookups of one name use the list's cached last match.
		List.KeyElement item = list.FindElement( name );
		return item != null ? item.Data : null;
	}

	// Return the trackable item as an int if it's an int.
	public TrackableInt FindInt( string name )
	{
		// Null when the name is missing or holds a different type; the same holds for the finders
		// below.
		return FindItem( name ) as TrackableInt;
	}

	// Return the trackable item as a float if it's a float.
	public TrackableFloat FindFloat( string name )
	{
		return FindItem( name ) as TrackableFloat;
	}

	// Return the trackable item as a string if it's a string.
	public TrackableString FindString( string name )
	{
		return FindItem( name ) as TrackableString;
	}

	// Return the trackable item as a bool if it's a bool.
	public TrackableBool FindBool( string name )
	{
		return FindItem( name ) as TrackableBool;
	}

	private List list = new List();
	private static TrackableManager s_mgr;
	public static TrackableManager Instance
	{
		get
		{
			// Created on first access.
			if ( s_mgr == null )
				s_mgr = new TrackableManager();
			return s_mgr;
		}
	}
};

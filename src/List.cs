using UnityEngine;
using System.Collections;

/// <summary>
/// Doubly linked list with one built-in enumeration cursor (walk). Nested enumerations, FindElement
/// and Remove all share and move that cursor.
/// </summary>
public class List
{
	public delegate void EnumCallback( Element elem );

	// A list element
	public class Element
	{
		public Element next;
		public Element prev;
		public virtual void Clear()
		{
			next = null;
			prev = null;
		}
	}

	// An element with an associated key string
	public class KeyElement : Element
	{
		public KeyElement( string name ) { this.name = name; }
		public KeyElement( string name, object data ) { this.name = name; this.data = data; }
		private string name;
		private object data;

		public virtual string Name { get { return name; } set { name = value; } }
		public virtual object Data { get { return data; } set { data = value; } }

	}

	private int count;

	/// <summary>
	/// While true, the next NextEnumeration returns walk itself instead of advancing.
	/// </summary>
	private bool enumFirst;
	private bool cancelEnum;

	private Element walk;
	private Element head;
	private Element tail;

	/// <summary>
	/// Cache for FindElement. Remove clears it.
	/// </summary>
	private KeyElement lastSearch;

	// Construction
	public List() { }

	// Member accessories
	public int Count { get { return count; } }

	// Tail insert
	public void InsertTail( Element elem )
	{
		if( head == null )
		{
			InsertHead( elem );
			return;
		}

		++count;

		// Drops any old links so an element can be reinserted. An element belongs to at most one
		// list at a time.
		elem.Clear();
		tail.next = elem;
		elem.prev = tail;
		tail = elem;
	}

	// Head insert
	public void InsertHead( Element elem )
	{
		elem.Clear();

		++count;
		if( head == null )
		{	
			head = elem;
			tail = elem;
			return;
		}

		elem.next = head;
		head.prev = elem;
		head = elem;
	}

	// Insert a new element in line with an existing one
	public void InsertAfter( Element elem, Element newElem )
	{
		if( head == null )
		{
			InsertHead( newElem );
			return;
		}

		++count;
		
		// elem must already be in this list. newElem takes over elem's old next link.
		newElem.next = elem.next;
		newElem.prev = elem;
		elem.next = newElem;

		if( newElem.next != null )
			newElem.next.prev = newElem;
		else
			tail = newElem;
	}

	// Insert a new element in line with an existing one
	public void InsertBefore( Element elem, Element newElem )
	{
		if( head == null )
		{
			InsertHead( newElem );
			return;
		}

		++count;

		Utils.Assert( elem != null, "InsertBefore: Reference element is null" );
		Utils.Assert( newElem != null, "InsertBefore: new element is null" );

		// newElem.prev is read from elem.prev before that link is overwritten.
		newElem.next = elem;
		newElem.prev = elem.prev;
		elem.prev = newElem;

		if( newElem.prev != null )
			newElem.prev.next = newElem;
		else
			head = newElem;
	}

	private bool ValidateList()
	{
		return true;
	}

	// Replace the indicated item with the second element
	public void Swap( Element item1, Element item2 )
	{
		if( item1 == item2 )
			return;

		Utils.Assert( ValidateList(), "The list was invalid before attempting to swap." );
		Utils.Assert( item1 != null, "List:Swap - Item 1 to swap is null." );
		Utils.Assert( item2 != null, "List:Swap - Item 2 to swap is null." );

		// All four neighbours are captured before any link is rewired.
		Element item1Prev = item1.prev;
		Element item1Next = item1.next;

		Element item2Prev = item2.prev;
		Element item2Next = item2.next;

		// A neighbour that is the other item is skipped here. The self-pointing fix below handles
		// adjacent items.
		if( item1Next != null && ( item1Next != item2 ) )
		{
			item1Next.prev = item2;
		}

		if( item1Prev != null && ( item1Prev != item2 ) )
		{
			item1Prev.next = item2;
		}

		if( item2Next != null && ( item2Next != item1 ) )
		{
			item2Next.prev = item1;
		}

		if( item2Prev != null && ( item2Prev != item1 ) )
		{
			item2Prev.next = item1;
		}

		item1.next = item2Next;
		item1.prev = item2Prev;

		item2.next = item1Next;
		item2.prev = item1Prev;

		// Adjacent items would otherwise point at themselves
		if( item1.next == item1 )
			item1.next = item2;
		if( item1.prev == item1 )
			item1.prev = item2;
		if( item2.next == item2 )
			item2.next = item1;
		if( item2.prev == item2 )
			item2.prev = item1;

		// head and tail are fixed last because the links above no longer tell which item was
		// first.
		if( item1 == head )
		{
			head = item2;
		}
		else if( item2 == head )
		{
			head = item1;
		}

		if( item1 == tail )
		{
			tail = item2;
		}
		else if( item2 == tail )
		{
			tail = item1;
		}

		Utils.Assert( ValidateList(), "The list was invalid after swapping." );

		// Ends any enumeration in progress: the next NextEnumeration returns false.
		walk = null;
	}

	/// <summary>
	/// Moves item toward its sorted position by swapping with neighbours. cmp &gt; 0 means item
	/// belongs after the other element, &lt; 0 before it.
	/// </summary>
	private void MoveItem( Element item, CompareCallback cmp )
	{
		// Compare with the element prior and next to see if we need to move around.
		bool didSwap = false;

		do
		{
			didSwap = false;

			// Move to the end?
			if( item.next != null && cmp( item, item.next ) > 0 )
			{
				Swap( item, item.next );
				didSwap = true;
			}

			// Move to head?
			if( item.prev != null && !didSwap && cmp( item, item.prev ) < 0 )
			{
				Swap( item, item.prev );
				didSwap = true;
			}
		} while( didSwap );
	}

	// Sort the list based on the callback value
	public void Sort( CompareCallback cmp )
	{
		Element node = head;
		Utils.Assert( ValidateList(), "The list was invalid before starting the sort routine." );

		Element next;
		while( node != null && node != tail )
		{
			// next is captured first because MoveItem may carry node elsewhere.
			next = node.next;
			MoveItem( node, cmp );
			node = next;
		}
	}
	

	// Remove - Move next to prev and clear.
	public void Remove( Element elem )
	{
		// elem must be in this list. count drops unconditionally.
		--count;

		lastSearch = null;

		if( elem == head )
		{
			head = head.next;
			if ( head == null )
			{
				tail = null;
			}
			else
			{
				head.prev = null;
				// The cursor goes to the new head with enumFirst set. An enumeration in progress
				// then continues with it instead of skipping it.
				walk = head;
				enumFirst = true;
			}
			return;
		}
		else if ( elem == tail )
		{
			tail = tail.prev;
			tail.next = null;
			// Removing the tail ends any enumeration in progress.
			walk = null;
			return;
		}

		// The cursor goes back one step, so the next NextEnumeration yields the element that
		// followed elem.
		walk = elem.prev;
		elem.prev.next = elem.next;
		elem.next.prev = elem.prev;

		elem.Clear();
	}

	// start a new enumeration
	public bool ResetEnumeration()
	{
		// Reset the enumeration
		walk = head;
		enumFirst = true;
		cancelEnum = false;
		// True only if the list is non-empty.
		return ( walk != null );
	}

	// Return true if rv was set to an item, false if the enumeration was completed.
	public bool NextEnumeration()
	{
		if( cancelEnum )
			return false;

		// Check for head as an enumeration
		if( walk != null && !enumFirst )
			walk = walk.next;

		enumFirst = false;
		return ( walk != null );
	}

	public void EnumerateWithCallback( EnumCallback callback )
	{
		// The callback may call CancelEnumeration or Remove the current element. Both keep the
		// walk consistent.
		if( !ResetEnumeration() )
		{
			return;
		}

		while( NextEnumeration() )
		{
			callback( GetCurrentEnumeration() );
		}
	}

	/// <summary>
	/// Cancel an enumeration.. if an enumeration is happening, the enumeration will be canceled
	/// at the next visited iteration, or your callback will immediately stop.
	/// </summary>
	public void CancelEnumeration()
	{
		cancelEnum = true;
	}

	// Return an array of elements and return it
	public Element[] GetElementArray()
	{
		// Sized from count, so count must match the linked length.
		Element[]	ary = new Element[count];
		Element		elemWalk = head;
		int			i = 0;

		while( elemWalk != null )
		{
			ary[i++] = elemWalk;
			elemWalk = elemWalk.next;
		}

		return ary;
	}

	// Return an array of KeyElements.
	public KeyElement[] GetKeyElementArray()
	{
		// Two passes: first count the KeyElements, then fill an exact-size array.
		int count = 0;
		Element elem = head;

		while ( elem != null )
		{
			if ( elem as KeyElement != null )
				count++;
			elem = elem.next;
		}

		KeyElement[] ary = new KeyElement[count];
		elem = head;

		int i = 0;
		while ( elem != null )
		{
			KeyElement kv = elem as KeyElement;
			if ( kv != null )
				ary[i++] = kv;
			elem = elem.next;
		}

		return ary;
	}

	/// <summary>
	/// Find an element with the given name in the list or null if no element by the name exists.
	/// This resets the enumeration and moves the walker.
	/// </summary>
	public KeyElement FindElement( string name )
	{
		// Check if this is a subsequent search for an element with the same data
		if ( lastSearch != null )
		{
			// Repeated lookups of the same name return without walking the list.
			if ( lastSearch.Name == name )
			{
				return lastSearch;
			}
			else
			{
				lastSearch = null;
			}
		}

		// Moves the shared cursor, so calling this during another enumeration disturbs it.
		if ( !ResetEnumeration() )
			return null;

		while ( NextEnumeration() )
		{
			KeyElement elem = walk as KeyElement;
			if ( elem == null )
				continue;
			
			if ( elem.Name == name )
			{
				lastSearch = elem;
				return elem;
			}
		}
		
		// Couldn't locate the item in the list
		return null;
	}

	// Set the data for the list denoted by the given name
	public void SetData( string name, object data, bool insertAtEnd = true )
	{
		KeyElement elem = FindElement( name );
		if ( elem == null )
		{
			// Doesn't exist, create a new one.
			if ( insertAtEnd )
				InsertTail( new KeyElement( name, data ) );
			else
				InsertHead( new KeyElement( name, data ) );
		}
		else
		{
			// Set the value of the element.
			elem.Data = data;
		}
	}

	/// <summary>
	/// Attempt to retrieve a value from the list given a name.
	/// </summary>
	/// <param name="name">Name of the value to retrieve</param>
	/// <param name="data">Value returned</param>
	/// <returns>True if the item was found.</returns>
	public bool GetData( string name, out object data )
	{
		KeyElement elem = FindElement( name );
		if ( elem == null )
		{
			// Not found, return failure.
			data = null;
			return false;
		}
		else
		{
			data = elem.Data;
			return true;
		}
	}

	public Element GetCurrentEnumeration()
	{
		return walk;
	}

	/// <summary>
	/// Get the head of the list, or null if the list is empty
	/// </summary>
	public Element GetHead()
	{
		return head;
	}

	/// <summary>
	/// Get the tail of the list, or null if the list is empty
	/// </summary>
	public Element GetTail()
	{
		return tail;
	}
}

// Pure Virtual Stack List - Simple stack, LIFO (last in First Out)
public class Stack : List
{
	// Construction
	public Stack() { }

	// Push an item on the stack
	public void Push( Element elem )
	{
		InsertTail( elem );
	}

	// Pop an item
	public Element Pop()
	{
		Element rv;
		rv = GetTail();
		Remove( rv );
		return rv;
	}

	public bool IsEmpty { get { return ( GetTail() == null ); } }
}

public class Queue : List
{
	public Queue() { }

	public void Add( Element elem )
	{
		InsertTail( elem );
	}

	public Element GetNext()
	{
		Element rv;
		rv = GetHead();
		Remove( rv );
		return rv;
	}
	public bool IsEmpty { get { return ( GetHead() == null ); } }
}

// A heap is a Pure Virtual Stack List implementation which contains the decendent
// class CreateItem
public class Heap : Stack
{
	/// <summary>
	/// Wrapper that carries one pooled object through the free and used stacks.
	/// </summary>
	public class HeapElement : Element
	{
		public object data;
	}

	public Heap()
	{
		emptyElements = new Stack();
	}

	// Initialize the heap with a number of new instances preconfigured
	public bool InitializeHeap( int preCreateSize )
	{
		for( int i = 0; i < preCreateSize; i++ )
		{
			HeapElement hE = new HeapElement();
			hE.data = CreateItem();
			Push( hE );
		}

		return true;
	}

	// To be implemented by the derivative class.. used to create an object for the Alloc function
	// If no object was contained in the list.
	public virtual object CreateItem()
	{ return null; }

	/// <summary>
	/// Pops a free wrapper, or creates a new one through CreateItem when none is free. Either way
	/// the wrapper goes onto emptyElements, which tracks items handed out.
	/// </summary>
	protected virtual object Alloc()
	{
		if( IsEmpty )
		{
			HeapElement hE = new HeapElement();
			hE.data = CreateItem();
			emptyElements.Push( hE );
			return hE.data;
		}

		HeapElement hEl = Pop() as HeapElement;
		emptyElements.Push( hEl );
		return hEl.data;
	}

	public void Free( object data )
	{
		if ( trackUsedItems )
		{
			// If we're tracking used heap items, we must remove it from the used heap list
            emptyElements.ResetEnumeration();
			while ( emptyElements.NextEnumeration() )
			{
				HeapElement hEl = emptyElements.GetCurrentEnumeration() as HeapElement;
				// Matches by reference, not by value.
				if ( hEl.data == data )
				{
					// Remove it from the EmptyElements Heap
					emptyElements.Remove( hEl );
					Push( hEl );
					return;
				}
			}
			
			// This is evidence a bad usage of the heap was used. This means we've freed an object
			// which was never in the used list.
			Utils.LogError( "Unable to locate object in the used heap.", new object[] { } );
		}

		// Without tracking, a wrapper is taken from the handed-out stack or newly made, whichever
		// object it held.
		HeapElement el;
		if ( emptyElements.IsEmpty )
			el = new HeapElement();
		else
			el = emptyElements.Pop() as HeapElement;

		el.data = data;
		Push( el );
	}

	// Track the used items.. defaults to TRUE.
	// If you know for a fact that you guarantee freeing the same object, you can
	// set 'false' for a speedup.  Free's without tracking will cause increase in use
	// or 'black' list of the heap is misused.  Use with caution.
	public bool TrackUsedItems { get { return trackUsedItems; } set { trackUsedItems = value; } }

	// Get access to the used list.. useful in >>> game < < < situation to keep pooling
	// memory and only reusing freed items.  Its use should only be for debug/statistic/error
	// handling purposes though.
	public Stack UsedList { get { return emptyElements; } }

	/// <summary>
	/// Holds wrappers of objects currently handed out by Alloc.
	/// </summary>
	private Stack emptyElements;
	private bool trackUsedItems = true;
}

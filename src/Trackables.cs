// Generic trackable ilst
using UnityEngine;
/// <summary>
/// Holds a value, ignores writes while read-only, and raises trackers with the old and new value on
/// each change.
/// </summary>
public class Trackables<T>
{
	// Track value changes
	public delegate void ValueChanged( T oldValue, T newValue );
	public event ValueChanged trackers;

	public bool IsReadOnly { get { return readOnly; } set { readOnly = value; } }

	public virtual T Value 
	{
		get { return val; }
		set
		{
			if ( readOnly ) 
				return;
			
			// The equality skip applies only after a value is set, so with the default constructor
			// a first write of 0 to an int still fires trackers and sets HasValue.
			if ( Equals( value, val ) && hasValue ) 
				return; // Set was identical, check hasValue in the case val was initialized to the same by the constructor.

			// Track changes
			if ( trackers != null ) 
				trackers( val, value );

			val = value;
			hasValue = true;
		}
	}
	public virtual bool HasValue { get { return hasValue; } }

	public virtual void Flush()
	{ }

	public Trackables() { }

	public Trackables( T value ) { val = value; hasValue = true;}

	private T val;
	private bool hasValue = false;
	private bool readOnly = false;
};

public class TrackableInt : Trackables<int>
{
	public TrackableInt( int i ) : base(i) { }
	public TrackableInt() : base() { }
}

public class TrackableFloat : Trackables<float>
{
	public TrackableFloat( float f ) : base(f) { }
	public TrackableFloat() : base() { }
}

public class TrackableString : Trackables<string>
{
	public TrackableString( string s ) : base(s) { }
	public TrackableString() : base() { }
}

public class TrackableBool : Trackables<bool>
{
	public TrackableBool( bool b ) : base(b) { }
	public TrackableBool() : base() { }
}

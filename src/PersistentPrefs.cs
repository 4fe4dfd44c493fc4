using UnityEngine;

public class PersistentInt : TrackableInt
{
	private string name;
	
	public PersistentInt( string name, int defaultValue ) : base()
	{
		this.name = name;
		base.Value = PlayerPrefs.GetInt( name, defaultValue );
	}

	public override int Value 
	{
		get { return base.Value; }
		set 
		{
			// If it's read only, return the same value
			if ( IsReadOnly )
				return; 

			// Value changed - update here.
			if ( base.Value != value )
				PlayerPrefs.SetInt( name, value );
			
			base.Value = value;
		}
	}
}

public class PersistentFloat : TrackableFloat
{
	private string name;

	public PersistentFloat( string name, float defaultValue ) : base()
	{
		this.name = name;
		base.Value = PlayerPrefs.GetFloat( name, defaultValue );
	}

	public override float Value 
	{
		get { return base.Value; }
		set 
		{
			// If it's read only, return the same value
			if ( IsReadOnly )
				return; 

			// Value changed - update here.
			if ( base.Value != value )
				PlayerPrefs.SetFloat( name, value );
			
			base.Value = value;
		}
	}
}

public class PersistentString : TrackableString
{
	private string name;
	
	public PersistentString( string name, string defaultValue ) : base()
	{
		this.name = name;
		base.Value = PlayerPrefs.GetString( name, defaultValue );
	}

	public override string Value 
	{
		get { return base.Value; }
		set 
		{
			// If it's read only, return the same value
			if ( IsReadOnly )
				return;

			// Value changed - update here.
			if ( base.Value != value )
				PlayerPrefs.SetString( name, value );
			
			base.Value = value;
		}
	}
}

public class PersistentBool : TrackableBool 
{
	private string name;

	public PersistentBool( string name, bool defaultValue ) : base()
	{
		this.name = name;
		base.Value = ( PlayerPrefs.GetInt( name, defaultValue ? 1 : 0 ) == 1 ? true : false );
	}

	public override bool Value
	{
		get { return base.Value; }
		set 
		{
			// If it's read only, return the same value
			if ( IsReadOnly )
				return;

			// Value changed - update here.
			if ( base.Value != value )
				PlayerPrefs.SetInt( name, value ? 1 : 0 );
			
			base.Value = value;
		}
	}
}

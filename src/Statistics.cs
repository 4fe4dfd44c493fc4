/*
 * Keeps named int and float statistics in a Database that callers assign through DB, with a lazily
 * created shared instance. Record adds an entry on first use and overwrites it afterwards; the
 * high, low and increment helpers read the current value with a default and then call Record.
 */
using UnityEngine;

public class Statistics
{
	public void RecordHigh( string name, int val )
	{
		// With no entry the default 0 applies, so a first value of 0 or less is never recorded.
		int high = GetIntStat( name, 0 );
		if ( high < val )
			Record( name, val );
	}

	public void RecordHigh( string name, float val )
	{
		float high = GetFloatStat( name, 0 );
		if ( high < val )
			Record( name, val );
	}

	public void RecordLow( string name, int val )
	{
		// With int.MaxValue as the default, the first value is recorded unless it equals
		// int.MaxValue.
		int low = GetIntStat( name, int.MaxValue );
		if ( low > val )
			Record( name, val );
	}

	public void RecordLow( string name, float val )
	{
		float oldStat = GetFloatStat( name, float.MaxValue );
		Utils.Log( "Old Stat: " + oldStat + " replacing: " + val );

		if ( GetFloatStat( name, float.MaxValue ) > val )
			Record( name, val );
	}

	public void Incr( string name, int val )
	{
		// Example: stored 3 plus val 2 records 5; an absent stat counts as 0.
		val += GetIntStat( name, 0 );
		Record( name, val );
	}

	public void Incr( string name, float val )
	{
		val += GetFloatStat( name, 0 );
		Record( name, val );
	}

	public void Record( string name, int val )
	{
		if ( statsDB.HasInt( name ) )
		{
			statsDB.SetIntValue( name, val );
			return;
		}

		statsDB.AddIntEntry( name, val );
	}

	public void Record( string name, float val )
	{
		if( statsDB.HasFloat( name ) )
		{
			statsDB.SetFloatValue( name, val );
			return;
		}

		statsDB.AddFloatEntry( name, val );
	}

	public int GetIntStat( string name, int def = 0 )
	{
		if ( statsDB == null )
			return def;

		return statsDB.GetIntValue( name, def );
	}

	public float GetFloatStat( string name, float def )
	{
		return statsDB.GetFloatValue( name, def );
	}
	public Database DB
	{
		get { return statsDB;  }
		set { statsDB = value; }
	}

	public DatabaseInt GetDBInt( string name, int defaultValue )
	{
		return new DatabaseInt( statsDB, name, defaultValue );
	}

	public DatabaseFloat GetDBFloat( string name, float defaultValue )
	{
		return new DatabaseFloat( statsDB, name, defaultValue );
	}

	private Database statsDB;

	private static Statistics s_mgr;
	public static Statistics Instance
	{
		get
		{
			if ( s_mgr == null )
				s_mgr = new Statistics();
			return s_mgr;
		}
	}
};

/*
 * Keeps one lazily created Database whose whole contents are encoded by GameSaver and stored under
 * a single persistent string key. Building the instance reads and decodes that string back into
 * the database, and the typed wrappers below bind their entries to it. Each wrapper setter writes
 * to the shared database and then re-encodes and stores all of it.
 */
using UnityEngine;

public class SecurePersistentDatabase
{
	public Database db;
	public PersistentString persist;

	/// <summary>
	/// Runs on first Instance access, so GameSaver.Instance must be usable before any secure value
	/// is constructed.
	/// </summary>
	private SecurePersistentDatabase()
	{
		db = new Database();

		// Connect the database to use the persist strings to battle HOX and other recovery attempts.
		persist = new PersistentString( "barrelsponge", string.Empty );

		// Decode the persisted data to reset our data.. probably not the first run through.
		string data = GameSaver.Instance.DecodeData( persist.Value );
		db.LoadDatabase( data );
	}

	public static SecurePersistentDatabase Instance
	{
		get
		{
			if ( s_inst == null )
				s_inst = new SecurePersistentDatabase();
			return s_inst;
		}
	}

	public void Flush()
	{
		// Encode the data and store it
		string data = GameSaver.Instance.EncodeData( db.ToString( 512, false ) );

		// Set the persist value
		persist.Value = data;
	}

	public static SecurePersistentDatabase s_inst;
}

public class SecurePersistentInt : DatabaseInt
{
	public SecurePersistentInt( string name, int def ) : base( SecurePersistentDatabase.Instance.db, name, def )
	{  }

	public override int Value 
	{
		get { return base.Value; }
		set 
		{
			// Set before flushing so the serialized database holds the new value; every assignment
			// re-encodes the entire database.
			base.Value = value;
			SecurePersistentDatabase.Instance.Flush();
		}
	}
}

public class SecurePersistentBool : DatabaseBool
{
	public SecurePersistentBool( string name, bool def ) : base( SecurePersistentDatabase.Instance.db, name, def )
	{  }

	public override bool Value 
	{
		get { return base.Value; }
		set 
		{
			base.Value = value;
			SecurePersistentDatabase.Instance.Flush();
		}
	}
}

public class SecurePersistentString : DatabaseString
{
	public SecurePersistentString( string name, string def ) : base( SecurePersistentDatabase.Instance.db, name, def )
	{  }

	public override string Value
	{
		get { return base.Value; }
		set
		{
			base.Value = value;
			SecurePersistentDatabase.Instance.Flush();
		}
	}
}

public class SecurePersistentFloat : DatabaseFloat
{
	public SecurePersistentFloat( string name, float def ) : base( SecurePersistentDatabase.Instance.db, name, def )
	{ }

	public override float Value
	{
		get { return base.Value; }
		set
		{
			base.Value = value;
			SecurePersistentDatabase.Instance.Flush();
		}
	}
}

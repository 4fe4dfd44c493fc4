using UnityEngine;

// One int key of a Database, read with its default
public class DatabaseInt
{
	private Database db;
	private string name;
	private int defaultValue;

	public DatabaseInt(Database db, string name, int defaultValue)
	{
		this.db = db;
		this.name = name;
		this.defaultValue = defaultValue;
	}

	public virtual int Value
	{
		get { return db.GetIntValue(name, defaultValue); }
		set { db.SetIntValue(name, value); }
	}

	// Hands the value on to the save: the owner of the database saves it while it is dirty
	public void Flush()
	{
		db.IsDirty = true;
	}
}

using UnityEngine;

// One string key of a Database, read with its default
public class DatabaseString
{
	private Database db;
	private string name;
	private string defaultValue;

	public DatabaseString(Database db, string name, string defaultValue)
	{
		this.db = db;
		this.name = name;
		this.defaultValue = defaultValue;
	}

	public virtual string Value
	{
		get { return db.GetStringValue(name, defaultValue); }
		set { db.SetStringValue(name, value); }
	}

	// Hands the value on to the save: the owner of the database saves it while it is dirty
	public void Flush()
	{
		db.IsDirty = true;
	}
}

using UnityEngine;

// One bool key of a Database, read with its default
public class DatabaseBool
{
	private Database db;
	private string name;
	private bool defaultValue;

	public DatabaseBool(Database db, string name, bool defaultValue)
	{
		this.db = db;
		this.name = name;
		this.defaultValue = defaultValue;
	}

	public virtual bool Value
	{
		get { return db.GetBoolValue(name, defaultValue); }
		set { db.SetBoolValue(name, value); }
	}

	// Hands the value on to the save: the owner of the database saves it while it is dirty
	public void Flush()
	{
		db.IsDirty = true;
	}
}

using UnityEngine;

// One float key of a Database, read with its default
public class DatabaseFloat
{
	private Database db;
	private string name;
	private float defaultValue;

	public DatabaseFloat(Database db, string name, float defaultValue)
	{
		this.db = db;
		this.name = name;
		this.defaultValue = defaultValue;
	}

	public virtual float Value
	{
		get { return db.GetFloatValue(name, defaultValue); }
		set { db.SetFloatValue(name, value); }
	}

	// Hands the value on to the save: the owner of the database saves it while it is dirty
	public void Flush()
	{
		db.IsDirty = true;
	}
}

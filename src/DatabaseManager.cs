/*
 * A lazily made single instance maps names, matched without regard to case, to databases;
 * ReplaceDatabase adds or overwrites the entry for a name, and GetDatabase returns null for an
 * unknown name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// The databases of the running game by name
public class DatabaseManager
{
	private static DatabaseManager s_inst;
	private Dictionary<string, Database> databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);

	public static DatabaseManager Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new DatabaseManager();
			return s_inst;
		}
	}

	public void ReplaceDatabase(string name, Database db)
	{
		databases[name] = db;
	}

	public Database GetDatabase(string name)
	{
		Database db;
		return databases.TryGetValue(name, out db) ? db : null;
	}
}

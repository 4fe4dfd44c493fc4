/*
 * Every entry sits both in a list, whose insertion order drives writing and enumeration, and in a
 * lookup dictionary over the same Entry objects; SetValue keeps the two in step. A key holds one
 * typed value, and setting it with another type changes it in place. Any real change flags this
 * database and each ancestor dirty, so checking the root is enough to notice a change anywhere.
 * Sub-databases keep a parent link that Path and MarkDirty climb, and GetSubDB walks '/'-separated
 * paths, creating missing levels on request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

// A tree of named sub-databases holding typed int, float, bool and string entries.
// Names and keys match without regard to case. ToString writes the text that LoadDatabase reads back.
public class Database
{
	private enum EntryType { Int, Float, Bool, String }

	private class Entry
	{
		public string Key;
		public EntryType Type;
		/// <summary>
		/// A boxed int, float or bool, or a string that may be null; its runtime type always
		/// matches Type, which the casts in the getters and in Write rely on.
		/// </summary>
		public object Value;
	}

	private string name = string.Empty;
	private Database parent;
	private bool isDirty;
	private List<Entry> entries = new List<Entry>();
	private Dictionary<string, Entry> lookup = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
	private List<Database> subDBs = new List<Database>();

	public Database()
	{
	}

	public string Name
	{
		get { return name; }
	}

	// Names from the root joined by '/'
	public string Path
	{
		get
		{
			if (parent == null)
				return string.Empty;

			string parentPath = parent.Path;
			// For a root whose child "a" holds "b", b's Path is "a/b"; the root's path is empty,
			// so its children get no leading slash.
			return parentPath.Length == 0 ? name : parentPath + "/" + name;
		}
	}

	// Turns on with any change in this database or below it
	public bool IsDirty
	{
		get { return isDirty; }
		set { isDirty = value; }
	}

	public int NumSubDB
	{
		get { return subDBs.Count; }
	}

	public int NumIntEntries
	{
		get
		{
			int count = 0;
			foreach (Entry e in entries)
			{
				if (e.Type == EntryType.Int)
					count++;
			}
			return count;
		}
	}

	private void MarkDirty()
	{
		for (Database db = this; db != null; db = db.parent)
			db.isDirty = true;
	}

	#region Sub databases

	/// <summary>
	/// Existing names are not checked, so two children may share a name; name lookups then return
	/// the first one added.
	/// </summary>
	public Database CreateSubDB(string name)
	{
		Database db = new Database();
		db.name = name;
		db.parent = this;
		subDBs.Add(db);
		MarkDirty();
		return db;
	}

	public Database GetSubDB(int index)
	{
		// An out-of-range index gives null rather than throwing.
		if (index < 0 || index >= subDBs.Count)
			return null;

		return subDBs[index];
	}

	public Database GetSubDB(string name)
	{
		return GetSubDB(name, false);
	}

	// The name may be a path of names joined by '/'
	public Database GetSubDB(string name, bool create)
	{
		Database db = this;

		// Empty parts from leading, trailing or doubled slashes are skipped, so "/a//b/" resolves
		// like "a/b" and an empty name returns this database.
		foreach (string part in name.Split('/'))
		{
			if (part.Length == 0)
				continue;

			Database sub = null;
			foreach (Database child in db.subDBs)
			{
				if (string.Equals(child.name, part, StringComparison.OrdinalIgnoreCase))
				{
					sub = child;
					break;
				}
			}

			if (sub == null)
			{
				// Without create, the first missing level ends the walk with null; with create,
				// each missing level is made in turn and flags the tree dirty.
				if (!create)
					return null;
				sub = db.CreateSubDB(part);
			}

			db = sub;
		}

		return db;
	}

	#endregion

	#region Entries

	private object GetValue(string key, EntryType type)
	{
		Entry e;
		// A key stored under another type reads as missing here.
		if (lookup.TryGetValue(key, out e) && e.Type == type)
			return e.Value;
		return null;
	}

	private void SetValue(string key, EntryType type, object value)
	{
		Entry e;
		if (lookup.TryGetValue(key, out e))
		{
			// An equal value of the same type is a no-op that leaves the dirty flags alone; Equals
			// compares boxed values by content, so setting 3 over a stored 3 changes nothing.
			if (e.Type == type && Equals(e.Value, value))
				return;
		}
		else
		{
			// A new key goes to the end of the list, so it is written after every existing entry.
			e = new Entry();
			e.Key = key;
			entries.Add(e);
			lookup.Add(key, e);
		}

		// An existing entry keeps its position and key spelling, even when its type changes.
		e.Type = type;
		e.Value = value;
		MarkDirty();
	}

	public bool HasInt(string key)
	{
		Entry e;
		return lookup.TryGetValue(key, out e) && e.Type == EntryType.Int;
	}

	public bool HasFloat(string key)
	{
		Entry e;
		return lookup.TryGetValue(key, out e) && e.Type == EntryType.Float;
	}

	public bool HasBool(string key)
	{
		Entry e;
		return lookup.TryGetValue(key, out e) && e.Type == EntryType.Bool;
	}

	public bool HasString(string key)
	{
		Entry e;
		return lookup.TryGetValue(key, out e) && e.Type == EntryType.String;
	}

	public int GetIntValue(string key, int def)
	{
		object value = GetValue(key, EntryType.Int);
		return value != null ? (int)value : def;
	}

	// An int entry reads as a float too
	public float GetFloatValue(string key, float def)
	{
		object value = GetValue(key, EntryType.Float);
		if (value != null)
			return (float)value;

		// Example: an int entry of 3 read as a float gives 3.0; a bool or string entry under that
		// key gives def.
		value = GetValue(key, EntryType.Int);
		return value != null ? (int)value : def;
	}

	public bool GetBoolValue(string key, bool def)
	{
		object value = GetValue(key, EntryType.Bool);
		return value != null ? (bool)value : def;
	}

	public string GetStringValue(string key, string def)
	{
		// A string entry holding null returns null, not def.
		return HasString(key) ? (string)lookup[key].Value : def;
	}

	public SerializeData GetSerializableString(string key)
	{
		return new SerializeData(GetStringValue(key, string.Empty));
	}

	public void SetIntValue(string key, int value)
	{
		SetValue(key, EntryType.Int, value);
	}

	public void SetFloatValue(string key, float value)
	{
		SetValue(key, EntryType.Float, value);
	}

	public void SetBoolValue(string key, bool value)
	{
		SetValue(key, EntryType.Bool, value);
	}

	public void SetStringValue(string key, string value)
	{
		SetValue(key, EntryType.String, value);
	}

	/// <summary>
	/// The Add methods are the setters under another name: an existing key is overwritten, not
	/// duplicated.
	/// </summary>
	public void AddIntEntry(string key, int value)
	{
		SetIntValue(key, value);
	}

	public void AddFloatEntry(string key, float value)
	{
		SetFloatValue(key, value);
	}

	public void AddBoolEntry(string key, bool value)
	{
		SetBoolValue(key, value);
	}

	public void AddStringEntry(string key, string value)
	{
		SetStringValue(key, value);
	}

	// Calls back with each string entry in order until the callback returns false
	public void EnumStringEntries(Func<string, string, bool> callback)
	{
		foreach (Entry e in entries)
		{
			if (e.Type == EntryType.String && !callback(e.Key, (string)e.Value))
				return;
		}
	}

	// The index-th int entry, in the order they were added
	public void EnumIntEntries(int index, out string id, out int value)
	{
		foreach (Entry e in entries)
		{
			if (e.Type != EntryType.Int)
				continue;

			// The index counts int entries only: with entries int a, string b, int c, index 1
			// yields c.
			if (index-- == 0)
			{
				id = e.Key;
				value = (int)e.Value;
				return;
			}
		}

		// A negative index, or one past the last int entry, yields null and 0.
		id = null;
		value = 0;
	}

	#endregion

	#region Text

	public void LoadDatabase(string data)
	{
		DatabaseLoader.LoadDatabase(this, data);
	}

	public void LoadJSONDatabase(string json)
	{
		DatabaseLoader.LoadJSONDatabase(this, json);
	}

	public override string ToString()
	{
		// The capacity only presizes the builder; longer output still grows.
		return ToString(1024, true);
	}

	public string ToString(int capacity)
	{
		return ToString(capacity, true);
	}

	// One entry a line, indented by depth when pretty, else all on one line
	public string ToString(int capacity, bool pretty)
	{
		StringBuilder sb = new StringBuilder(capacity);
		Write(sb, pretty, 0);
		return sb.ToString();
	}

	private void Write(StringBuilder sb, bool pretty, int depth)
	{
		// The compact form uses single spaces and no indent, which the loader accepts since it
		// skips any whitespace between tokens.
		string indent = pretty ? new string('\t', depth) : string.Empty;
		string end = pretty ? "\n" : " ";

		foreach (Entry e in entries)
		{
			sb.Append(indent);
			switch (e.Type)
			{
			case EntryType.Int:
				sb.Append("int ");
				break;
			case EntryType.Float:
				sb.Append("float ");
				break;
			case EntryType.Bool:
				sb.Append("bool ");
				break;
			default:
				sb.Append("string ");
				break;
			}

			WriteName(sb, e.Key);
			sb.Append(" = ");

			switch (e.Type)
			{
			case EntryType.Int:
				sb.Append(((int)e.Value).ToString(CultureInfo.InvariantCulture));
				break;
			case EntryType.Float:
				// The invariant culture keeps '.' as the decimal mark, and "R" writes floats so
				// they parse back to the same value.
				sb.Append(((float)e.Value).ToString("R", CultureInfo.InvariantCulture));
				break;
			case EntryType.Bool:
				sb.Append((bool)e.Value ? "true" : "false");
				break;
			default:
				// A null string is written as the bare word null, which the loader reads back as a
				// null string.
				if (e.Value == null)
					sb.Append("null");
				else
					WriteQuoted(sb, (string)e.Value);
				break;
			}

			sb.Append(end);
		}

		// Sub-databases follow all entries of their level, each wrapped as db name { ... } and
		// written one level deeper.
		foreach (Database db in subDBs)
		{
			sb.Append(indent).Append("db ");
			WriteName(sb, db.name);
			sb.Append(" {").Append(end);
			db.Write(sb, pretty, depth + 1);
			sb.Append(indent).Append('}').Append(end);
		}
	}

	// Plain names are written bare, others quoted
	private static void WriteName(StringBuilder sb, string name)
	{
		// An empty name is written as two quotes, so the loader still finds a name token.
		bool bare = name.Length > 0;
		foreach (char c in name)
		{
			// Only ASCII letters, digits, '_', '.' and '-' stay bare; a name such as high score is
			// quoted because of its space.
			if (!(c < 128 && (char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '-')))
			{
				bare = false;
				break;
			}
		}

		if (bare)
			sb.Append(name);
		else
			WriteQuoted(sb, name);
	}

	private static void WriteQuoted(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
			case '"':
				sb.Append("\\\"");
				break;
			case '\\':
				sb.Append("\\\\");
				break;
			case '\n':
				sb.Append("\\n");
				break;
			case '\r':
				sb.Append("\\r");
				break;
			case '\t':
				sb.Append("\\t");
				break;
			default:
				if (c < ' ' || c == '\x7f' || char.IsSurrogate(c))
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}

	#endregion
}

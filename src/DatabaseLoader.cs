/*
 * Parses by hand, passing one position index by ref through every reader: ReadBlock pulls tokens
 * through ReadToken and recurses into each db block, and the JSON path does the same through
 * ReadJSONObject and ReadJSONValue. Values go in through the Database setters, so the target is
 * not cleared first, keys already present are overwritten, and every block or object adds a new
 * sub-database even under an existing name. Malformed input throws FormatException, or the parse
 * methods' own exceptions, after the values read so far have been stored. Both loaders finish by
 * clearing the dirty flags over the whole tree.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Text;

// Reads the text that Database.ToString writes, and JSON, into a Database.
//   int name = 1    float name = 0.5    bool name = true    string name = "text"    db name { ... }
// Names are bare or quoted; quoted text uses the escapes \" \\ \n \r \t \uXXXX.
public static class DatabaseLoader
{
	public static void LoadDatabase(Database db, string data)
	{
		// Null or empty text leaves the database untouched, dirty flags included.
		if (string.IsNullOrEmpty(data))
			return;

		int pos = 0;
		ReadBlock(db, data, ref pos, false);
		ClearDirty(db);
	}

	internal static void LoadJSONDatabase(Database db, string json)
	{
		if (string.IsNullOrEmpty(json))
			return;

		int pos = 0;
		SkipSpace(json, ref pos);
		// Only an object may sit at the top level; an array or a scalar throws.
		if (pos >= json.Length || json[pos] != '{')
			throw new FormatException("JSON database must be an object");

		// Steps past the brace, since ReadJSONObject starts just inside it.
		pos++;
		ReadJSONObject(db, json, ref pos);
		ClearDirty(db);
	}

	// A database just read matches its text
	private static void ClearDirty(Database db)
	{
		// Every level is cleared, because the setters flagged each database up the tree while
		// loading.
		db.IsDirty = false;
		for (int i = 0; i < db.NumSubDB; i++)
			ClearDirty(db.GetSubDB(i));
	}

	private static void SkipSpace(string text, ref int pos)
	{
		while (pos < text.Length && char.IsWhiteSpace(text[pos]))
			pos++;
	}

	#region Text

	private static void ReadBlock(Database db, string text, ref int pos, bool nested)
	{
		while (true)
		{
			bool quoted;
			string type = ReadToken(text, ref pos, out quoted);

			// The end of the text closes the top level but is an error inside a db block.
			if (type == null)
			{
				if (nested)
					throw new FormatException("Database text ends inside " + db.Path);
				return;
			}

			// A quoted "}" is a name, not a closing brace, hence the check of the quoted flag.
			if (!quoted && type == "}")
			{
				if (!nested)
					throw new FormatException("Unexpected } in database text at " + pos);
				return;
			}

			string name = ReadToken(text, ref pos, out quoted);
			// The name may be quoted; a bare {, } or = in its place means the name is missing.
			if (name == null || (!quoted && (name == "{" || name == "}" || name == "=")))
				throw new FormatException("Missing name after " + type + " at " + pos);

			// Type words are case-sensitive, so Int or DB is rejected.
			if (type == "db")
			{
				Expect(text, ref pos, "{");
				// Recurses with nested set, so this block must end at its own }.
				ReadBlock(db.CreateSubDB(name), text, ref pos, true);
				continue;
			}

			Expect(text, ref pos, "=");
			string value = ReadToken(text, ref pos, out quoted);
			if (value == null)
				throw new FormatException("Missing value of " + name);

			switch (type)
			{
			case "int":
				// Example: int score = -12 stores -12; float accepts forms such as 1.5e3 through
				// NumberStyles.Float.
				db.SetIntValue(name, int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
				break;
			case "float":
				db.SetFloatValue(name, float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture));
				break;
			case "bool":
				// bool.Parse accepts true or false in any letter case and throws on anything else.
				db.SetBoolValue(name, bool.Parse(value));
				break;
			case "string":
				// Only a quoted value or the bare word null is a string, so the null that Write
				// emits comes back as null.
				if (!quoted && value != "null")
					throw new FormatException("String value of " + name + " is not quoted");
				db.SetStringValue(name, quoted ? value : null);
				break;
			default:
				throw new FormatException("Unknown entry type " + type + " at " + pos);
			}
		}
	}

	private static void Expect(string text, ref int pos, string token)
	{
		bool quoted;
		string read = ReadToken(text, ref pos, out quoted);
		// A quoted token never matches, so a quoted "=" is rejected.
		if (quoted || read != token)
			throw new FormatException("Expected " + token + " at " + pos);
	}

	// A quoted string, one of { } =, or a run of other characters up to a space; null at the end of the text
	private static string ReadToken(string text, ref int pos, out bool quoted)
	{
		quoted = false;
		SkipSpace(text, ref pos);

		if (pos >= text.Length)
			return null;

		char c = text[pos];
		if (c == '"')
		{
			quoted = true;
			return ReadQuoted(text, ref pos);
		}

		if (c == '{' || c == '}' || c == '=')
		{
			pos++;
			return c.ToString();
		}

		int start = pos;
		// A bare token stops at whitespace, at any of { } =, or at a quote, so a=1 splits into the
		// tokens a, = and 1.
		while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && "{}=\"".IndexOf(text[pos]) < 0)
			pos++;
		return text.Substring(start, pos - start);
	}

	// Reads from the opening quote to the closing one, undoing the escapes
	private static string ReadQuoted(string text, ref int pos)
	{
		StringBuilder sb = new StringBuilder();
		// Skips the opening quote.
		pos++;

		while (true)
		{
			if (pos >= text.Length)
				throw new FormatException("Unterminated string");

			char c = text[pos++];
			if (c == '"')
				return sb.ToString();

			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}

			// A backslash as the last character leaves the string unterminated.
			if (pos >= text.Length)
				throw new FormatException("Unterminated string");

			c = text[pos++];
			switch (c)
			{
			case 'n':
				sb.Append('\n');
				break;
			case 'r':
				sb.Append('\r');
				break;
			case 't':
				sb.Append('\t');
				break;
			// \b and \f come only from JSON; Write never emits them.
			case 'b':
				sb.Append('\b');
				break;
			case 'f':
				sb.Append('\f');
				break;
			case 'u':
				if (pos + 4 > text.Length)
					throw new FormatException("Bad \\u escape");
				sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
				pos += 4;
				break;
			// Unknown escapes keep the character, so \q reads as q.
			default:
				// \" \\ \/
				sb.Append(c);
				break;
			}
		}
	}

	#endregion

	#region JSON

	// Objects are sub-databases, arrays sub-databases whose items are named by their index
	private static void ReadJSONObject(Database db, string json, ref int pos)
	{
		SkipSpace(json, ref pos);
		// An empty object adds nothing to its database.
		if (pos < json.Length && json[pos] == '}')
		{
			pos++;
			return;
		}

		while (true)
		{
			SkipSpace(json, ref pos);
			if (pos >= json.Length || json[pos] != '"')
				throw new FormatException("Expected a JSON key at " + pos);

			// Keys must be quoted and are unescaped like any quoted text.
			string key = ReadQuoted(json, ref pos);

			SkipSpace(json, ref pos);
			if (pos >= json.Length || json[pos] != ':')
				throw new FormatException("Expected : at " + pos);
			pos++;

			// A repeated key follows the setters: a scalar overwrites, while an object or array
			// adds another sub-database.
			ReadJSONValue(db, key, json, ref pos);

			SkipSpace(json, ref pos);
			if (pos < json.Length && json[pos] == ',')
			{
				pos++;
				continue;
			}
			if (pos < json.Length && json[pos] == '}')
			{
				pos++;
				return;
			}
			throw new FormatException("Expected , or } at " + pos);
		}
	}

	private static void ReadJSONValue(Database db, string key, string json, ref int pos)
	{
		SkipSpace(json, ref pos);
		if (pos >= json.Length)
			throw new FormatException("JSON ends before the value of " + key);

		char c = json[pos];

		if (c == '{')
		{
			pos++;
			ReadJSONObject(db.CreateSubDB(key), json, ref pos);
		}
		else if (c == '[')
		{
			pos++;
			// The sub-database is made before any item is read, so [] leaves an empty one.
			Database array = db.CreateSubDB(key);
			SkipSpace(json, ref pos);
			if (pos < json.Length && json[pos] == ']')
			{
				pos++;
				return;
			}

			for (int index = 0; ; index++)
			{
				// Items are keyed 0, 1, 2 and so on; [5, "x"] stores int 0 = 5 and string 1 = "x".
				ReadJSONValue(array, index.ToString(CultureInfo.InvariantCulture), json, ref pos);
				SkipSpace(json, ref pos);
				if (pos < json.Length && json[pos] == ',')
				{
					pos++;
					continue;
				}
				if (pos < json.Length && json[pos] == ']')
				{
					pos++;
					return;
				}
				throw new FormatException("Expected , or ] at " + pos);
			}
		}
		else if (c == '"')
		{
			db.SetStringValue(key, ReadQuoted(json, ref pos));
		}
		else
		{
			int start = pos;
			// Collects a bare word of letters, digits and + - . characters; any other character
			// gives an empty word, which float.Parse rejects.
			while (pos < json.Length && (char.IsLetterOrDigit(json[pos]) || "+-.".IndexOf(json[pos]) >= 0))
				pos++;
			string word = json.Substring(start, pos - start);

			int i;
			if (word == "true" || word == "false")
				db.SetBoolValue(key, word == "true");
			else if (word == "null")
				return;
			else if (int.TryParse(word, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
				db.SetIntValue(key, i);
			else
				db.SetFloatValue(key, float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture));
		}
	}

	#endregion
}

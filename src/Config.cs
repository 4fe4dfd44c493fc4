/*
 * A lazily made single instance holds one settings Database. GetString and GetBool return the
 * stored value, or the default, along with whether the key holds that type.
 */
using UnityEngine;

// Runtime configuration of the game (MenuLevel, SaveLocation, RateURL, the Prefabs list, ...)
public class Config
{
	private static Config s_inst;
	private Database db = new Database();

	public static Config Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new Config();
			return s_inst;
		}
	}

	public Database DB
	{
		get { return db; }
	}

	public static ConfigValue<string> GetString(string key, string def)
	{
		Database db = Instance.DB;
		// A key stored with another type counts as absent and yields the default.
		return new ConfigValue<string>(db.HasString(key), db.GetStringValue(key, def));
	}

	public static ConfigValue<bool> GetBool(string key, bool def)
	{
		Database db = Instance.DB;
		return new ConfigValue<bool>(db.HasBool(key), db.GetBoolValue(key, def));
	}
}

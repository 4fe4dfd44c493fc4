using UnityEngine;

// Values kept for the player: persisted ones in the saved UserData database, the others for this session only
public class PlayerProfile
{
	private const string c_UserData = "UserData";

	private static PlayerProfile s_inst;
	private Database sessionDB = new Database();

	public static PlayerProfile Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new PlayerProfile();
			return s_inst;
		}
	}

	private Database GetDB(bool persist)
	{
		Database db = persist ? DatabaseManager.Instance.GetDatabase(c_UserData) : null;
		return db != null ? db : sessionDB;
	}

	public float GetProfilefloat(string key, float def, bool persist)
	{
		return GetDB(persist).GetFloatValue(key, def);
	}

	public void SetProfilefloat(string key, float value, bool persist)
	{
		GetDB(persist).SetFloatValue(key, value);
	}
}

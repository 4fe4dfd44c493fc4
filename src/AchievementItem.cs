using UnityEngine;

// An achievement. Its awarded state is kept in the player's save (GameDB.UserDB) under <name>Awarded.
// The texts are the keys <textID>award and <textID>awardtitle.
public class AchievementItem
{
	const string c_Awarded = "Awarded";

	string name;
	string textID;
	bool isRecentlyAwarded = false;

	public AchievementItem(string name, string textID)
	{
		this.name = name;
		this.textID = textID;
		AchievementManager.Instance.AddAchievement(this);
	}

	public string Name
	{
		get { return name; }
	}

	public string Title
	{
		get { return textID + "awardtitle"; }
	}

	public string AwardText
	{
		get { return textID + "award"; }
	}

	public bool IsAwarded
	{
		get { return GameDB.Instance.UserDB.GetBoolValue(name + c_Awarded, false); }
	}

	// Awarded since the score sheet last showed it
	public bool IsRecentlyAwarded
	{
		get { return isRecentlyAwarded; }
		set { isRecentlyAwarded = value; }
	}

	protected void Award()
	{
		if (IsAwarded)
			return;

		Utils.Log("Achievement " + name + " awarded");
		GameDB.Instance.UserDB.SetBoolValue(name + c_Awarded, true);
		isRecentlyAwarded = true;
		AchievementManager.Instance.NotifyAwarded(this);
	}
}

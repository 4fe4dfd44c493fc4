using UnityEngine;

// An achievement that counts: it is awarded when its count reaches the target. The count goes on after that
// and is kept in the player's save under <name>Count. Its images are the materials <name> and <name>icon.
public class AchievementItemProgressive : AchievementItem
{
	public enum ImageType
	{
		Normal,
		Icon
	}

	const string c_Count = "Count";

	int target;

	public AchievementItemProgressive(string name, int target) : this(name, name, target)
	{
	}

	public AchievementItemProgressive(string name, string textID, int target) : base(name, textID)
	{
		this.target = target;
	}

	public int Count
	{
		get
		{
			return GameDB.Instance.UserDB.GetIntValue(Name + c_Count, 0);
		}
		set
		{
			GameDB.Instance.UserDB.SetIntValue(Name + c_Count, value);

			if (value >= target)
				Award();
			else
				AchievementManager.Instance.NotifyProgress(this);
		}
	}

	public Material GetAchievementImage(ImageType type)
	{
		if (MaterialManagement.Instance == null)
			return null;

		return MaterialManagement.Instance.FindMaterial(type == ImageType.Icon ? Name + "icon" : Name);
	}
}

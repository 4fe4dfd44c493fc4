using UnityEngine;

// Achievement: complete 20 levels without the power wheel
public class ZenMarbles : AchievementItemProgressive
{
	static ZenMarbles s_inst = null;

	public static ZenMarbles Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new ZenMarbles();
			return s_inst;
		}
	}

	ZenMarbles() : base("zenmarbles", 20)
	{
	}
}

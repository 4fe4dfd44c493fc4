using UnityEngine;

// Achievement: charge the power wheel 150 times
public class Charger : AchievementItemProgressive
{
	static Charger s_inst = null;

	public static Charger Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new Charger();
			return s_inst;
		}
	}

	Charger() : base("charger", 150)
	{
	}
}

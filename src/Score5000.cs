using UnityEngine;

// Achievement: score 5,000 or more points on 10 levels
public class Score5000 : AchievementItemProgressive
{
	static Score5000 s_inst = null;

	public static Score5000 Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new Score5000();
			return s_inst;
		}
	}

	Score5000() : base("score5k", 10)
	{
	}
}

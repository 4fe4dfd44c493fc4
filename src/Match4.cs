using UnityEngine;

// Achievement: make 20 combinations of 4 similar marbles
public class Match4 : AchievementItemProgressive
{
	static Match4 s_inst = null;

	public static Match4 Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new Match4();
			return s_inst;
		}
	}

	Match4() : base("match4", 20)
	{
	}
}

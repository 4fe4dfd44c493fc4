using UnityEngine;

// Achievement: make 10 combinations of 5 similar marbles
public class Match5 : AchievementItemProgressive
{
	static Match5 s_inst = null;

	public static Match5 Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new Match5();
			return s_inst;
		}
	}

	Match5() : base("match5", 10)
	{
	}
}

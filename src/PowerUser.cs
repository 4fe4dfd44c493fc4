using UnityEngine;

// Achievement: use the power wheel 10 times
public class PowerUser : AchievementItemProgressive
{
	static PowerUser s_inst = null;

	public static PowerUser Instance
	{
		get
		{
			// Made on first use; the private constructor keeps it the only one.
			if (s_inst == null)
				s_inst = new PowerUser();
			return s_inst;
		}
	}

	PowerUser() : base("poweruser", 10)
	{
	}
}

using UnityEngine;

// Achievement: play 5 games of Race the Clock
public class TimeShifter : AchievementItemProgressive
{
	static TimeShifter s_inst = null;

	public static TimeShifter Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new TimeShifter();
			return s_inst;
		}
	}

	TimeShifter() : base("timeshifter", "timeshift", 5)
	{
	}
}

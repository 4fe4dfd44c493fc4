/*
 * One shared instance, made on first access to Instance, passes base the id "fireball" and 4.
 */
using UnityEngine;

// Achievement: use 4 fire balls
public class FireBalls : AchievementItemProgressive
{
	static FireBalls s_inst = null;

	public static FireBalls Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new FireBalls();
			return s_inst;
		}
	}

	FireBalls() : base("fireball", 4)
	{
	}
}

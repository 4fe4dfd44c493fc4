/*
 * One shared instance, made on first access to Instance, passes base the id "bombadier" and 4.
 */
using UnityEngine;

// Achievement: use 4 bombs
public class Bombadier : AchievementItemProgressive
{
	static Bombadier s_inst = null;

	public static Bombadier Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new Bombadier();
			return s_inst;
		}
	}

	Bombadier() : base("bombadier", 4)
	{
	}
}

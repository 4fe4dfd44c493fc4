/*
 * Builds a fixed in-memory table of quick play level settings on the first read of DB. Later reads
 * return the same Database, filled once, which callers read by difficulty, then level, then
 * setting key.
 */
using UnityEngine;

// Database of the quick play (freestyle) levels: one sub-database per difficulty (easy, medium, hard),
// each holding levels with the settings of the journey's levels of that difficulty.

public static class QuickPlayDatabase
{
	private static Database db = null;

	public static Database DB
	{
		get
		{
			if (db == null)
			{
				// This must be assigned before SetupDatabase runs, because SetupDatabase writes
				// through the static field rather than taking the database as a parameter.
				db = new Database();
				SetupDatabase();
			}
			return db;
		}
	}

	/// <summary>
	/// Every level has balltypes, jar, numballs, time and timerecharge. The keys lock1, lock2 and
	/// freeze appear only in some levels, so a lookup of those must allow for their absence. Within
	/// each level, keys are added in alphabetical order.
	/// </summary>
	private static void SetupDatabase()
	{
		// Easy levels use no locks or freeze. Ball types go from 5 to 6, numballs drops from 45 to
		// 35, and time rises from 180 to 240.
		Database easy = db.CreateSubDB("easy");

		Database easy1 = easy.CreateSubDB("level1");
		easy1.AddIntEntry("balltypes", 5);
		easy1.AddIntEntry("jar", 0);
		easy1.AddIntEntry("numballs", 45);
		easy1.AddIntEntry("time", 180);
		easy1.AddIntEntry("timerecharge", 120);

		Database easy2 = easy.CreateSubDB("level2");
		easy2.AddIntEntry("balltypes", 6);
		easy2.AddIntEntry("jar", 1);
		easy2.AddIntEntry("numballs", 40);
		easy2.AddIntEntry("time", 240);
		easy2.AddIntEntry("timerecharge", 120);

		Database easy3 = easy.CreateSubDB("level3");
		easy3.AddIntEntry("balltypes", 6);
		easy3.AddIntEntry("jar", 2);
		easy3.AddIntEntry("numballs", 35);
		easy3.AddIntEntry("time", 240);
		easy3.AddIntEntry("timerecharge", 120);

		// Medium levels use 7 ball types. lock1 appears in level1 (10) and level2 (15), and freeze
		// only in level3 (15). Time rises from 340 to 550.
		Database medium = db.CreateSubDB("medium");

		Database medium1 = medium.CreateSubDB("level1");
		medium1.AddIntEntry("balltypes", 7);
		medium1.AddIntEntry("jar", 3);
		medium1.AddIntEntry("lock1", 10);
		medium1.AddIntEntry("numballs", 40);
		medium1.AddIntEntry("time", 340);
		medium1.AddIntEntry("timerecharge", 120);

		Database medium2 = medium.CreateSubDB("level2");
		medium2.AddIntEntry("balltypes", 7);
		medium2.AddIntEntry("jar", 4);
		medium2.AddIntEntry("lock1", 15);
		medium2.AddIntEntry("numballs", 40);
		medium2.AddIntEntry("time", 400);
		medium2.AddIntEntry("timerecharge", 120);

		Database medium3 = medium.CreateSubDB("level3");
		medium3.AddIntEntry("balltypes", 7);
		medium3.AddIntEntry("freeze", 15);
		medium3.AddIntEntry("jar", 4);
		medium3.AddIntEntry("numballs", 40);
		medium3.AddIntEntry("time", 550);
		medium3.AddIntEntry("timerecharge", 120);

		// Hard levels raise timerecharge from 180 to 240 and time from 550 to 600. level1 and
		// level3 set both lock keys, and level2 and level3 set freeze.
		Database hard = db.CreateSubDB("hard");

		Database hard1 = hard.CreateSubDB("level1");
		hard1.AddIntEntry("balltypes", 8);
		hard1.AddIntEntry("jar", 7);
		hard1.AddIntEntry("lock1", 10);
		hard1.AddIntEntry("lock2", 10);
		hard1.AddIntEntry("numballs", 40);
		hard1.AddIntEntry("time", 550);
		hard1.AddIntEntry("timerecharge", 180);

		Database hard2 = hard.CreateSubDB("level2");
		hard2.AddIntEntry("balltypes", 8);
		hard2.AddIntEntry("freeze", 10);
		hard2.AddIntEntry("jar", 8);
		hard2.AddIntEntry("lock1", 10);
		hard2.AddIntEntry("numballs", 40);
		hard2.AddIntEntry("time", 580);
		hard2.AddIntEntry("timerecharge", 180);

		// This is the hardest entry, with 9 ball types, jar 9 and every optional key set to 5.
		Database hard3 = hard.CreateSubDB("level3");
		hard3.AddIntEntry("balltypes", 9);
		hard3.AddIntEntry("freeze", 5);
		hard3.AddIntEntry("jar", 9);
		hard3.AddIntEntry("lock1", 5);
		hard3.AddIntEntry("lock2", 5);
		hard3.AddIntEntry("numballs", 40);
		hard3.AddIntEntry("time", 600);
		hard3.AddIntEntry("timerecharge", 240);
	}
}

/*
 * Holds the game's per-area, per-level settings as a tree of named Database nodes and hands out
 * one shared root through the static DB property. The first read of DB creates the single instance
 * and fills it. Desktop and mobile builds run SetupDatabase, which builds every area and level in
 * code. Builds where Utils.IsWebDevice is true instead parse the text of the leveldatabase_compact
 * resource into the same root. Settings sit at levels, then the area key, then level1 to level6,
 * then the setting key, with a few area-wide keys directly under each area and an empty userdata
 * node beside levels. Nothing is built until DB is first read, and later reads return the same
 * root without rebuilding it.
 */
using UnityEngine;

// Database of the settings for each level of each area.
// Web platforms (WebGL, WebPlayer) load a compact copy of this database from Resources instead.

class LevelDatabase {
	/// <summary>
	/// The one shared instance. It is null until the first read of DB, and nothing in this class
	/// sets it back to null afterwards, so the first fill lasts for the rest of the run.
	/// </summary>
	private static LevelDatabase s_inst = null;
    /// <summary>
    /// Root node of the tree. The in-code setup and the compact-file load both write into this same
    /// object, and DB returns this node rather than the LevelDatabase wrapper around it.
    /// </summary>
    private Database db = new Database();

	/// <summary>
	/// Leaves the root empty; it is filled only by SetupDatabase or LoadDatabase, which the DB
	/// getter chooses between. An instance built here directly is separate from the shared one that
	/// DB returns and stays empty unless SetupDatabase is called on it.
	/// </summary>
	public LevelDatabase() {
	}

	/// <summary>
	/// Lazy accessor for the shared root. The branch is taken once, on the first read: with
	/// IsWebDevice false the tree comes from SetupDatabase, otherwise from the resource text. The
	/// null test looks at s_inst and not at the tree's contents, so whatever the first read
	/// produced, even an empty tree, is what every later read gets.
	/// </summary>
	public static Database DB {
		get {
			// The instance is created before it is filled. A load that finds nothing still leaves
			// s_inst set, so the load is not tried again on the next read.
			if(s_inst == null) {
				s_inst = new LevelDatabase();
	      // All non-web platforms (PC, MAC, Linux, Tablets [Android, iOS])
		if (Utils.IsWebDevice == false) { 
				// Builds the whole tree in code. This path never touches Resources, so desktop and
				// mobile builds do not depend on the compact file being present.
				s_inst.SetupDatabase();
			} else {
				// Web player / WebGL
				// load in the compact DB file 
				TextAsset DatabaseTextAsset = Resources.Load("leveldatabase_compact", typeof(TextAsset)) as TextAsset;
				// Resources.Load returns null when no asset of that name exists, and the as-cast
				// also gives null when the asset is not a TextAsset. In either case the root stays
				// empty and nothing is raised here, so later lookups under levels find nothing.
				if(DatabaseTextAsset != null) {
					// Parses the resource's text into the same root node. Callers read the result
					// through the same DB property either way, so any key the text leaves out is
					// simply absent on web builds.
					s_inst.db.LoadDatabase(DatabaseTextAsset.text);
				} 
			}
			
		}
		// Hands back the root Database itself rather than the wrapper, so callers walk the tree
		// with Database calls.
		return s_inst.db;
	}
 }

	/// <summary>
	/// Fills the root with twelve area nodes under levels, each holding three area-wide ints and
	/// six level nodes, then adds the userdata node. The DB getter calls it once, right after
	/// creating the shared instance, and only on non-web builds. A level node gets only the keys
	/// set for it, so key sets differ between levels; marbleunlock, for example, is in koi level2
	/// and level6 but not in koi level1.
	/// </summary>
	public void SetupDatabase() {
		// All level data hangs from this node. A full lookup goes levels, then the area key, then
		// level1 to level6, then the setting; for instance levels, koi, level1, numballs gives 45.
		Database levels = db.CreateSubDB("levels");

		// For each area, store a list of 6 levels
		Database koi = levels.CreateSubDB("koi");

		// Area-wide ints for koi. Across the twelve areas, marbleset and puzzle both run 0, 1, 2
		// up to 11 in the order the areas are created here, so each area has the same value for
		// the two keys.
		koi.AddIntEntry("marbleset", 0);
		koi.AddIntEntry("puzzle", 0);
		// puzzlepieces is 9 in every area and matches the piece numbers spread over that area's
		// six levels. Here level1 to level3 give piece1 values 4, 8 and 3, and level4 to level6
		// give the pairs 2 and 7, 1 and 6, 5 and 9, so each number from 1 to 9 appears exactly
		// once. Every area in this method follows that same rule.
		koi.AddIntEntry("puzzlepieces", 9);

		// Levels 1 to 3 of every area set puzzle to 1 and carry only piece1. Levels 4 to 6 set
		// puzzle to 2 and carry both piece1 and piece2, giving 3 + 6 = 9 piece entries per area.
		Database level1 = koi.CreateSubDB("level1");
		// balltypes ranges from 5 to 9 in this method. Koi level1 and level2 are the only levels
		// at 5, and the value never falls from one level to the next within an area.
		level1.AddIntEntry("balltypes", 5);
		// jar goes from 0 here and in lamp level1 up to 9 in the last fishing and temple levels.
		// Within each area it never decreases from level1 to level6, though it can drop between
		// areas, as from village at 8 to castle at 3.
		level1.AddIntEntry("jar", 0);
		// numballs ranges from 35 to 50. Castle level3 is the only level at 50.
		level1.AddIntEntry("numballs", 45);
		level1.AddIntEntry("piece1", 4);
		level1.AddIntEntry("puzzle", 1);
		// time starts at 180 here and climbs across the areas to 1350 in temple level6.
		// timerecharge starts at 120 and takes only the values 120, 180, 240, 300 and 360 in this
		// method.
		level1.AddIntEntry("time", 180);
		level1.AddIntEntry("timerecharge", 120);
		// unlockjar is set in only ten levels, with values from 1 here up to 9 in fishing level5.
		// Readers have to allow for it being absent in the other levels.
		level1.AddIntEntry("unlockjar", 1);
		// String entries appear only as dropbanner, set in four level1 nodes: koi, peachtree,
		// pagoda and bridge2.
		level1.AddStringEntry("dropbanner", "firstdrop");
		
		Database level2 = koi.CreateSubDB("level2");
		level2.AddIntEntry("balltypes", 5);
		level2.AddIntEntry("jar", 1);
		// marbleunlock is 0 here and 1 in koi level6, then 2 through 8 in lamp, peachtree, bridge,
		// pagoda and peak. Each value is used once, and no level after peak level6 sets it.
		level2.AddIntEntry("marbleunlock", 0);
		level2.AddIntEntry("numballs", 45);
		// piece1 is 8 here, the second of the three puzzle-1 pieces for koi; together with 4 from
		// level1 and 3 from level3 they cover the first puzzle's share of the nine.
		level2.AddIntEntry("piece1", 8);
		level2.AddIntEntry("puzzle", 1);
		level2.AddIntEntry("time", 180);
		level2.AddIntEntry("timerecharge", 120);
		level2.AddIntEntry("unlockjar", 2);

		Database level3 = koi.CreateSubDB("level3");
		level3.AddIntEntry("balltypes", 6);
		level3.AddIntEntry("jar", 2);
		level3.AddIntEntry("numballs", 35);
		level3.AddIntEntry("piece1", 3);
		level3.AddIntEntry("puzzle", 1);
		level3.AddIntEntry("time", 240);
		level3.AddIntEntry("timerecharge", 120);

		Database level4 = koi.CreateSubDB("level4");
		level4.AddIntEntry("balltypes", 6);
		level4.AddIntEntry("jar", 2);
		level4.AddIntEntry("numballs", 40);
		level4.AddIntEntry("piece1", 2);
		// level4 is the first level with a piece2 entry, and from here on each level carries two
		// piece numbers.
		level4.AddIntEntry("piece2", 7);
		level4.AddIntEntry("puzzle", 2);
		level4.AddIntEntry("time", 240);
		level4.AddIntEntry("timerecharge", 120);
		level4.AddIntEntry("unlockjar", 3);
		// Koi level4 is the only level given a startdelay, and the only float in the method that
		// is not a marble-size bound.
		level4.AddFloatEntry("startdelay", 1.0f);

		Database level5 = koi.CreateSubDB("level5");
		level5.AddIntEntry("balltypes", 7);
		// hourglass appears here and in peachtree level2, peak level3 and village level5. Castle
		// level3 and fishing level5 use the separate key hourglassnostore instead, so a check for
		// hourglass will not find those two.
		level5.AddIntEntry("hourglass", 1);
		level5.AddIntEntry("jar", 3);
		level5.AddIntEntry("numballs", 40);
		level5.AddIntEntry("piece1", 1);
		level5.AddIntEntry("piece2", 6);
		level5.AddIntEntry("puzzle", 2);
		level5.AddIntEntry("time", 240);
		level5.AddIntEntry("timerecharge", 120);

		Database level6 = koi.CreateSubDB("level6");
		level6.AddIntEntry("balltypes", 7);
		level6.AddIntEntry("jar", 3);
		// The second marbleunlock of the game, value 1, following 0 in koi level2.
		level6.AddIntEntry("marbleunlock", 1);
		level6.AddIntEntry("numballs", 45);
		level6.AddIntEntry("piece1", 5);
		level6.AddIntEntry("piece2", 9);
		level6.AddIntEntry("puzzle", 2);
		level6.AddIntEntry("time", 240);
		level6.AddIntEntry("timerecharge", 120);
		// Every area's level6 sets milestone to true, and no other level sets it, so the last
		// level of each area is the only one with this flag.
		level6.AddBoolEntry("milestone", true);

		// Second area, laid out like koi, with marbleset and puzzle both 1 and puzzlepieces 9.
		Database lamp = levels.CreateSubDB("lamp");
		lamp.AddIntEntry("marbleset", 1);
		lamp.AddIntEntry("puzzle", 1);
		lamp.AddIntEntry("puzzlepieces", 9);

		Database lamp1 = lamp.CreateSubDB("level1");
		lamp1.AddIntEntry("balltypes", 6);
		// jar starts again at 0 here, the only level besides koi level1 to use 0.
		lamp1.AddIntEntry("jar", 0);
		lamp1.AddIntEntry("numballs", 35);
		lamp1.AddIntEntry("piece1", 3);
		lamp1.AddIntEntry("puzzle", 1);
		lamp1.AddIntEntry("time", 240);
		lamp1.AddIntEntry("timerecharge", 120);
		
		Database lamp2 = lamp.CreateSubDB("level2");
		lamp2.AddIntEntry("balltypes", 6);
		lamp2.AddIntEntry("jar", 1);
		lamp2.AddIntEntry("marbleunlock", 2);
		lamp2.AddIntEntry("numballs", 40);
		lamp2.AddIntEntry("piece1", 7);
		lamp2.AddIntEntry("puzzle", 1);
		lamp2.AddIntEntry("time", 250);
		lamp2.AddIntEntry("timerecharge", 120);

		Database lamp3 = lamp.CreateSubDB("level3");
		lamp3.AddIntEntry("balltypes", 7);
		lamp3.AddIntEntry("jar", 2);
		lamp3.AddIntEntry("numballs", 35);
		lamp3.AddIntEntry("piece1", 6);
		lamp3.AddIntEntry("puzzle", 1);
		lamp3.AddIntEntry("time", 260);
		lamp3.AddIntEntry("timerecharge", 120);

		Database lamp4 = lamp.CreateSubDB("level4");
		lamp4.AddIntEntry("balltypes", 7);
		lamp4.AddIntEntry("jar", 3);
		lamp4.AddIntEntry("numballs", 40);
		lamp4.AddIntEntry("piece1", 5);
		lamp4.AddIntEntry("piece2", 9);
		lamp4.AddIntEntry("puzzle", 2);
		lamp4.AddIntEntry("time", 270);
		lamp4.AddIntEntry("timerecharge", 120);

		Database lamp5 = lamp.CreateSubDB("level5");
		lamp5.AddIntEntry("balltypes", 7);
		// bomb is set in lamp level5, bridge level1 and fishing level1. Bridge2 level2 uses
		// bombnostore, which is a distinct key.
		lamp5.AddIntEntry("bomb", 1);
		lamp5.AddIntEntry("jar", 3);
		lamp5.AddIntEntry("numballs", 40);
		lamp5.AddIntEntry("piece1", 1);
		lamp5.AddIntEntry("piece2", 8);
		lamp5.AddIntEntry("puzzle", 2);
		lamp5.AddIntEntry("time", 310);
		lamp5.AddIntEntry("timerecharge", 120);
		lamp5.AddIntEntry("unlockjar", 4);
		
		Database lamp6 = lamp.CreateSubDB("level6");
		lamp6.AddIntEntry("balltypes", 7);
		lamp6.AddIntEntry("jar", 4);
		lamp6.AddIntEntry("marbleunlock", 3);
		lamp6.AddIntEntry("numballs", 40);
		lamp6.AddIntEntry("piece1", 2);
		lamp6.AddIntEntry("piece2", 4);
		lamp6.AddIntEntry("puzzle", 2);
		lamp6.AddIntEntry("time", 325);
		lamp6.AddIntEntry("timerecharge", 120);
		// Lamp's final level; time has risen from 240 in level1 to 325 here while timerecharge
		// stays at 120.
		lamp6.AddBoolEntry("milestone", true);

		// Third area, with marbleset and puzzle both 2.
		Database peachtree = levels.CreateSubDB("peachtree");
		peachtree.AddIntEntry("marbleset", 2);
		peachtree.AddIntEntry("puzzle", 2);
		peachtree.AddIntEntry("puzzlepieces", 9);

		Database peachtree1 = peachtree.CreateSubDB("level1");
		peachtree1.AddIntEntry("balltypes", 6);
		peachtree1.AddIntEntry("jar", 1);
		peachtree1.AddIntEntry("numballs", 40);
		peachtree1.AddIntEntry("piece1", 5);
		peachtree1.AddIntEntry("puzzle", 1);
		peachtree1.AddIntEntry("time", 240);
		peachtree1.AddIntEntry("timerecharge", 120);
		peachtree1.AddStringEntry("dropbanner", "fruitflower");
		
		Database peachtree2 = peachtree.CreateSubDB("level2");
		peachtree2.AddIntEntry("balltypes", 6);
		peachtree2.AddIntEntry("hourglass", 1);
		peachtree2.AddIntEntry("jar", 1);
		// lock1 first appears here. Across the method lock1 takes 5, 10, 15 or 20, lock2 takes 5,
		// 10 or 15, and lock2 is only ever set in a level that also sets lock1.
		peachtree2.AddIntEntry("lock1", 10);
		peachtree2.AddIntEntry("marbleunlock", 4);
		peachtree2.AddIntEntry("numballs", 40);
		peachtree2.AddIntEntry("piece1", 2);
		peachtree2.AddIntEntry("puzzle", 1);
		peachtree2.AddIntEntry("time", 260);
		peachtree2.AddIntEntry("timerecharge", 120);

		Database peachtree3 = peachtree.CreateSubDB("level3");
		peachtree3.AddIntEntry("balltypes", 7);
		peachtree3.AddIntEntry("jar", 2);
		peachtree3.AddIntEntry("lock1", 10);
		peachtree3.AddIntEntry("numballs", 40);
		peachtree3.AddIntEntry("piece1", 9);
		peachtree3.AddIntEntry("puzzle", 1);
		peachtree3.AddIntEntry("time", 280);
		peachtree3.AddIntEntry("timerecharge", 120);

		Database peachtree4 = peachtree.CreateSubDB("level4");
		peachtree4.AddIntEntry("balltypes", 7);
		peachtree4.AddIntEntry("jar", 2);
		peachtree4.AddIntEntry("lock1", 10);
		peachtree4.AddIntEntry("numballs", 40);
		peachtree4.AddIntEntry("piece1", 6);
		peachtree4.AddIntEntry("piece2", 1);
		peachtree4.AddIntEntry("puzzle", 2);
		peachtree4.AddIntEntry("time", 310);
		peachtree4.AddIntEntry("timerecharge", 120);

		Database peachtree5 = peachtree.CreateSubDB("level5");
		peachtree5.AddIntEntry("balltypes", 8);
		peachtree5.AddIntEntry("jar", 3);
		peachtree5.AddIntEntry("numballs", 40);
		peachtree5.AddIntEntry("piece1", 7);
		peachtree5.AddIntEntry("piece2", 3);
		peachtree5.AddIntEntry("puzzle", 2);
		peachtree5.AddIntEntry("time", 340);
		peachtree5.AddIntEntry("timerecharge", 120);
		
		Database peachtree6 = peachtree.CreateSubDB("level6");
		peachtree6.AddIntEntry("balltypes", 8);
		peachtree6.AddIntEntry("jar", 3);
		peachtree6.AddIntEntry("marbleunlock", 5);
		peachtree6.AddIntEntry("numballs", 45);
		peachtree6.AddIntEntry("piece1", 4);
		peachtree6.AddIntEntry("piece2", 8);
		peachtree6.AddIntEntry("puzzle", 2);
		peachtree6.AddIntEntry("time", 360);
		peachtree6.AddIntEntry("timerecharge", 120);
		// Peachtree level6 pairs milestone with monkeyking.
		peachtree6.AddBoolEntry("milestone", true);
		// monkeyking is one of the one-off flags, alongside horseback in pagoda level6, piglet in
		// village level6, sandy in bridge2 level6 and lastpuzzle in temple level6. Each is set
		// only on a level6 node.
		peachtree6.AddBoolEntry("monkeyking", true);

		// Fourth area, with marbleset and puzzle both 3. Its level variables are named bridge1 to
		// bridge6, so the local name bridge2 is already taken here, and the later area with key
		// bridge2 is built through a variable called bridgeTwo.
		Database bridge = levels.CreateSubDB("bridge");
		bridge.AddIntEntry("marbleset", 3);
		bridge.AddIntEntry("puzzle", 3);
		bridge.AddIntEntry("puzzlepieces", 9);

		Database bridge1 = bridge.CreateSubDB("level1");
		bridge1.AddIntEntry("balltypes", 6);
		// Bridge level1 sets bomb; lock1 also starts at 10 here and varies between 10, 15 and 20
		// across bridge's levels.
		bridge1.AddIntEntry("bomb", 1);
		bridge1.AddIntEntry("jar", 2);
		bridge1.AddIntEntry("lock1", 10);
		bridge1.AddIntEntry("numballs", 40);
		bridge1.AddIntEntry("piece1", 7);
		bridge1.AddIntEntry("puzzle", 1);
		bridge1.AddIntEntry("time", 290);
		bridge1.AddIntEntry("timerecharge", 120);
		
		Database bridge2 = bridge.CreateSubDB("level2");
		bridge2.AddIntEntry("balltypes", 6);
		bridge2.AddIntEntry("jar", 2);
		bridge2.AddIntEntry("lock1", 20);
		bridge2.AddIntEntry("marbleunlock", 6);
		bridge2.AddIntEntry("numballs", 40);
		bridge2.AddIntEntry("piece1", 3);
		bridge2.AddIntEntry("puzzle", 1);
		bridge2.AddIntEntry("time", 300);
		bridge2.AddIntEntry("timerecharge", 120);

		Database bridge3 = bridge.CreateSubDB("level3");
		bridge3.AddIntEntry("balltypes", 7);
		// fire is set in bridge level3, pagoda level3 and peak level2. Peak level4 and monestary
		// level3 use firenostore, a separate key.
		bridge3.AddIntEntry("fire", 1);
		bridge3.AddIntEntry("jar", 3);
		bridge3.AddIntEntry("lock1", 15);
		bridge3.AddIntEntry("numballs", 40);
		bridge3.AddIntEntry("piece1", 6);
		bridge3.AddIntEntry("puzzle", 1);
		bridge3.AddIntEntry("time", 340);
		bridge3.AddIntEntry("timerecharge", 120);

		Database bridge4 = bridge.CreateSubDB("level4");
		bridge4.AddIntEntry("balltypes", 7);
		bridge4.AddIntEntry("jar", 3);
		// lightning is set in bridge level4, village level1 and fishing level3. Pagoda level5,
		// bridge2 level1 and temple level2 use lightningnostore, a separate key.
		bridge4.AddIntEntry("lightning", 1);
		bridge4.AddIntEntry("lock1", 10);
		bridge4.AddIntEntry("numballs", 40);
		bridge4.AddIntEntry("piece1", 5);
		bridge4.AddIntEntry("piece2", 1);
		bridge4.AddIntEntry("puzzle", 2);
		bridge4.AddIntEntry("time", 380);
		bridge4.AddIntEntry("timerecharge", 120);

		Database bridge5 = bridge.CreateSubDB("level5");
		bridge5.AddIntEntry("balltypes", 8);
		bridge5.AddIntEntry("jar", 4);
		bridge5.AddIntEntry("lock1", 10);
		bridge5.AddIntEntry("numballs", 40);
		bridge5.AddIntEntry("piece1", 2);
		bridge5.AddIntEntry("piece2", 8);
		bridge5.AddIntEntry("puzzle", 2);
		bridge5.AddIntEntry("time", 430);
		bridge5.AddIntEntry("timerecharge", 120);
		
		Database bridge6 = bridge.CreateSubDB("level6");
		bridge6.AddIntEntry("balltypes", 8);
		bridge6.AddIntEntry("jar", 4);
		bridge6.AddIntEntry("lock1", 20);
		bridge6.AddIntEntry("numballs", 45);
		bridge6.AddIntEntry("piece1", 9);
		bridge6.AddIntEntry("piece2", 4);
		bridge6.AddIntEntry("puzzle", 2);
		bridge6.AddIntEntry("time", 450);
		bridge6.AddIntEntry("timerecharge", 120);
		bridge6.AddBoolEntry("milestone", true);

		// Fifth area, with marbleset and puzzle both 4. Its level1 carries a dropbanner entry.
		Database pagoda = levels.CreateSubDB("pagoda");
		pagoda.AddIntEntry("marbleset", 4);
		pagoda.AddIntEntry("puzzle", 4);
		pagoda.AddIntEntry("puzzlepieces", 9);

		Database pagoda1 = pagoda.CreateSubDB("level1");
		pagoda1.AddIntEntry("balltypes", 6);
		pagoda1.AddIntEntry("jar", 3);
		pagoda1.AddIntEntry("lock1", 20);
		pagoda1.AddIntEntry("numballs", 40);
		pagoda1.AddIntEntry("piece1", 6);
		pagoda1.AddIntEntry("puzzle", 1);
		pagoda1.AddIntEntry("time", 400);
		pagoda1.AddIntEntry("timerecharge", 120);
		pagoda1.AddStringEntry("dropbanner", "dragonprince");
		
		Database pagoda2 = pagoda.CreateSubDB("level2");
		pagoda2.AddIntEntry("balltypes", 6);
		pagoda2.AddIntEntry("jar", 3);
		pagoda2.AddIntEntry("lock1", 20);
		pagoda2.AddIntEntry("marbleunlock", 7);
		pagoda2.AddIntEntry("numballs", 40);
		pagoda2.AddIntEntry("piece1", 8);
		pagoda2.AddIntEntry("puzzle", 1);
		pagoda2.AddIntEntry("time", 425);
		pagoda2.AddIntEntry("timerecharge", 120);

		Database pagoda3 = pagoda.CreateSubDB("level3");
		pagoda3.AddIntEntry("balltypes", 7);
		pagoda3.AddIntEntry("fire", 1);
		pagoda3.AddIntEntry("jar", 4);
		pagoda3.AddIntEntry("lock1", 10);
		pagoda3.AddIntEntry("numballs", 40);
		pagoda3.AddIntEntry("piece1", 2);
		pagoda3.AddIntEntry("puzzle", 1);
		pagoda3.AddIntEntry("time", 500);
		pagoda3.AddIntEntry("timerecharge", 120);

		Database pagoda4 = pagoda.CreateSubDB("level4");
		pagoda4.AddIntEntry("balltypes", 7);
		pagoda4.AddIntEntry("jar", 4);
		pagoda4.AddIntEntry("lock1", 10);
		pagoda4.AddIntEntry("numballs", 40);
		pagoda4.AddIntEntry("piece1", 7);
		pagoda4.AddIntEntry("piece2", 3);
		pagoda4.AddIntEntry("puzzle", 2);
		pagoda4.AddIntEntry("time", 550);
		pagoda4.AddIntEntry("timerecharge", 120);
		// unlockjar 5 here follows 4 from lamp level5.
		pagoda4.AddIntEntry("unlockjar", 5);

		Database pagoda5 = pagoda.CreateSubDB("level5");
		pagoda5.AddIntEntry("balltypes", 8);
		pagoda5.AddIntEntry("jar", 5);
		// pagoda level5 sets lightningnostore rather than lightning.
		pagoda5.AddIntEntry("lightningnostore", 1);
		pagoda5.AddIntEntry("numballs", 40);
		pagoda5.AddIntEntry("piece1", 9);
		pagoda5.AddIntEntry("piece2", 1);
		pagoda5.AddIntEntry("puzzle", 2);
		pagoda5.AddIntEntry("time", 590);
		pagoda5.AddIntEntry("timerecharge", 120);
		
		Database pagoda6 = pagoda.CreateSubDB("level6");
		pagoda6.AddIntEntry("balltypes", 8);
		pagoda6.AddIntEntry("jar", 5);
		pagoda6.AddIntEntry("numballs", 45);
		pagoda6.AddIntEntry("piece1", 4);
		pagoda6.AddIntEntry("piece2", 5);
		pagoda6.AddIntEntry("puzzle", 2);
		pagoda6.AddIntEntry("time", 600);
		pagoda6.AddIntEntry("timerecharge", 120);
		// horseback is one of the one-off level6 flags.
		pagoda6.AddBoolEntry("horseback", true);
		pagoda6.AddBoolEntry("milestone", true);

		// Sixth area, with marbleset and puzzle both 5. All six peak levels set snow and freeze,
		// with freeze rising 15, 15, 20, 20, 25 and 30.
		Database peak = levels.CreateSubDB("peak");
		peak.AddIntEntry("marbleset", 5);
		peak.AddIntEntry("puzzle", 5);
		peak.AddIntEntry("puzzlepieces", 9);

		Database peak1 = peak.CreateSubDB("level1");
		peak1.AddIntEntry("balltypes", 6);
		peak1.AddIntEntry("freeze", 15);
		peak1.AddIntEntry("jar", 4);
		peak1.AddIntEntry("numballs", 40);
		peak1.AddIntEntry("piece1", 4);
		peak1.AddIntEntry("puzzle", 1);
		peak1.AddIntEntry("time", 550);
		peak1.AddIntEntry("timerecharge", 120);
		// snow is set on every peak level and otherwise only on castle level1 and level2.
		peak1.AddBoolEntry("snow", true);
		
		Database peak2 = peak.CreateSubDB("level2");
		peak2.AddIntEntry("balltypes", 6);
		peak2.AddIntEntry("fire", 1);
		peak2.AddIntEntry("freeze", 15);
		peak2.AddIntEntry("jar", 4);
		peak2.AddIntEntry("numballs", 40);
		peak2.AddIntEntry("piece1", 8);
		peak2.AddIntEntry("puzzle", 1);
		peak2.AddIntEntry("time", 570);
		// timerecharge rises above 120 for the first time here, to 180. Peak level5 and level6
		// raise it to 240.
		peak2.AddIntEntry("timerecharge", 180);
		peak2.AddBoolEntry("snow", true);

		Database peak3 = peak.CreateSubDB("level3");
		peak3.AddIntEntry("balltypes", 7);
		peak3.AddIntEntry("freeze", 20);
		peak3.AddIntEntry("hourglass", 1);
		peak3.AddIntEntry("jar", 5);
		peak3.AddIntEntry("numballs", 40);
		peak3.AddIntEntry("piece1", 3);
		peak3.AddIntEntry("puzzle", 1);
		peak3.AddIntEntry("time", 590);
		peak3.AddIntEntry("timerecharge", 180);
		peak3.AddBoolEntry("snow", true);

		Database peak4 = peak.CreateSubDB("level4");
		peak4.AddIntEntry("balltypes", 7);
		peak4.AddIntEntry("firenostore", 1);
		peak4.AddIntEntry("freeze", 20);
		peak4.AddIntEntry("jar", 5);
		peak4.AddIntEntry("numballs", 40);
		peak4.AddIntEntry("piece1", 2);
		peak4.AddIntEntry("piece2", 7);
		peak4.AddIntEntry("puzzle", 2);
		peak4.AddIntEntry("time", 620);
		peak4.AddIntEntry("timerecharge", 180);
		peak4.AddIntEntry("unlockjar", 6);
		peak4.AddBoolEntry("snow", true);

		Database peak5 = peak.CreateSubDB("level5");
		peak5.AddIntEntry("balltypes", 8);
		peak5.AddIntEntry("freeze", 25);
		peak5.AddIntEntry("jar", 6);
		// maxemittervelocity is 15 in every level that sets it, from here through fishing level1.
		// Levels without it carry no value for the key at all.
		peak5.AddIntEntry("maxemittervelocity", 15);
		peak5.AddIntEntry("numballs", 40);
		peak5.AddIntEntry("piece1", 1);
		peak5.AddIntEntry("piece2", 6);
		peak5.AddIntEntry("puzzle", 2);
		peak5.AddIntEntry("time", 750);
		peak5.AddIntEntry("timerecharge", 240);
		peak5.AddBoolEntry("snow", true);
		
		Database peak6 = peak.CreateSubDB("level6");
		peak6.AddIntEntry("balltypes", 8);
		peak6.AddIntEntry("freeze", 30);
		peak6.AddIntEntry("jar", 6);
		peak6.AddIntEntry("marbleunlock", 8);
		peak6.AddIntEntry("maxemittervelocity", 15);
		peak6.AddIntEntry("numballs", 45);
		peak6.AddIntEntry("piece1", 5);
		peak6.AddIntEntry("piece2", 9);
		peak6.AddIntEntry("puzzle", 2);
		peak6.AddIntEntry("time", 770);
		peak6.AddIntEntry("timerecharge", 240);
		peak6.AddBoolEntry("milestone", true);
		peak6.AddBoolEntry("snow", true);

		// Seventh area, with marbleset and puzzle both 6. Its key is spelled monestary, and
		// lookups have to use that exact spelling to reach it.
		Database monestary = levels.CreateSubDB("monestary");
		monestary.AddIntEntry("marbleset", 6);
		monestary.AddIntEntry("puzzle", 6);
		monestary.AddIntEntry("puzzlepieces", 9);

		Database monestary1 = monestary.CreateSubDB("level1");
		monestary1.AddIntEntry("balltypes", 6);
		monestary1.AddIntEntry("jar", 5);
		monestary1.AddIntEntry("lock1", 15);
		monestary1.AddIntEntry("numballs", 40);
		monestary1.AddIntEntry("piece1", 4);
		monestary1.AddIntEntry("puzzle", 1);
		monestary1.AddIntEntry("time", 480);
		monestary1.AddIntEntry("timerecharge", 120);
		
		Database monestary2 = monestary.CreateSubDB("level2");
		monestary2.AddIntEntry("balltypes", 6);
		monestary2.AddIntEntry("jar", 5);
		monestary2.AddIntEntry("lock1", 15);
		monestary2.AddIntEntry("numballs", 40);
		monestary2.AddIntEntry("piece1", 8);
		monestary2.AddIntEntry("puzzle", 1);
		monestary2.AddIntEntry("time", 480);
		monestary2.AddIntEntry("timerecharge", 120);

		Database monestary3 = monestary.CreateSubDB("level3");
		monestary3.AddIntEntry("balltypes", 7);
		// monestary level3 uses firenostore rather than fire.
		monestary3.AddIntEntry("firenostore", 1);
		monestary3.AddIntEntry("jar", 6);
		monestary3.AddIntEntry("lock1", 20);
		monestary3.AddIntEntry("maxemittervelocity", 15);
		monestary3.AddIntEntry("numballs", 40);
		monestary3.AddIntEntry("piece1", 3);
		monestary3.AddIntEntry("puzzle", 1);
		monestary3.AddIntEntry("time", 500);
		monestary3.AddIntEntry("timerecharge", 120);
		
		Database monestary4 = monestary.CreateSubDB("level4");
		monestary4.AddIntEntry("balltypes", 7);
		monestary4.AddIntEntry("jar", 6);
		monestary4.AddIntEntry("lock1", 20);
		monestary4.AddIntEntry("maxemittervelocity", 15);
		monestary4.AddIntEntry("numballs", 40);
		monestary4.AddIntEntry("piece1", 2);
		monestary4.AddIntEntry("piece2", 7);
		monestary4.AddIntEntry("puzzle", 2);
		monestary4.AddIntEntry("time", 525);
		monestary4.AddIntEntry("timerecharge", 180);
		monestary4.AddIntEntry("unlockjar", 7);

		Database monestary5 = monestary.CreateSubDB("level5");
		monestary5.AddIntEntry("balltypes", 8);
		monestary5.AddIntEntry("jar", 7);
		monestary5.AddIntEntry("lock1", 15);
		monestary5.AddIntEntry("numballs", 40);
		monestary5.AddIntEntry("piece1", 1);
		monestary5.AddIntEntry("piece2", 6);
		monestary5.AddIntEntry("puzzle", 2);
		monestary5.AddIntEntry("time", 575);
		monestary5.AddIntEntry("timerecharge", 180);
		
		Database monestary6 = monestary.CreateSubDB("level6");
		monestary6.AddIntEntry("balltypes", 8);
		monestary6.AddIntEntry("jar", 7);
		monestary6.AddIntEntry("lock1", 20);
		monestary6.AddIntEntry("numballs", 45);
		monestary6.AddIntEntry("piece1", 5);
		monestary6.AddIntEntry("piece2", 9);
		monestary6.AddIntEntry("puzzle", 2);
		monestary6.AddIntEntry("time", 600);
		monestary6.AddIntEntry("timerecharge", 240);
		monestary6.AddBoolEntry("milestone", true);

		// Eighth area, with marbleset and puzzle both 7. Its lock entries begin to pair lock1 with
		// lock2.
		Database village = levels.CreateSubDB("village");
		village.AddIntEntry("marbleset", 7);
		village.AddIntEntry("puzzle", 7);
		village.AddIntEntry("puzzlepieces", 9);

		Database village1 = village.CreateSubDB("level1");
		village1.AddIntEntry("balltypes", 6);
		village1.AddIntEntry("jar", 6);
		village1.AddIntEntry("lightning", 1);
		village1.AddIntEntry("lock1", 10);
		village1.AddIntEntry("maxemittervelocity", 15);
		village1.AddIntEntry("numballs", 40);
		village1.AddIntEntry("piece1", 4);
		village1.AddIntEntry("puzzle", 1);
		village1.AddIntEntry("time", 480);
		village1.AddIntEntry("timerecharge", 120);
		
		Database village2 = village.CreateSubDB("level2");
		village2.AddIntEntry("balltypes", 6);
		village2.AddIntEntry("jar", 6);
		village2.AddIntEntry("lock1", 5);
		// lock2 first appears here, with lock1 and lock2 both 5.
		village2.AddIntEntry("lock2", 5);
		village2.AddIntEntry("maxemittervelocity", 15);
		village2.AddIntEntry("numballs", 40);
		village2.AddIntEntry("piece1", 8);
		village2.AddIntEntry("puzzle", 1);
		village2.AddIntEntry("time", 480);
		village2.AddIntEntry("timerecharge", 120);

		Database village3 = village.CreateSubDB("level3");
		village3.AddIntEntry("balltypes", 7);
		village3.AddIntEntry("jar", 7);
		village3.AddIntEntry("lock1", 5);
		village3.AddIntEntry("lock2", 5);
		village3.AddIntEntry("numballs", 40);
		village3.AddIntEntry("piece1", 3);
		village3.AddIntEntry("puzzle", 1);
		village3.AddIntEntry("time", 525);
		village3.AddIntEntry("timerecharge", 180);

		Database village4 = village.CreateSubDB("level4");
		village4.AddIntEntry("balltypes", 7);
		village4.AddIntEntry("jar", 7);
		village4.AddIntEntry("lock1", 10);
		village4.AddIntEntry("numballs", 40);
		village4.AddIntEntry("piece1", 2);
		village4.AddIntEntry("piece2", 7);
		village4.AddIntEntry("puzzle", 2);
		village4.AddIntEntry("time", 550);
		village4.AddIntEntry("timerecharge", 180);
		village4.AddIntEntry("unlockjar", 8);

		Database village5 = village.CreateSubDB("level5");
		village5.AddIntEntry("balltypes", 8);
		village5.AddIntEntry("hourglass", 1);
		village5.AddIntEntry("jar", 8);
		village5.AddIntEntry("lock1", 10);
		village5.AddIntEntry("numballs", 40);
		village5.AddIntEntry("piece1", 1);
		village5.AddIntEntry("piece2", 6);
		village5.AddIntEntry("puzzle", 2);
		village5.AddIntEntry("time", 580);
		village5.AddIntEntry("timerecharge", 180);
		
		Database village6 = village.CreateSubDB("level6");
		// balltypes first reaches 9 here. After this only fishing level5 and level6 and temple
		// level2 to level6 use 9.
		village6.AddIntEntry("balltypes", 9);
		village6.AddIntEntry("jar", 8);
		village6.AddIntEntry("lock1", 10);
		village6.AddIntEntry("lock2", 10);
		village6.AddIntEntry("numballs", 45);
		village6.AddIntEntry("piece1", 5);
		village6.AddIntEntry("piece2", 9);
		village6.AddIntEntry("puzzle", 2);
		village6.AddIntEntry("time", 620);
		village6.AddIntEntry("timerecharge", 240);
		village6.AddBoolEntry("milestone", true);
		// piglet is one of the one-off level6 flags.
		village6.AddBoolEntry("piglet", true);
		
		// Ninth area, with marbleset and puzzle both 8. It adds pebble and float marble-size
		// bounds, and its balltypes starts at 7 while jar drops back to 3.
		Database castle = levels.CreateSubDB("castle");
		castle.AddIntEntry("marbleset", 8);
		castle.AddIntEntry("puzzle", 8);
		castle.AddIntEntry("puzzlepieces", 9);

		Database castle1 = castle.CreateSubDB("level1");
		castle1.AddIntEntry("balltypes", 7);
		castle1.AddIntEntry("freeze", 10);
		castle1.AddIntEntry("jar", 3);
		castle1.AddIntEntry("lock1", 10);
		castle1.AddIntEntry("numballs", 40);
		// pebble is 1 in castle level1 to level3 and temple level1 and level2, and 2 in temple
		// level3 to level6.
		castle1.AddIntEntry("pebble", 1);
		castle1.AddIntEntry("piece1", 4);
		castle1.AddIntEntry("puzzle", 1);
		castle1.AddIntEntry("time", 500);
		castle1.AddIntEntry("timerecharge", 120);
		castle1.AddBoolEntry("snow", true);
		// Marble-size bounds are floats. minmarblesize takes 0.8, 0.9 or 1.0 and maxmarblesize
		// 1.1, 1.2 or 1.3. Some levels set only one of the pair, such as this level with just
		// minmarblesize 0.9 and bridge2 level1 with just maxmarblesize 1.1.
		castle1.AddFloatEntry("minmarblesize", 0.9f);

		Database castle2 = castle.CreateSubDB("level2");
		castle2.AddIntEntry("balltypes", 7);
		castle2.AddIntEntry("freeze", 10);
		castle2.AddIntEntry("jar", 4);
		castle2.AddIntEntry("lock1", 10);
		castle2.AddIntEntry("numballs", 45);
		castle2.AddIntEntry("pebble", 1);
		castle2.AddIntEntry("piece1", 8);
		castle2.AddIntEntry("puzzle", 1);
		castle2.AddIntEntry("time", 500);
		castle2.AddIntEntry("timerecharge", 120);
		castle2.AddBoolEntry("snow", true);
		castle2.AddFloatEntry("minmarblesize", 0.9f);

		Database castle3 = castle.CreateSubDB("level3");
		castle3.AddIntEntry("balltypes", 8);
		castle3.AddIntEntry("freeze", 10);
		// castle level3 uses hourglassnostore rather than hourglass.
		castle3.AddIntEntry("hourglassnostore", 1);
		castle3.AddIntEntry("jar", 4);
		castle3.AddIntEntry("lock1", 10);
		// 50 balls here is the highest numballs in the method.
		castle3.AddIntEntry("numballs", 50);
		castle3.AddIntEntry("pebble", 1);
		castle3.AddIntEntry("piece1", 3);
		castle3.AddIntEntry("puzzle", 1);
		castle3.AddIntEntry("time", 525);
		castle3.AddIntEntry("timerecharge", 180);
		castle3.AddFloatEntry("minmarblesize", 0.9f);

		Database castle4 = castle.CreateSubDB("level4");
		castle4.AddIntEntry("balltypes", 8);
		castle4.AddIntEntry("freeze", 10);
		castle4.AddIntEntry("jar", 5);
		castle4.AddIntEntry("lock1", 20);
		castle4.AddIntEntry("numballs", 40);
		castle4.AddIntEntry("piece1", 2);
		castle4.AddIntEntry("piece2", 7);
		castle4.AddIntEntry("puzzle", 2);
		castle4.AddIntEntry("time", 550);
		castle4.AddIntEntry("timerecharge", 180);

		Database castle5 = castle.CreateSubDB("level5");
		castle5.AddIntEntry("balltypes", 8);
		castle5.AddIntEntry("freeze", 5);
		castle5.AddIntEntry("jar", 5);
		castle5.AddIntEntry("lock1", 10);
		castle5.AddIntEntry("lock2", 5);
		castle5.AddIntEntry("numballs", 40);
		castle5.AddIntEntry("piece1", 1);
		castle5.AddIntEntry("piece2", 6);
		castle5.AddIntEntry("puzzle", 2);
		castle5.AddIntEntry("time", 580);
		castle5.AddIntEntry("timerecharge", 180);
		
		Database castle6 = castle.CreateSubDB("level6");
		castle6.AddIntEntry("balltypes", 8);
		castle6.AddIntEntry("freeze", 10);
		castle6.AddIntEntry("jar", 6);
		castle6.AddIntEntry("lock1", 10);
		castle6.AddIntEntry("lock2", 10);
		castle6.AddIntEntry("maxemittervelocity", 15);
		// castle level6 has 38 balls, one of the few levels below 40 after lamp.
		castle6.AddIntEntry("numballs", 38);
		castle6.AddIntEntry("piece1", 5);
		castle6.AddIntEntry("piece2", 9);
		castle6.AddIntEntry("puzzle", 2);
		castle6.AddIntEntry("time", 640);
		castle6.AddIntEntry("timerecharge", 240);
		castle6.AddBoolEntry("milestone", true);
		// castle level6 is the first level in creation order to set both bounds, giving a range of
		// 0.9 to 1.1.
		castle6.AddFloatEntry("maxmarblesize", 1.1f);
		castle6.AddFloatEntry("minmarblesize", 0.9f);

		// Tenth area, with marbleset and puzzle both 9. The key is bridge2 while the variable is
		// bridgeTwo, because bridge2 already names bridge's level2 node above.
		Database bridgeTwo = levels.CreateSubDB("bridge2");
		bridgeTwo.AddIntEntry("marbleset", 9);
		bridgeTwo.AddIntEntry("puzzle", 9);
		bridgeTwo.AddIntEntry("puzzlepieces", 9);

		Database bridge2_1 = bridgeTwo.CreateSubDB("level1");
		bridge2_1.AddIntEntry("balltypes", 7);
		bridge2_1.AddIntEntry("jar", 5);
		bridge2_1.AddIntEntry("lightningnostore", 1);
		bridge2_1.AddIntEntry("lock1", 10);
		bridge2_1.AddIntEntry("numballs", 40);
		bridge2_1.AddIntEntry("piece1", 4);
		bridge2_1.AddIntEntry("puzzle", 1);
		bridge2_1.AddIntEntry("time", 500);
		bridge2_1.AddIntEntry("timerecharge", 180);
		bridge2_1.AddFloatEntry("maxmarblesize", 1.1f);
		// bridge2 level1 has the last of the four dropbanner entries.
		bridge2_1.AddStringEntry("dropbanner", "sandy");

		Database bridge2_2 = bridgeTwo.CreateSubDB("level2");
		bridge2_2.AddIntEntry("balltypes", 7);
		// bombnostore is set only in this level.
		bridge2_2.AddIntEntry("bombnostore", 1);
		bridge2_2.AddIntEntry("jar", 6);
		bridge2_2.AddIntEntry("lock1", 10);
		bridge2_2.AddIntEntry("maxemittervelocity", 15);
		bridge2_2.AddIntEntry("numballs", 40);
		bridge2_2.AddIntEntry("piece1", 8);
		bridge2_2.AddIntEntry("puzzle", 1);
		bridge2_2.AddIntEntry("time", 550);
		bridge2_2.AddIntEntry("timerecharge", 180);
		bridge2_2.AddFloatEntry("maxmarblesize", 1.1f);

		Database bridge2_3 = bridgeTwo.CreateSubDB("level3");
		bridge2_3.AddIntEntry("balltypes", 7);
		bridge2_3.AddIntEntry("jar", 6);
		bridge2_3.AddIntEntry("lock1", 5);
		bridge2_3.AddIntEntry("lock2", 5);
		bridge2_3.AddIntEntry("maxemittervelocity", 15);
		bridge2_3.AddIntEntry("numballs", 40);
		bridge2_3.AddIntEntry("piece1", 3);
		bridge2_3.AddIntEntry("puzzle", 1);
		bridge2_3.AddIntEntry("time", 575);
		bridge2_3.AddIntEntry("timerecharge", 180);
		bridge2_3.AddFloatEntry("maxmarblesize", 1.1f);

		Database bridge2_4 = bridgeTwo.CreateSubDB("level4");
		bridge2_4.AddIntEntry("balltypes", 7);
		bridge2_4.AddIntEntry("jar", 6);
		bridge2_4.AddIntEntry("lock1", 10);
		bridge2_4.AddIntEntry("lock2", 5);
		bridge2_4.AddIntEntry("maxemittervelocity", 15);
		bridge2_4.AddIntEntry("numballs", 40);
		bridge2_4.AddIntEntry("piece1", 2);
		bridge2_4.AddIntEntry("piece2", 7);
		bridge2_4.AddIntEntry("puzzle", 2);
		bridge2_4.AddIntEntry("time", 600);
		bridge2_4.AddIntEntry("timerecharge", 240);
		bridge2_4.AddIntEntry("unlockjar", 7);
		// maxmarblesize reaches 1.2 here, and level6 raises it to 1.3.
		bridge2_4.AddFloatEntry("maxmarblesize", 1.2f);

		Database bridge2_5 = bridgeTwo.CreateSubDB("level5");
		bridge2_5.AddIntEntry("balltypes", 8);
		bridge2_5.AddIntEntry("jar", 7);
		bridge2_5.AddIntEntry("lock1", 10);
		bridge2_5.AddIntEntry("lock2", 10);
		bridge2_5.AddIntEntry("numballs", 38);
		bridge2_5.AddIntEntry("piece1", 1);
		bridge2_5.AddIntEntry("piece2", 6);
		bridge2_5.AddIntEntry("puzzle", 2);
		bridge2_5.AddIntEntry("time", 650);
		bridge2_5.AddIntEntry("timerecharge", 240);
		bridge2_5.AddFloatEntry("maxmarblesize", 1.2f);
		bridge2_5.AddFloatEntry("minmarblesize", 0.9f);

		Database bridge2_6 = bridgeTwo.CreateSubDB("level6");
		bridge2_6.AddIntEntry("balltypes", 8);
		bridge2_6.AddIntEntry("jar", 7);
		bridge2_6.AddIntEntry("lock1", 20);
		bridge2_6.AddIntEntry("lock2", 10);
		bridge2_6.AddIntEntry("numballs", 35);
		bridge2_6.AddIntEntry("piece1", 5);
		bridge2_6.AddIntEntry("piece2", 9);
		bridge2_6.AddIntEntry("puzzle", 2);
		bridge2_6.AddIntEntry("time", 680);
		bridge2_6.AddIntEntry("timerecharge", 240);
		bridge2_6.AddBoolEntry("milestone", true);
		bridge2_6.AddBoolEntry("sandy", true);
		// maxmarblesize 1.3 appears only here and in temple level6.
		bridge2_6.AddFloatEntry("maxmarblesize", 1.3f);

		// Eleventh area, with marbleset and puzzle both 10. Rain is set on its level1 to level4,
		// and the only other rain level is temple level2.
		Database fishing = levels.CreateSubDB("fishing");
		fishing.AddIntEntry("marbleset", 10);
		fishing.AddIntEntry("puzzle", 10);
		fishing.AddIntEntry("puzzlepieces", 9);

		Database fishing1 = fishing.CreateSubDB("level1");
		fishing1.AddIntEntry("balltypes", 7);
		fishing1.AddIntEntry("bomb", 1);
		fishing1.AddIntEntry("freeze", 5);
		fishing1.AddIntEntry("jar", 6);
		fishing1.AddIntEntry("lock1", 10);
		fishing1.AddIntEntry("lock2", 10);
		fishing1.AddIntEntry("maxemittervelocity", 15);
		fishing1.AddIntEntry("numballs", 40);
		fishing1.AddIntEntry("piece1", 4);
		fishing1.AddIntEntry("puzzle", 1);
		fishing1.AddIntEntry("time", 500);
		fishing1.AddIntEntry("timerecharge", 180);
		fishing1.AddBoolEntry("rain", true);
		fishing1.AddFloatEntry("minmarblesize", 0.9f);
		
		Database fishing2 = fishing.CreateSubDB("level2");
		fishing2.AddIntEntry("balltypes", 8);
		fishing2.AddIntEntry("jar", 7);
		fishing2.AddIntEntry("lock1", 10);
		fishing2.AddIntEntry("lock2", 5);
		fishing2.AddIntEntry("numballs", 40);
		fishing2.AddIntEntry("piece1", 8);
		fishing2.AddIntEntry("puzzle", 1);
		fishing2.AddIntEntry("time", 525);
		fishing2.AddIntEntry("timerecharge", 180);
		fishing2.AddBoolEntry("rain", true);
		fishing2.AddFloatEntry("minmarblesize", 0.9f);

		Database fishing3 = fishing.CreateSubDB("level3");
		fishing3.AddIntEntry("balltypes", 8);
		fishing3.AddIntEntry("jar", 7);
		fishing3.AddIntEntry("lightning", 1);
		fishing3.AddIntEntry("lock1", 10);
		fishing3.AddIntEntry("lock2", 10);
		fishing3.AddIntEntry("numballs", 40);
		fishing3.AddIntEntry("piece1", 3);
		fishing3.AddIntEntry("puzzle", 1);
		fishing3.AddIntEntry("time", 550);
		fishing3.AddIntEntry("timerecharge", 180);
		fishing3.AddBoolEntry("rain", true);
		// minmarblesize 0.8 first appears here and is used only in fishing levels.
		fishing3.AddFloatEntry("minmarblesize", 0.8f);

		Database fishing4 = fishing.CreateSubDB("level4");
		fishing4.AddIntEntry("balltypes", 8);
		fishing4.AddIntEntry("jar", 8);
		fishing4.AddIntEntry("lock1", 10);
		fishing4.AddIntEntry("lock2", 10);
		fishing4.AddIntEntry("numballs", 40);
		fishing4.AddIntEntry("piece1", 2);
		fishing4.AddIntEntry("piece2", 7);
		fishing4.AddIntEntry("puzzle", 2);
		fishing4.AddIntEntry("time", 580);
		fishing4.AddIntEntry("timerecharge", 180);
		fishing4.AddBoolEntry("rain", true);
		fishing4.AddFloatEntry("minmarblesize", 0.8f);

		Database fishing5 = fishing.CreateSubDB("level5");
		fishing5.AddIntEntry("balltypes", 9);
		fishing5.AddIntEntry("hourglassnostore", 1);
		fishing5.AddIntEntry("jar", 8);
		fishing5.AddIntEntry("lock1", 10);
		fishing5.AddIntEntry("lock2", 10);
		fishing5.AddIntEntry("numballs", 40);
		fishing5.AddIntEntry("piece1", 1);
		fishing5.AddIntEntry("piece2", 6);
		fishing5.AddIntEntry("puzzle", 2);
		fishing5.AddIntEntry("time", 680);
		fishing5.AddIntEntry("timerecharge", 240);
		// unlockjar 9 here is the highest value that key takes.
		fishing5.AddIntEntry("unlockjar", 9);
		fishing5.AddFloatEntry("maxmarblesize", 1.1f);
		fishing5.AddFloatEntry("minmarblesize", 0.9f);
		
		Database fishing6 = fishing.CreateSubDB("level6");
		fishing6.AddIntEntry("balltypes", 9);
		fishing6.AddIntEntry("freeze", 10);
		fishing6.AddIntEntry("jar", 9);
		fishing6.AddIntEntry("lock1", 10);
		fishing6.AddIntEntry("lock2", 15);
		fishing6.AddIntEntry("numballs", 45);
		fishing6.AddIntEntry("piece1", 5);
		fishing6.AddIntEntry("piece2", 9);
		fishing6.AddIntEntry("puzzle", 2);
		fishing6.AddIntEntry("time", 720);
		fishing6.AddIntEntry("timerecharge", 240);
		fishing6.AddBoolEntry("milestone", true);
		fishing6.AddFloatEntry("maxmarblesize", 1.1f);
		fishing6.AddFloatEntry("minmarblesize", 0.8f);

		// Last area created, with marbleset and puzzle both 11. Its times are the largest in the
		// method, from 600 in level1 to 1350 in level6, with timerecharge up to 360.
		Database temple = levels.CreateSubDB("temple");
		temple.AddIntEntry("marbleset", 11);
		temple.AddIntEntry("puzzle", 11);
		temple.AddIntEntry("puzzlepieces", 9);

		Database temple1 = temple.CreateSubDB("level1");
		temple1.AddIntEntry("balltypes", 8);
		temple1.AddIntEntry("freeze", 5);
		temple1.AddIntEntry("jar", 8);
		temple1.AddIntEntry("lock1", 10);
		temple1.AddIntEntry("numballs", 40);
		temple1.AddIntEntry("pebble", 1);
		temple1.AddIntEntry("piece1", 4);
		temple1.AddIntEntry("puzzle", 1);
		temple1.AddIntEntry("time", 600);
		temple1.AddIntEntry("timerecharge", 240);
		temple1.AddFloatEntry("maxmarblesize", 1.1f);
		temple1.AddFloatEntry("minmarblesize", 0.9f);
		
		Database temple2 = temple.CreateSubDB("level2");
		temple2.AddIntEntry("balltypes", 9);
		temple2.AddIntEntry("freeze", 5);
		temple2.AddIntEntry("jar", 8);
		temple2.AddIntEntry("lightningnostore", 1);
		temple2.AddIntEntry("lock1", 10);
		temple2.AddIntEntry("numballs", 40);
		temple2.AddIntEntry("pebble", 1);
		temple2.AddIntEntry("piece1", 8);
		temple2.AddIntEntry("puzzle", 1);
		temple2.AddIntEntry("time", 800);
		// timerecharge reaches 300 here, and temple level4 to level6 use 360.
		temple2.AddIntEntry("timerecharge", 300);
		temple2.AddBoolEntry("rain", true);
		temple2.AddFloatEntry("maxmarblesize", 1.1f);
		// minmarblesize 1.0 is set only in this level.
		temple2.AddFloatEntry("minmarblesize", 1.0f);

		Database temple3 = temple.CreateSubDB("level3");
		temple3.AddIntEntry("balltypes", 9);
		temple3.AddIntEntry("freeze", 10);
		temple3.AddIntEntry("jar", 8);
		temple3.AddIntEntry("lock1", 10);
		temple3.AddIntEntry("numballs", 35);
		temple3.AddIntEntry("pebble", 2);
		temple3.AddIntEntry("piece1", 3);
		temple3.AddIntEntry("puzzle", 1);
		temple3.AddIntEntry("time", 900);
		temple3.AddIntEntry("timerecharge", 300);
		temple3.AddFloatEntry("maxmarblesize", 1.1f);
		temple3.AddFloatEntry("minmarblesize", 0.9f);

		Database temple4 = temple.CreateSubDB("level4");
		temple4.AddIntEntry("balltypes", 9);
		temple4.AddIntEntry("freeze", 5);
		temple4.AddIntEntry("jar", 9);
		temple4.AddIntEntry("lock1", 5);
		temple4.AddIntEntry("lock2", 5);
		temple4.AddIntEntry("numballs", 40);
		temple4.AddIntEntry("pebble", 2);
		temple4.AddIntEntry("piece1", 2);
		temple4.AddIntEntry("piece2", 7);
		temple4.AddIntEntry("puzzle", 2);
		temple4.AddIntEntry("time", 1100);
		temple4.AddIntEntry("timerecharge", 360);
		temple4.AddFloatEntry("maxmarblesize", 1.2f);
		temple4.AddFloatEntry("minmarblesize", 0.9f);

		Database temple5 = temple.CreateSubDB("level5");
		temple5.AddIntEntry("balltypes", 9);
		temple5.AddIntEntry("freeze", 5);
		temple5.AddIntEntry("jar", 9);
		temple5.AddIntEntry("lock1", 5);
		temple5.AddIntEntry("lock2", 5);
		temple5.AddIntEntry("numballs", 38);
		temple5.AddIntEntry("pebble", 2);
		temple5.AddIntEntry("piece1", 1);
		temple5.AddIntEntry("piece2", 6);
		temple5.AddIntEntry("puzzle", 2);
		temple5.AddIntEntry("time", 1300);
		temple5.AddIntEntry("timerecharge", 360);
		temple5.AddFloatEntry("maxmarblesize", 1.2f);
		temple5.AddFloatEntry("minmarblesize", 0.9f);

		Database temple6 = temple.CreateSubDB("level6");
		temple6.AddIntEntry("balltypes", 9);
		temple6.AddIntEntry("freeze", 5);
		temple6.AddIntEntry("jar", 9);
		temple6.AddIntEntry("lock1", 5);
		temple6.AddIntEntry("lock2", 5);
		temple6.AddIntEntry("numballs", 35);
		temple6.AddIntEntry("pebble", 2);
		temple6.AddIntEntry("piece1", 5);
		temple6.AddIntEntry("piece2", 9);
		temple6.AddIntEntry("puzzle", 2);
		temple6.AddIntEntry("time", 1350);
		temple6.AddIntEntry("timerecharge", 360);
		// Besides milestone, temple level6 sets the one-off lastpuzzle flag, the last such flag in
		// the method.
		temple6.AddBoolEntry("lastpuzzle", true);
		temple6.AddBoolEntry("milestone", true);
		temple6.AddFloatEntry("maxmarblesize", 1.3f);
		temple6.AddFloatEntry("minmarblesize", 0.9f);

// database for user data
		{
			// Adds an empty userdata node at the root beside levels. This file creates it only on
			// the SetupDatabase path, so on web builds it exists only if the loaded text brings
			// it.
			db.CreateSubDB("userdata");
		}
	}
	
}

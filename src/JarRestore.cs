/*
 * Builds a jar's marble layout from a text database. RestoreJar parses the text and finds the
 * "Marbles" list. It then asks the scene's BallRenderer to allocate one ball per marble entry,
 * with that entry's position, radius, type and state. Image names are mapped to ball types through
 * a BallMap list. When the data's "randomize" flag is on, which is the default, that list has its
 * types permuted among the names. HasLevelToLoad picks and caches a random jar text asset for the
 * current play mode, RestoreLevel restores from that cached asset, and Reset clears the cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JarRestore : MonoSingleton<JarRestore> {

    /// <summary>
    /// Jar database asset cached by HasLevelToLoad; null means none is chosen yet.
    /// </summary>
    public TextAsset asset;

    /// <summary>
    /// Adds balls through the scene's BallRenderer without removing any, so it expects a
    /// BallRenderer in the scene.
    /// </summary>
    public void RestoreJar(string text)
    {
        Database jarDb = new Database();
		DatabaseLoader.LoadDatabase(jarDb, text);

        Database jarMarbles = jarDb.GetSubDB("Marbles");

		// Without a root "Marbles" entry, the layout is assumed to sit one level deeper. The first
		// child then becomes the jar database for both the marble list and the "randomize" flag
		// below.
		if (jarMarbles == null)
		{
            jarDb = jarDb.GetSubDB(0);
			jarMarbles = jarDb.GetSubDB("Marbles");
		}

        // Chance that a marble flagged locked or frozen starts in that state. Difficulty 1 gives
        // 0.6. Any level above 1 gives 1.0, so every flagged marble keeps its state. Anything else
        // keeps 0.3.
        float lockedFrozenOrderPercentage = 0.3f;
        int diff = GameDB.Instance.CurrentPuzzleDifficultyLevel;

		if (diff == 1)
			lockedFrozenOrderPercentage = 0.6f;
		if (diff > 1)
			lockedFrozenOrderPercentage = 1.0f;

        BallRenderer ballRenderer = GameObject.FindObjectOfType<BallRenderer>();

        List<BallMap> ballMapping = new List<BallMap>();

        // Randomized mode collects each distinct image name that parses to a non-None BallType,
        // skipping puzzle marbles, then permutes the types among those names. Otherwise each enum
        // name maps to its own value.
        if (jarDb.GetBoolValue("randomize", true))
        {
            for (int i = 0; i < jarMarbles.NumSubDB; i++)
            {
                Database dbMarble = jarMarbles.GetSubDB(i);

                if (dbMarble.GetBoolValue("puzzle", false) == true)
                    continue;

                string image = dbMarble.GetStringValue("image", string.Empty);

                if (string.IsNullOrEmpty(image))
                    continue;

                BallRenderer.BallType ballType = BallRenderer.BallType.None;
                
                try {
                    // Enum.Parse throws on names that are not members, so such images are left out
                    // of the mapping.
                    ballType = (BallRenderer.BallType)Enum.Parse(typeof(BallRenderer.BallType), image);
                }
                catch
                {
                    continue;
                }

                if (ballType == BallRenderer.BallType.None)
                    continue;

                // One entry per image name, so each name ends up with exactly one type after
                // shuffling.
                bool didFindBall = false;

                for(int j = 0; j < ballMapping.Count; ++j)
                {
                    if(ballMapping[j].name == image)
                    {
                        didFindBall = true;
                        break;
                    }
                }

                if(didFindBall == false)
                  ballMapping.Add(new BallMap(image, ballType));
            }

            // Shuffle
            for (int i = 0; i < 100; ++i)
            {
                // 100 random pair swaps of ballType while names stay put. With fewer than two
                // entries, every pick has r0 == r1 and nothing changes.
                int r0 = UnityEngine.Random.Range(0, ballMapping.Count);
                int r1 = UnityEngine.Random.Range(0, ballMapping.Count);

                if (r0 == r1)
                    continue;

                BallRenderer.BallType newType = ballMapping[r0].ballType;
                ballMapping[r0].ballType = ballMapping[r1].ballType;
                ballMapping[r1].ballType = newType;
            }
        }
        else
        {
            string[] keys = Enum.GetNames(typeof(BallRenderer.BallType));

            for (int i = 0; i < keys.Length; ++i)
            { 
                BallRenderer.BallType ball = (BallRenderer.BallType)Enum.Parse(typeof(BallRenderer.BallType), keys[i]);
                ballMapping.Add(new BallMap(keys[i], ball));
            }
        }

		for (int i = 0, n = jarMarbles.NumSubDB; i < n; ++i)
		{
            // One roll per marble is shared by all three state checks, so it passes all of them or
            // none.
            float roll = UnityEngine.Random.value;
			Database dbMarble = jarMarbles.GetSubDB(i);

            // Sanity check
            if (!dbMarble.HasString("image"))
                continue;

            BallRenderer.BallState ballState = BallRenderer.BallState.Active;
            BallRenderer.BallType ball;
			string image = dbMarble.GetStringValue("image", string.Empty);

            // Find ball type from image name
            ball = BallRenderer.BallType.Ball1; // Set it to something other than None in order to get activated!

            // Names absent from the mapping keep the Ball1 default.
            for (int j = 0; j < ballMapping.Count; ++j)
            {
                if (image == ballMapping[j].name)
                {
                    ball = ballMapping[j].ballType;
                    break;
                }
            }
            
			// Later checks overwrite earlier ones: locked 1 plus frozen 1 ends Frozen, and locked
			// 2 wins over frozen. Example: at difficulty 1, a roll of 0.45 ≤ 0.6 with frozen 1
			// gives Frozen, while a roll of 0.7 stays Active.
			if (dbMarble.GetIntValue("locked", 0) == 1 && roll <= lockedFrozenOrderPercentage)
				ballState = BallRenderer.BallState.Locked;

			if (dbMarble.GetIntValue("frozen", 0) == 1 && roll <= lockedFrozenOrderPercentage)
				ballState = BallRenderer.BallState.Frozen;

			if (dbMarble.GetIntValue("locked", 0) == 2 && roll <= lockedFrozenOrderPercentage)
				ballState = BallRenderer.BallState.Locked2;

            // Puzzle marbles get the Puzzle type whatever the mapping says, and still keep any
            // rolled state.
            if (dbMarble.GetBoolValue("puzzle", false) == true)
                ball = BallRenderer.BallType.Puzzle;

            Vector3 pos = Vector3.zero;
			pos.x = dbMarble.GetFloatValue("x", 0);
			pos.y = dbMarble.GetFloatValue("y", 0);

            BallDescriptor bd = ballRenderer.AllocateBall(ball, pos, ballState);

            // Missing radius entries default to 1.
            bd.Radius = dbMarble.GetFloatValue("Radius", 1.0f);
        }
    }

    /// <summary>
    /// Clearing the cache makes the next HasLevelToLoad check load a fresh random jar.
    /// </summary>
    public void Reset()
    {
        this.asset = null;
    }

    /// <summary>
    /// Getter with a side effect: with nothing cached, it tries up to 20 random loads and caches
    /// the first hit. The int Range excludes 4, so the index is 0–3; Elimination paths look like
    /// "JarDatabases/jardb_elim2". In other modes the path has no suffix and is the same on every
    /// try.
    /// </summary>
    public bool HasLevelToLoad
    {
        get
        {
            if (this.asset != null)
                return true;

            for (int i = 0; i < 20; ++i)
            {
                int index = UnityEngine.Random.Range(0, 4);
                string path = "JarDatabases/jardb_";

                if (GameState.Instance.PlayMode == GameState.GamePlayMode.Journey)
                {
                    path += GameDB.Instance.CurrentPuzzleName + "_" + GameDB.Instance.CurrentLevelName + "_" + index;
                }
                else if (GameState.Instance.PlayMode == GameState.GamePlayMode.Elimination)
                {
                    path += "elim" + index;
                }

                this.asset = Resources.Load<TextAsset>(path);

                if (this.asset != null)
                    return true;
            }

            return false;
        }
    }

    public void RestoreLevel()
    {
        // Needs a cached asset, so HasLevelToLoad must have returned true first.
        this.RestoreJar(this.asset.text);
    }

    /// <summary>
    /// Mutable name/type pair whose ballType the shuffle swaps in place; Ball is an alias for that
    /// field.
    /// </summary>
    private class BallMap
    {
        public string name;
        public BallRenderer.BallType ballType;

        public BallMap(string n, BallRenderer.BallType bt) { name = n;  ballType = bt; }

        public BallRenderer.BallType Ball
        {
            get { return ballType; }
            set { ballType = value; }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataTests
    {
        internal static void FreshEngine()
        {
            // A new GUID on each call gives every reset its own empty folder, so nothing written
            // into the folder by an earlier test is found by a later one.
            string folder = Path.Combine(Path.GetTempPath(), "rules_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Engine.Reset(folder);
        }

        // The level database's text, as the boot object's GameDB.defaultDB holds it (LevelDatabase is internal to Game).
        internal static string LevelDatabaseText()
        {
            Database db = LevelDatabase.DB;
            return db.ToString();
        }

        // A GameDB on a fresh engine, its defaultDB set before it wakes, as in the first scene.
        internal static GameDB NewGameDB()
        {
            FreshEngine();
            GameObject go = new GameObject("GameDB");
            // Adding GameDB to an inactive object keeps it asleep, since Wake returns while the
            // object is not active in the hierarchy. That way defaultDB is set before activation
            // wakes it.
            go.SetActive(false);
            GameDB gameDB = go.AddComponent<GameDB>();
            gameDB.defaultDB = new TextAsset(LevelDatabaseText());
            go.SetActive(true);
            return gameDB;
        }

        /// <summary>
        /// These are edge values for the round trips. The ints are the two limits, and the floats
        /// (a third, the smallest and the most negative) need exact text. Both bools appear. One
        /// string holds quotes, a backslash, a newline, a CRLF, a tab, non-ASCII letters, a
        /// surrogate pair and a control character. There is also an empty string, a null string,
        /// and a key with spaces and quotes.
        /// </summary>
        private static readonly object[][] Values =
        {
            new object[] { "Coins", int.MinValue }, new object[] { "NextLevel", int.MaxValue },
            new object[] { "Volume", 0.1f }, new object[] { "Third", 1f / 3 }, new object[] { "Tiny", float.Epsilon },
            new object[] { "Huge", -float.MaxValue }, new object[] { "Sound", true }, new object[] { "Music", false },
            new object[] { "Quote", "say \"hi\" \\o/\nline 2\r\n\ttab \u00fc \u65e5\u672c \ud83d\ude00 \u0001" },
            new object[] { "Empty", "" }, new object[] { "Nothing", null }, new object[] { "my key \"x\"", "spaced name" },
        };

        private static void Fill(Database db)
        {
            foreach (object[] v in Values)
            {
                if (v[1] is int) db.SetIntValue((string)v[0], (int)v[1]);
                else if (v[1] is float) db.SetFloatValue((string)v[0], (float)v[1]);
                else if (v[1] is bool) db.SetBoolValue((string)v[0], (bool)v[1]);
                else db.SetStringValue((string)v[0], (string)v[1]);
            }
        }

        private static void Check(Database db)
        {
            foreach (object[] v in Values)
            {
                string key = (string)v[0];
                if (v[1] is int)
                {
                    // An int must not also read as a float, so the int and float kinds stay apart
                    // after a load.
                    Assert.True(db.HasInt(key) && !db.HasFloat(key), key);
                    Assert.Equal((int)v[1], db.GetIntValue(key, 0));
                }
                else if (v[1] is float)
                {
                    Assert.True(db.HasFloat(key), key);
                    Assert.Equal((float)v[1], db.GetFloatValue(key, 0));
                }
                else if (v[1] is bool)
                {
                    // The default passed is the opposite bool, so a missing value fails the check
                    // instead of passing by chance.
                    Assert.True(db.HasBool(key), key);
                    Assert.Equal((bool)v[1], db.GetBoolValue(key, !(bool)v[1]));
                }
                else
                {
                    Assert.True(db.HasString(key), key);
                    // The default is "default", so the null stored under Nothing must come back as
                    // null, not as a missing key's default.
                    Assert.Equal((string)v[1], db.GetStringValue(key, "default"));
                }
            }
        }

        [Fact]
        public void SaveTextReadsBackTheSameValuesAndSubDatabases()
        {
            Database save = new Database();
            Fill(save);
            Fill(save.CreateSubDB("UserData"));
            Fill(save.GetSubDB("UserData").CreateSubDB("koi level1 {x}"));
            save.CreateSubDB("Stats");

            // Both text forms written from the same data must load into databases that hold the
            // same values.
            foreach (string text in new[] { save.ToString(1024 * 5), save.ToString(16, false) })
            {
                Database read = new Database();
                read.LoadDatabase(text);
                // A database that has just been loaded must not count as changed.
                Assert.False(read.IsDirty);
                Check(read);
                // Only UserData and Stats sit at the top level, and the nested level database
                // lives under UserData.
                Assert.Equal(2, read.NumSubDB);
                // Sub-database names and paths match in any case, yet Path keeps the case they
                // were created with, and Stats stays second in creation order.
                Check(read.GetSubDB("userdata"));
                Database nested = read.GetSubDB("USERDATA/Koi Level1 {X}");
                Check(nested);
                Assert.Equal("UserData/koi level1 {x}", nested.Path);
                Assert.Equal("Stats", read.GetSubDB(1).Name);
                // The newline flag is chosen by whether the text holds a newline, so each form
                // must re-serialize to exactly the text it was read from.
                Assert.Equal(text, read.ToString(1024, text.Contains("\n")));
            }
        }

        [Fact]
        public void SerializedStringsKeepTheSeparatorAndTheFieldsAfterThem()
        {
            SerializeData data = new SerializeData();
            // The first string holds the separator and ends in a backslash. If either were not
            // escaped, the fields after it would shift, which the count of 4 and the later reads
            // would catch. The empty string checks that a zero-length field still counts as an
            // item.
            data.SetString("a|b\\");
            data.SetInt(7);
            data.SetString("");
            data.SetFloat(0.5f);

            SerializeData read = new SerializeData(data.ToString());
            Assert.Equal(4, read.GetNumItems());
            Assert.Equal("a|b\\", read.GetString());
            Assert.Equal(7, read.GetInt());
            Assert.Equal("", read.GetString());
            Assert.Equal(0.5f, read.GetFloat());
            // Reading all four fields in order must use up the data.
            Assert.False(read.HasData);
        }

        [Fact]
        public void LevelDatabaseHoldsTwelvePuzzlesOfSixLevels()
        {
            GameDB gameDB = NewGameDB();
            Assert.Equal(12, gameDB.NumPuzzles);
            Assert.Equal("koi", gameDB.GetPuzzleName(0), StringComparer.OrdinalIgnoreCase);

            Database master = new Database();
            DatabaseLoader.LoadDatabase(master, gameDB.defaultDB.text);
            Database levels = master.GetSubDB("Levels");
            // Every puzzle must have exactly six levels, each with 5 to 9 ball types and a time of
            // 60 to 1800. A missing value reads as the default 0 and fails the range.
            for (int p = 0; p < levels.NumSubDB; p++)
            {
                Database puzzle = levels.GetSubDB(p);
                Assert.Equal(6, puzzle.NumSubDB);
                for (int l = 0; l < 6; l++)
                {
                    Database level = puzzle.GetSubDB(l);
                    Assert.InRange(level.GetIntValue("BallTypes", 0), 5, 9);
                    Assert.InRange(level.GetIntValue("Time", 0), 60, 1800);
                }
            }
            Assert.Equal(5, master.GetSubDB("Levels/Koi/Level1").GetIntValue("BallTypes", 0));
            // Path parts and value keys match regardless of case.
            Assert.Equal(180, master.GetSubDB("LEVELS/koi/level1").GetIntValue("TIME", 0));
            Assert.Equal(6, master.GetSubDB("Levels/Koi/Level3").GetIntValue("balltypes", 0));
            Assert.Equal(9, master.GetSubDB("Levels/Temple/Level6").GetIntValue("BallTypes", 0));
            Assert.Equal(1350, master.GetSubDB("Levels/Temple/Level6").GetIntValue("Time", 0));
            Assert.Equal(1.0f, master.GetSubDB("Levels/Koi/Level4").GetFloatValue("StartDelay", 0));
            Assert.True(master.GetSubDB("Levels/Koi/Level6").GetBoolValue("Milestone", false));
        }

        [Fact]
        public void FormatterAsksTheCustomParserFirstThenTheAddedOnesInOrder()
        {
            // The keys carry a rules prefix, so these parsers, which stay on the shared Instance,
            // answer only to this test's keys and return null for anything else.
            StringFormatter.Instance.AddStringParser((ref string key) => key == "%rulesFirst%" ? "1st" : key == "%rulesShared%" ? "added" : null);
            StringFormatter.Instance.AddStringParser((ref string key) => key == "%rulesFirst%" ? "late" : key == "%rulesSecond%" ? "2nd" : null);

            // %rulesShared% gives custom because the parser passed to FormatString is asked before
            // the added ones. %rulesFirst% gives 1st because the earlier added parser wins over
            // late. Only the second parser knows %rulesSecond%. No parser knows %rulesNone%, so it
            // stays as written, and so does the lone percent in 100%.
            string text = StringFormatter.Instance.FormatString("a %rulesFirst% b %rulesSecond% c %rulesShared% d %rulesCustom% e %rulesNone% f 100% g",
                (ref string key) => key == "%rulesShared%" ? "custom" : key == "%rulesCustom%" ? "C" : null);

            Assert.Equal("a 1st b 2nd c custom d C e %rulesNone% f 100% g", text);
        }

        // A path graph: node i weighs weights[i] and leads to the nodes of connections[i] (none: a dead end).
        private static PathFinding Graph(float[] weights, params int[][] connections)
        {
            // Connections name nodes by index, so the graph relies on AllocateNode handing out
            // nodes in order, with the i-th call giving node i.
            PathFinding path = new GameObject("Path").AddComponent<PathFinding>();
            for (int i = 0; i < connections.Length; i++)
            {
                PathFinding.Node node = path.AllocateNode();
                node.Weight = weights[i];
                foreach (int c in connections[i])
                    node.AddConnector(c);
            }
            return path;
        }

        [Fact]
        public void PathSearchFindsTheCheapestRoute()
        {
            FreshEngine();
            // two-way links back to the start
            PathFinding star = Graph(new float[] { 1, 1, 1 }, new[] { 1, 2 }, new[] { 0 }, new[] { 0 });
            PathFinding.SearchResult result = star.CreateSearchResult();
            star.SearchPath(0, 2, ref result, null);
            // From 0, the direct link to 2 is the whole path.
            Assert.Equal(new[] { 0, 2 }, result.GetPath().MetaData);

            // through a waypoint, and as two states in a row
            star.SearchPath(1, 2, ref result, new[] { 0 });
            // Only the end is checked: starting at 1 and passing waypoint 0, the path must finish
            // at 2.
            Assert.Equal(2, result.GetPath().MetaData.Last());
            PathFinding.PathState toStart = star.AllocateState(), toEnd = star.AllocateState();
            toStart.start = 1;
            toEnd.destination = 1;
            // The second state's destination is 1, so the joined path must end there.
            star.SearchMultiStates(new[] { toStart, toEnd }, ref result);
            Assert.Equal(1, result.GetPath().MetaData.Last());

            // a dead end (1) tried first, and a heavy destination (1) beside a longer way
            PathFinding branches = Graph(new float[] { 1, 10, 1, 1 }, new[] { 1, 2 }, new int[0], new[] { 3 }, new[] { 1 });
            result = branches.CreateSearchResult();
            branches.SearchPath(0, 3, ref result, null);
            // Going from 0 to 3 must pass through 2, since node 1 leads nowhere.
            Assert.Equal(new[] { 0, 2, 3 }, result.GetPath().MetaData);
            branches.SearchPath(0, 1, ref result, null);
            // Counting each node entered after 0, the direct way weighs 10, while 0, 2, 3, 1
            // weighs 1 + 1 + 10 = 12, so the direct link is expected.
            Assert.Equal(new[] { 0, 1 }, result.GetPath().MetaData);
        }

        [Fact]
        public void ListEnumerationAndBallHeapKeepEveryElement()
        {
            FreshEngine();
            List list = new List();
            foreach (string name in new[] { "a", "b", "c" })
                list.InsertTail(new List.KeyElement(name));
            string visited = "";
            // Removing the element being visited must not stop the walk, so b and c still follow
            // a.
            list.EnumerateWithCallback(e =>
            {
                visited += ((List.KeyElement)e).Name;
                if (visited == "a")
                    list.Remove(e);
            });
            Assert.Equal("abc", visited);

            // a heap of one ball asked for two: both are in use until freed
            GameObject ball = new GameObject("Ball");
            ball.AddComponent<BallDescriptor>();
            BallHeap heap = new BallHeap { ballObject = ball };
            // The heap starts with one ball, yet the second Alloc must still give a ball, and both
            // stay listed in allocation order until they are freed.
            heap.InitializeHeap(1);
            BallDescriptor first = heap.Alloc(), second = heap.Alloc();
            Assert.Equal(new[] { first, second }, heap.UsedBallList);
            heap.Free(second);
            Assert.Equal(new[] { first }, heap.UsedBallList);
            heap.Free(first);
            Assert.Equal(0, heap.GetNumUsedBalls());
        }

        [Fact]
        public void EventListPurgesTheEventsAfterATime()
        {
            FreshEngine();
            EventList events = new EventList();
            string fired = "";
            foreach (int second in new[] { 1, 2, 3 })
                events.AddTimedEvent(second, data => fired += data, second);
            // Purging after 1.5 drops the events at 2 and 3, so with the timer offset of 100 only
            // the event at 1 is left to fire.
            events.Purge(1.5f, EventList.PurgeType.After);
            events.SetTimerOffset(100);
            events.ProcessEventList();
            Assert.Equal("1", fired);
        }

        [Fact]
        public void PointerTestsUseTheGivenPointAndCamera()
        {
            FreshEngine();
            Camera gui = new GameObject("GuiCamera").AddComponent<Camera>();
            Camera side = new GameObject("SideCamera").AddComponent<Camera>();
            gui.orthographic = side.orthographic = true;
            // The GUI camera looks at x 0, while the side camera looks at x 5, where the box sits.
            gui.transform.position = new Vector3(0, 0, -10);
            side.transform.position = new Vector3(5, 0, -10);
            Utils.SetGUICamera(gui);
            GameObject box = new GameObject("Box");
            box.transform.position = new Vector3(5, 0, 0);
            box.AddComponent<BoxCollider>();
            Engine.SetMousePosition(new Vector3(512, 384, 0));

            Assert.False(Utils.IsMouseOverObject(box));
            Assert.True(Utils.IsMouseOverObject(box, side));
            // Here a given point, the box's centre, is tested instead of the mouse.
            Assert.True(Utils.IsPointOverObject(box, new Vector3(5, 0, 0)));
        }

        [Fact]
        public void WeightedPicksAnglesAndErrorLines()
        {
            FreshEngine();
            int[] even = { 1, 1 }, last = { 0, 1 };
            int[] picks = new int[2];
            // Each round makes two picks from even weights and two from weights where index 0
            // weighs nothing, so index 1 is certain there. The 80 even picks should put about 40
            // on index 1, and the range of 20 to 60 leaves room for chance.
            for (int i = 0; i < 40; i++)
            {
                picks[Utils.GetProbabilityIndex(even)]++;
                picks[Utils.GetProbabilityIndex(ref even)]++;
                Assert.Equal(1, Utils.GetProbabilityIndex(last));
                Assert.Equal(1, Utils.GetProbabilityIndex(ref last));
            }
            Assert.InRange(picks[1], 20, 60);

            // The angles 10 and 350 are 20 apart across 0, in either order. Only the size is
            // checked, not the sign.
            Assert.Equal(20f, Math.Abs(Utils.MinDistanceBetweenAngles(10, 350)));
            Assert.Equal(20f, Math.Abs(Utils.MinDistanceBetweenAngles(350, 10)));
            Assert.Equal(10f, Math.Abs(Utils.MinDistanceBetweenAngles(10, 20)));

            TextWriter error = Console.Error;
            StringWriter written = new StringWriter();
            // Error output is redirected to capture what the two calls write. The finally block
            // restores the writer and turns logging off again for later tests.
            Console.SetError(written);
            Utils.IsLoggingEnabled = true;
            try
            {
                Utils.Assert(false, "Stone {1} missing");
                Utils.LogError("Unable to find puzzle database: {koi}");
            }
            finally
            {
                Utils.IsLoggingEnabled = false;
                Console.SetError(error);
            }
            // The braces must come through as written, so the messages are not treated as format
            // strings, and each line must carry the Error prefix.
            Assert.Contains("Error: ASSERT: Stone {1} missing", written.ToString());
            Assert.Contains("Error: Unable to find puzzle database: {koi}", written.ToString());
        }

        [Fact]
        public void IntervalRunsOutForwardAndWhenLooping()
        {
            FreshEngine();
            Timers.Interval forward = new Timers.Interval(1.0f);
            Timers.Interval looping = new Timers.Interval(1.0f);
            looping.SetTimerDirection(Timers.TimeDirection.LoopForward);
            forward.StartTimer();
            looping.StartTimer();

            // Half the length in, both intervals are at 0.5 and still running.
            Engine.RunSeconds(0.5f);
            Assert.Equal(0.5, forward.T, 2);
            Assert.Equal(0.5, looping.T, 2);
            Assert.False(forward.IsDone);
            Assert.False(looping.IsDone);

            // After 1.26 seconds in all, the forward interval stops at 1.0 and is done. The
            // looping one wraps round to 0.26 and reports done as well.
            Engine.RunSeconds(0.76f);
            Assert.Equal(1.0, forward.T, 3);
            Assert.True(forward.IsDone);
            Assert.Equal(0.26, looping.T, 2);
            Assert.True(looping.IsDone);
        }
    }
}

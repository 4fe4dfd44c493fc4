/*
 * Builds the level's prefabs through Kit.Prefab, which creates and registers a root object under
 * its resource path before the build callback fills it in. The callback runs only when
 * Resources.Load finds nothing at that path. Dialog prefabs share a few helpers: Panel puts a
 * background quad on the GUI layer, LabelledButton adds a clickable quad with a text label in
 * front of it, Mission builds one objective row, and GuiScaled scales the root last so the whole
 * dialog grows by LevelScene.GuiScale. Some prefabs hand out others: Scoresheet and GameMenu both
 * ask for FinishPuzzle, TimeUp for GameMenu, and GameMenu for ConfirmRestart, all under fixed
 * paths.
 */
using UnityEngine;

// The prefabs of the level: jars, puzzles, the marble, effects, and the dialogs (laid out for a GUI camera of size 5).
public static class LevelPrefabs
{
    // The glass of a jar; its colliders are a prefab of their own.
    public static GameObject Jar(int index)
    {
        // Each index gets its own path and prefab, but every jar is built the same way.
        return Kit.Prefab("Prefabs/Jars/Jar" + index, go =>
        {
            // At z=3 the glass lies behind the marbles' plane (z=0) and in front of the play field
            // (z=5). It has no collider, so it is art only.
            Kit.Quad("Glass", go, new Vector3(0, -8, 3), new Vector2(32, 22), 0, false);
        });
    }

    // The walls and the bowl a marble rests against, in the marbles' plane. Colliders are boxes, so the bowl's slopes
    // are steps shorter than a marble: a marble never rests on one and rolls down to the middle.
    public static GameObject JarCollider(int index)
    {
        return Kit.Prefab("Prefabs/Jars/JarCollider" + index, go =>
        {
            // With w=14.2, floor=-18 and top=17, bottom is -20. Every box reaches 2 units below
            // the floor line.
            float w = LevelScene.JarHalfWidth, floor = LevelScene.JarFloor, top = LevelScene.JarTop, bottom = floor - 2;
            // Each wall is 2 wide, so its inner face sits at x=-w. For example, the left wall is
            // centred at x=-15.2 and spans -16.2..-14.2. It runs 37 high around y=-1.5.
            Wall(go, "WallLeft", new Vector3(-w - 1, (bottom + top) / 2, 0), new Vector3(2, top - bottom, 6));
            Wall(go, "WallRight", new Vector3(w + 1, (bottom + top) / 2, 0), new Vector3(2, top - bottom, 6));
            // The flat bowl covers the whole inner width (28.4) from y=-20 up to the floor at -18.
            Wall(go, "Bowl", new Vector3(0, (bottom + floor) / 2, 0), new Vector3(2 * w, floor - bottom, 6));
            const float tread = 0.6f, slope = 0.45f;
            // This gives k=1..23, since 23*0.6=13.8 < 14.2 but 24*0.6=14.4 is not. Each step
            // reaches from x out to the wall and is 0.27 (0.45*0.6) higher than the last, so the
            // nested boxes form a staircase rising toward the walls.
            for (int k = 1; k * tread < w; k++)
            {
                float x = k * tread, y = floor + slope * x;
                // Trace for k=1: x=0.6 and y=-17.73. The box is centred at x=-7.4 and is 13.6
                // wide, so it spans -14.2..-0.6. It is 2.27 high, from -20 up to y.
                Wall(go, "BowlLeft" + k, new Vector3(-(x + w) / 2, (bottom + y) / 2, 0), new Vector3(w - x, y - bottom, 6));
                Wall(go, "BowlRight" + k, new Vector3((x + w) / 2, (bottom + y) / 2, 0), new Vector3(w - x, y - bottom, 6));
            }
        });
    }

    private static void Wall(GameObject jar, string name, Vector3 pos, Vector3 size)
    {
        // The collider's size is in the child's local units, and the child is centred on pos, so
        // pos is the box's middle, not a corner.
        Kit.Obj(name, jar, pos).AddComponent<BoxCollider>().size = size;
    }

    // A puzzle picture of 3 x 3 pieces; each piece flies in when its puzzle marbles connect.
    public static GameObject Puzzle(int index)
    {
        return Kit.Prefab("Prefabs/Puzzles/Puzzle" + index, go =>
        {
            PuzzleMgr mgr = go.AddComponent<PuzzleMgr>();
            mgr.pieces = new GameObject[9];
            for (int i = 0; i < 9; i++)
            {
                // The columns come from i%3 and the rows from i/3, in reading order. For example,
                // i=0 sits at (-2.2, 2.2), i=4 at the centre and i=8 at (2.2, -2.2). The pieces
                // touch with no gap.
                GameObject piece = Kit.Quad("Piece" + (i + 1), go, new Vector3((i % 3 - 1) * 2.2f, (1 - i / 3) * 2.2f, 0), new Vector2(2.2f, 2.2f), 0, false);
                // Object names count from 1, but PuzzleFlyIn.index and the pieces array count from
                // 0.
                piece.AddComponent<PuzzleFlyIn>().index = i;
                mgr.pieces[i] = piece;
            }
        });
    }

    // A marble: its body and sphere (radius = BallDescriptor.Radius through the scale) and its descriptor.
    public static GameObject Marble()
    {
        return Kit.Prefab("Prefabs/Marble", go =>
        {
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().radius = 1;
            go.AddComponent<BallDescriptor>();
        });
    }

    // The floating score of a match (or of a marble lost out of the jar), in the marbles' world.
    public static GameObject Ching(string name)
    {
        return Kit.Prefab("Prefabs/Effects/" + name, go =>
        {
            go.AddComponent<ScoreChing>();
            // Layer 0 rather than the GUI layer, so the main camera draws the score in the
            // marbles' world. The ID is empty.
            Kit.Text("Points", go, Vector3.zero, "", 0);
        });
    }

    // A pulse that runs along a spline from a marble to its target: three trails one after another.
    public static PuzzlePieceTracer Tracer(string name)
    {
        GameObject prefab = Kit.Prefab("Prefabs/Effects/" + name, go =>
        {
            PuzzlePieceTracer tracer = go.AddComponent<PuzzlePieceTracer>();
            tracer.splineObj = go.AddComponent<BSplineObject>();
            tracer.pulseList = new BSplineTrailRender[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject trail = Kit.Obj("Trail" + i, go);
                tracer.pulseList[i] = trail.AddComponent<BSplineTrailRender>();
                trail.GetComponent<MeshRenderer>().sharedMaterial = new Material();
            }
        });
        // The callers want the tracer component, so it is taken from the prefab root.
        return prefab.GetComponent<PuzzlePieceTracer>();
    }

    // The hint shown while a bomb, fire or lightning waits for its marble; it appears where the prefab stands.
    public static GameObject Notify(string name, string textID)
    {
        return Kit.Prefab("Prefabs/Level/" + name, go =>
        {
            go.layer = Kit.GuiLayer;
            // The root has no parent, so this is a world position: (0,-1,0) + (0,16,-6) gives
            // (0,15,-6). At z=-6 it lies in front of the GUI root at z=-5.
            go.transform.position = LevelScene.ViewCenter + new Vector3(0, 4f * LevelScene.GuiScale, -6);
            // Only the root is on the GUI layer by hand; the text child gets it from Kit.Text's
            // default.
            go.transform.localScale = Vector3.one * LevelScene.GuiScale;
            Kit.Text("Text", go, Vector3.zero, textID);
        });
    }

    // A dialog goes under the GUI root keeping its own scale, as a Unity parent does: it carries the GUI's scale itself.
    private static void GuiScaled(GameObject dialog)
    {
        // GuiScale is 20/5 = 4. For example, a 9.5 x 6.5 panel then covers 38 x 26 world units.
        dialog.transform.localScale = Vector3.one * LevelScene.GuiScale;
    }

    // A panel holding the dialog, in front of the HUD.
    private static GameObject Panel(GameObject dialog, Vector2 size, float z)
    {
        dialog.layer = Kit.GuiLayer;
        // A negative z brings the panel nearer the camera, in front of the HUD at z=0.
        GameObject panel = Kit.Obj("Panel", dialog, new Vector3(0, 0, z));
        panel.layer = Kit.GuiLayer;
        // At local z=0.5 the background sits behind the panel's texts and buttons, which lie at
        // z=0 or nearer.
        Kit.Quad("Background", panel, new Vector3(0, 0, 0.5f), size, Kit.GuiLayer, false);
        return panel;
    }

    private static T LabelledButton<T>(string name, GameObject parent, Vector3 pos, float width, string textID) where T : PushButton
    {
        // The button's quad gets a collider from Kit.Button, so it can be hit. Every labelled
        // button is 0.8 high.
        T button = Kit.Button<T>(name, parent, pos, new Vector2(width, 0.8f));
        // At z=-0.1 the label is drawn in front of its own button quad.
        Kit.Text("Label", button.gameObject, new Vector3(0, 0, -0.1f), textID);
        return button;
    }

    private static MissionViewer Mission(GameObject parent, int index, float y)
    {
        GameObject row = Kit.Obj("Mission" + index, parent, new Vector3(0, y, 0));
        row.layer = Kit.GuiLayer;
        MissionViewer viewer = row.AddComponent<MissionViewer>();
        // Rows are numbered 0..2 in the order the dialogs list them.
        viewer.missionID = index;
        viewer.text = Kit.Text("Text", row, new Vector3(0.6f, 0, 0), "");
        viewer.image = Kit.Quad("Image", row, new Vector3(-3.6f, 0, 0), new Vector2(0.8f, 0.8f), Kit.GuiLayer, false);
        // The checkmark shares the image's place but lies 0.1 nearer, so it covers the image when
        // shown.
        viewer.checkmarkImage = Kit.Quad("Checkmark", row, new Vector3(-3.6f, 0, -0.1f), new Vector2(0.8f, 0.8f), Kit.GuiLayer, false);
        return viewer;
    }

    // The objectives dialog at the start of a level: the three active objectives and the button that starts the drop.
    public static GameObject GameStart()
    {
        return Kit.Prefab("Prefabs/Level/GameStart", go =>
        {
            GameObject panel = Panel(go, new Vector2(9.5f, 6.5f), -2);
            GameStartDlg dlg = go.AddComponent<GameStartDlg>();
            dlg.animationController = go.AddComponent<MultiStateAnimation>();
            Kit.Text("Title", panel, new Vector3(0, 2.6f, 0), "tasks");
            // The rows are 1.2 apart, at y=1.5, 0.3 and -0.9.
            dlg.missions = new[] { Mission(panel, 0, 1.5f), Mission(panel, 1, 0.3f), Mission(panel, 2, -0.9f) };
            // The button is handed the dialog root as the object to dismiss.
            LabelledButton<ButtonBeginDrop>("BeginDropButton", panel, new Vector3(0, -2.4f, 0), 3, "play").dismissObject = go;
            GuiScaled(go);
        });
    }

    // The tutorial pop-up. It is made at the world's origin without a parent, so it carries its own GUI scale.
    public static GameObject Tutorial()
    {
        return Kit.Prefab("Prefabs/Level/Tutorial", go =>
        {
            go.layer = Kit.GuiLayer;
            // Only the panel is scaled, so its y is placed in world units: 3*4 + (-1) = 11, at
            // z=-6.
            GameObject panel = Kit.Obj("Panel", go, new Vector3(0, 3 * LevelScene.GuiScale + LevelScene.ViewCenter.y, -6));
            panel.layer = Kit.GuiLayer;
            panel.transform.localScale = Vector3.one * LevelScene.GuiScale;
            Kit.Quad("Background", panel, new Vector3(0, 0, 0.5f), new Vector2(9, 2.2f), Kit.GuiLayer, false);
            TutorialNotification tutorial = go.AddComponent<TutorialNotification>();
            tutorial.text = Kit.Text("Text", panel, new Vector3(0.6f, 0.3f, 0), "");
            tutorial.image = Kit.Quad("Image", panel, new Vector3(-3.6f, 0.2f, 0), new Vector2(1.2f, 1.2f), Kit.GuiLayer, false);
            // The arrow is a prefab of its own, built at most once under its path.
            tutorial.arrowPrefab = Arrow();
            LabelledButton<ButtonCloseTutorial>("CloseTutorialButton", panel, new Vector3(3.3f, -0.6f, 0), 1.6f, "ok");
        });
    }

    private static GameObject Arrow()
    {
        return Kit.Prefab("Prefabs/Level/Arrow", go =>
        {
            go.layer = Kit.GuiLayer;
            // The root is made by Kit.Prefab, so the quad parts are added to it directly rather
            // than through Kit.Quad.
            go.AddComponent<MeshFilter>().sharedMesh = Kit.QuadMesh();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            // Every arrow material is blank, like the rest of the art here.
            go.transform.localScale = new Vector3(1.5f, 1.5f, 1);
            ArrowPoint arrow = go.AddComponent<ArrowPoint>();
            arrow.upArrow = new Material();
            arrow.downArrow = new Material();
            arrow.leftArrow = new Material();
            arrow.rightArrow = new Material();
        });
    }

    private static GameObject Row(GameObject parent, string name, float y, string labelID, string valueID)
    {
        GameObject row = Kit.Obj(name, parent, new Vector3(0, y, 0));
        row.layer = Kit.GuiLayer;
        // The label sits left of centre and the value right of centre; both are localisation IDs.
        Kit.Text("Label", row, new Vector3(-1.5f, 0, 0), labelID);
        Kit.Text("Value", row, new Vector3(2, 0, 0), valueID);
        return row;
    }

    private static GameObject Section(GameObject parent, string name)
    {
        // Each section lies at z=-0.5 inside the panel, a full unit in front of the background at
        // 0.5.
        GameObject go = Kit.Obj(name, parent, new Vector3(0, 0, -0.5f));
        go.layer = Kit.GuiLayer;
        return go;
    }

    // Every material the inspector would hold is a blank one.
    private static void BlankArt(Component component)
    {
        // GetFields() returns public fields only. Only fields typed exactly as Material are
        // filled, and any value already held is replaced.
        foreach (System.Reflection.FieldInfo field in component.GetType().GetFields())
            if (field.FieldType == typeof(Material))
                field.SetValue(component, new Material());
    }

    private static T Award<T>(GameObject parent, string name, float x, float y) where T : MonoBehaviour
    {
        // Each award is a 4 x 2 quad on the GUI layer with no collider; the component is added to
        // that quad.
        GameObject go = Kit.Quad(name, parent, new Vector3(x, y, 0), new Vector2(4, 2), Kit.GuiLayer, false);
        return go.AddComponent<T>();
    }

    // The scoresheet: the numbers, then (each after Continue) the completed objectives, the rewards, then back to the map.
    public static GameObject Scoresheet()
    {
        return Kit.Prefab("Prefabs/Level/Scoresheet", go =>
        {
            GameObject panel = Panel(go, new Vector2(10, 7), -3);
            // The three sections below share one place in the panel, and the sheet is given each
            // of them.
            Scoresheet sheet = go.AddComponent<Scoresheet>();

            GameObject numbers = Section(panel, "Numbers");
            Kit.Text("Title", numbers, new Vector3(0, 2.7f, 0), "levelcomplete");
            // The number rows are 0.7 apart, from y=1.7 down to -1.1.
            Row(numbers, "Score", 1.7f, "score", "scorenumber");
            Row(numbers, "TimeBonus", 1.0f, "timebonustext", "timebonus");
            Row(numbers, "PowerBonus", 0.3f, "powerwheelbonustext", "powerwheelbonus");
            Row(numbers, "Total", -0.4f, "totalscoretext", "totalscore");
            Row(numbers, "CoinBonus", -1.1f, "cointext", "coinbonusnumber");
            sheet.numbersObject = numbers;

            GameObject missions = Section(panel, "Missions");
            Kit.Text("Title", missions, new Vector3(0, 2.7f, 0), "tasks");
            ScoresheetMissions list = missions.AddComponent<ScoresheetMissions>();
            list.animationController = missions.AddComponent<MultiStateAnimation>();
            list.missions = new[] { Mission(missions, 0, 1.6f), Mission(missions, 1, 0.5f), Mission(missions, 2, -0.6f) };
            list.coinCounter = Kit.Text("Coins", missions, new Vector3(0, -1.6f, 0), "coins");
            // The flash is a nested prefab under its own path, so it is built at most once.
            list.flashPrefab = Kit.Prefab("Prefabs/Effects/Flash", flash =>
                Kit.Quad("Flash", flash, Vector3.zero, new Vector2(1.5f, 1.5f), Kit.GuiLayer, false));
            // The two flash points stand at x=-4 and x=4, level with the first objective row
            // (y=1.6).
            list.flashLocation1 = Kit.Obj("Flash1", missions, new Vector3(-4, 1.6f, -0.5f));
            list.flashLocation2 = Kit.Obj("Flash2", missions, new Vector3(4, 1.6f, -0.5f));
            sheet.missionObject = missions;

            GameObject rewards = Section(panel, "Rewards");
            AutoAlign align = rewards.AddComponent<AutoAlign>();
            sheet.achievementObject = rewards;
            sheet.align = align;

            ScoresheetUnlockJars jars = Award<ScoresheetUnlockJars>(rewards, "UnlockJar", 0, 0.5f);
            jars.jarList = new GameObject[10];
            for (int i = 0; i < 10; i++)
                jars.jarList[i] = Kit.Quad("Jar" + i, jars.gameObject, new Vector3(-0.35f, 0, -0.1f), new Vector2(0.2f, 0.6f), Kit.GuiLayer, false);
            Kit.Text("Title", jars.gameObject, new Vector3(0.1f, 0.3f, -0.1f), "unlockjar");
            Kit.Text("Text", jars.gameObject, new Vector3(0.1f, -0.2f, -0.1f), "unlockjartext");
            sheet.unlockJarObject = jars.gameObject;

            ScoresheetAchievements[] awards = new ScoresheetAchievements[4];
            for (int i = 0; i < 4; i++)
            {
                // Trace: i=0 gives AchievementLeft1 at (-2.3, 0.5), i=1 gives Right1 at (2.3,
                // 0.5), i=2 gives Left2 at (-2.3, -1.7), and i=3 gives Right2 at (2.3, -1.7).
                ScoresheetAchievements a = Award<ScoresheetAchievements>(rewards, "Achievement" + (i % 2 == 0 ? "Left" : "Right") + (i / 2 + 1), i % 2 == 0 ? -2.3f : 2.3f, i < 2 ? 0.5f : -1.7f);
                a.image = Kit.Quad("Image", a.gameObject, new Vector3(-0.35f, 0, -0.1f), new Vector2(0.2f, 0.4f), Kit.GuiLayer, false);
                a.title = Kit.Text("Title", a.gameObject, new Vector3(0.1f, 0.3f, -0.1f), "");
                a.text = Kit.Text("Text", a.gameObject, new Vector3(0.1f, -0.2f, -0.1f), "");
                // The art components are added first, then the Material fields are filled.
                BlankArt(a);
                awards[i] = a;
            }
            sheet.achievementsLeft1 = awards[0].gameObject;
            sheet.achievementsRight1 = awards[1].gameObject;
            sheet.achievementsLeft2 = awards[2].gameObject;
            sheet.achievementsRight2 = awards[3].gameObject;

            ScoresheetMarbles[] marbles = new ScoresheetMarbles[2];
            for (int i = 0; i < 2; i++)
            {
                // The marble awards take the same two places as the second achievement row, (±2.3,
                // -1.7).
                ScoresheetMarbles m = Award<ScoresheetMarbles>(rewards, "Marbles" + (i == 0 ? "Left" : "Right"), i == 0 ? -2.3f : 2.3f, -1.7f);
                m.image1 = Kit.Quad("Image1", m.gameObject, new Vector3(-0.3f, 0, -0.1f), new Vector2(0.15f, 0.3f), Kit.GuiLayer, false);
                m.image2 = Kit.Quad("Image2", m.gameObject, new Vector3(0, 0, -0.1f), new Vector2(0.15f, 0.3f), Kit.GuiLayer, false);
                m.image3 = Kit.Quad("Image3", m.gameObject, new Vector3(0.3f, 0, -0.1f), new Vector2(0.15f, 0.3f), Kit.GuiLayer, false);
                Kit.Text("Title", m.gameObject, new Vector3(0, 0.35f, -0.1f), "unlockmarble");
                BlankArt(m);
                marbles[i] = m;
            }
            sheet.unlockMarblesLeft = marbles[0].gameObject;
            sheet.unlockMarblesRight = marbles[1].gameObject;
            // AutoAlign receives the seven rewards in this order: the jar, the four achievements,
            // then the two marbles.
            align.gameObjects = new[] { jars.gameObject, awards[0].gameObject, awards[1].gameObject, awards[2].gameObject, awards[3].gameObject, marbles[0].gameObject, marbles[1].gameObject };

            // GameMenu asks for FinishPuzzle under the same path.
            sheet.finishPuzzlePrefab = FinishPuzzle();
            LabelledButton<ButtonContinue>("ContinueButton", panel, new Vector3(0, -2.9f, 0), 3, "continue").scoresheet = sheet;
            GuiScaled(go);
        });
    }

    // The coloured puzzle, built from the pieces the player has completed.
    public static GameObject FinishPuzzle()
    {
        return Kit.Prefab("Prefabs/Level/FinishPuzzle", go =>
        {
            DialogController dialog = go.AddComponent<DialogController>();
            dialog.localPos = true;
            dialog.landscapePos = new Vector3(0, 0, -4);
            // The distance is read from the component just added.
            dialog.start = new Vector3(0, dialog.distance, -4);
            GameObject panel = Panel(go, new Vector2(8, 8), -1);
            GameObject picture = Kit.Quad("Picture", panel, new Vector3(0, 0.5f, 0), new Vector2(6, 6), Kit.GuiLayer, false);
            PuzzlePieceTexture texture = picture.AddComponent<PuzzlePieceTexture>();
            // The textures are blank 16 x 16 images, one for each of the nine pieces, plus the
            // full picture and its frame.
            texture.imageTexture = new Texture2D(16, 16);
            texture.frameImage = new Texture2D(16, 16);
            texture.texturePieces = new Texture2D[9];
            for (int i = 0; i < 9; i++)
                texture.texturePieces[i] = new Texture2D(16, 16);
            LabelledButton<ButtonClosePuzzle>("ClosePuzzleButton", panel, new Vector3(0, -3.3f, 0), 2, "done");
            GuiScaled(go);
        });
    }

    // Time is up (or no marbles are left): restart, or the game menu.
    public static GameObject TimeUp()
    {
        return Kit.Prefab("Prefabs/Level/TimeUp", go =>
        {
            GameObject panel = Panel(go, new Vector2(8, 4), -2);
            Kit.Text("Title", panel, new Vector3(0, 1.2f, 0), "timesup");
            Kit.Text("Text", panel, new Vector3(0, 0.3f, 0), "youlost");
            // The two buttons sit symmetric about the centre, at x=±1.8.
            LabelledButton<RestartButton>("RestartButton", panel, new Vector3(-1.8f, -1.2f, 0), 3, "restart");
            // The menu button is handed the GameMenu prefab.
            LabelledButton<ButtonGameMenu>("GameMenuButton", panel, new Vector3(1.8f, -1.2f, 0), 3, "menu").Prefab = GameMenu();
            GuiScaled(go);
        });
    }

    // Asks before restarting a level the player has begun: its provisions are spent.
    public static GameObject ConfirmRestart()
    {
        return Kit.Prefab("Prefabs/Level/ConfirmRestart", go =>
        {
            go.layer = Kit.GuiLayer;
            DialogController dialog = go.AddComponent<DialogController>();
            dialog.localPos = true;
            dialog.landscapePos = new Vector3(0, 0, -5);
            dialog.start = new Vector3(0, dialog.distance, -5);
            // There is no Panel here: the background and buttons hang directly under the root, and
            // the root's DialogController sets its depth (z=-5).
            Kit.Quad("Background", go, new Vector3(0, 0, 0.5f), new Vector2(8, 4), Kit.GuiLayer, false);
            ConfirmExit confirm = go.AddComponent<ConfirmExit>();
            confirm.message = Kit.Text("Text", go, new Vector3(0, 0.8f, 0), "confirmrestart");
            confirm.restartButton = LabelledButton<RestartButton>("ConfirmRestartButton", go, new Vector3(-1.8f, -1, 0), 3, "yes").gameObject;
            // Cancel closes the dialog through its DialogController rather than restarting.
            LabelledButton<ButtonCloseDialog>("CancelButton", go, new Vector3(1.8f, -1, 0), 3, "no").controller = dialog;
            GuiScaled(go);
        });
    }

    // The in-game menu: pauses the game while open; resume, restart, or look at the puzzle.
    public static GameObject GameMenu()
    {
        return Kit.Prefab("Prefabs/Level/GameMenu", go =>
        {
            go.layer = Kit.GuiLayer;
            DialogController dialog = go.AddComponent<DialogController>();
            dialog.localPos = true;
            // The menu sits at z=-4, behind the confirmation at z=-5, which opens from it.
            dialog.landscapePos = new Vector3(0, 0, -4);
            dialog.start = new Vector3(0, dialog.distance, -4);
            go.AddComponent<PauseGame>();
            Kit.Quad("Background", go, new Vector3(0, 0, 0.5f), new Vector2(7, 6), Kit.GuiLayer, false);
            Kit.Text("Title", go, new Vector3(0, 2.3f, 0), "gamepause");
            LabelledButton<ButtonCloseDialog>("ResumeButton", go, new Vector3(0, 1, 0), 4, "resume").controller = dialog;
            // Restarting from the menu first shows the ConfirmRestart prefab.
            LabelledButton<RestartButton>("RestartButton", go, new Vector3(0, -0.2f, 0), 4, "restartgame").confirmExitPrefab = ConfirmRestart();
            ButtonFinishPuzzle puzzle = LabelledButton<ButtonFinishPuzzle>("PuzzleButton", go, new Vector3(0, -1.4f, 0), 4, "competedpuzzles");
            // The menu root is given to the puzzle button as the dialog to destroy.
            puzzle.destroyDialog = go;
            puzzle.finishPuzzlePrefab = FinishPuzzle();
            GuiScaled(go);
        });
    }
}

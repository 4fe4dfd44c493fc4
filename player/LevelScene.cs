using UnityEngine;

// The level (simplebowl). The main camera looks at the jar; the GUI camera has the same view, so the HUD slots, the
// pulses from marbles to them and the tutorial arrows meet. The GUI root is scaled to lay the GUI out as on a camera of
// size 5. Marbles, jar and floor lie in the z=0 plane; the GUI lies at z=-5 and nearer, the play field behind at z=5.
public static class LevelScene
{
    public const float View = 20;                  // half the height of the view, in world units
    public const float GuiScale = View / 5;
    public static readonly Vector3 ViewCenter = new Vector3(0, -1, 0);
    public const float JarHalfWidth = 14.2f;       // inside of the walls
    public const float JarFloor = -18, JarTop = 17;   // the rim stands above the line the jar is topped up to (y=2)

    public static void Build()
    {
        Camera main = Kit.Camera("Main Camera", null, ViewCenter + new Vector3(0, 0, -300), true, View, ~(1 << Kit.GuiLayer), 0);
        main.gameObject.tag = "MainCamera";

        GameObject gui = Kit.Obj("GameCenter", null, ViewCenter + new Vector3(0, 0, -5));
        gui.transform.localScale = Vector3.one * GuiScale;
        gui.layer = Kit.GuiLayer;
        Camera guiCamera = Kit.Camera("GuiCamera", gui, new Vector3(0, 0, -100), true, View, (1 << Kit.GuiLayer) | (1 << 31), 1);
        guiCamera.gameObject.AddComponent<GuiManager>();

        GameObject game = Kit.Obj("Game");

        // The drop: the play field across the jar (a MeshCollider, its texture coordinate gives the aim), the chute high in the jar.
        GameObject playField = Kit.Quad("PlayField", game, new Vector3(0, 0, 5), new Vector2(26, 36), 0, false);
        playField.AddComponent<MeshCollider>();
        GameObject nextDropPos = Kit.Obj("NextDropPos", game, new Vector3(11, 18.3f, 0));
        Kit.Quad("Chute", game, new Vector3(10, 18.3f, 2), new Vector2(5, 3), 0, false);

        DropController drop = Kit.Obj("DropController", game).AddComponent<DropController>();
        drop.playAreaWidth = 13;
        drop.y = 6;
        drop.animateOverJarSpeed = 10;
        drop.animateInBallChute = 10;
        drop.playField = playField;
        drop.nextDropPos = nextDropPos;
        drop.gameCenterObject = gui;
        drop.gameStartIconPrefab = LevelPrefabs.GameStart();
        drop.tutorialPrefab = LevelPrefabs.Tutorial();
        drop.scoresheetPrefab = LevelPrefabs.Scoresheet();
        drop.timeUpLosePrefab = LevelPrefabs.TimeUp();
        drop.InGameMenu = LevelPrefabs.GameMenu();
        drop.levelCompletedText = Kit.Text("LevelCompleted", gui, new Vector3(0, 1.8f, -1), "levelcomplete").gameObject;

        LevelState level = Kit.Obj("LevelState", game).AddComponent<LevelState>();
        level.JarPrefabs = new GameObject[10];
        level.JarColliderPrefabs = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            level.JarPrefabs[i] = LevelPrefabs.Jar(i);
            level.JarColliderPrefabs[i] = LevelPrefabs.JarCollider(i);
        }
        level.PuzzlePrefabs = new GameObject[12];
        for (int i = 0; i < 12; i++)
            level.PuzzlePrefabs[i] = LevelPrefabs.Puzzle(i);
        level.puzzleCenter = Kit.Obj("PuzzleCenter", game, new Vector3(20.5f, 10, -5));

        GameObject renderer = Kit.Obj("BallRenderer", game);
        BallRenderer balls = renderer.AddComponent<BallRenderer>();
        balls.ballObject = LevelPrefabs.Marble();
        balls.forwardMarbleLayerRenderer = Kit.Obj("ForwardMarbles", renderer, new Vector3(0, 0, -1)).AddComponent<BallRendererAssistant>();

        GameObject effects = Kit.Obj("EffectRenderer", game);
        effects.AddComponent<MeshFilter>();
        effects.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        EffectRenderer effect = effects.AddComponent<EffectRenderer>();
        effect.scoreChing = LevelPrefabs.Ching("ScoreChing");
        effect.scoreChingGold = LevelPrefabs.Ching("ScoreChingGold");
        effect.scoreChingUnfreeze = LevelPrefabs.Ching("ScoreChingUnfreeze");
        effect.effectOwner = effects;
        effect.effectBuilderObject = Kit.Obj("EffectBuilder", game, new Vector3(20.5f, 10, -5));
        effect.PuzzlePulsePrefab = LevelPrefabs.Tracer("PuzzlePulse");
        effect.PowerupPulsePrefab = LevelPrefabs.Tracer("PowerupPulse");
        effect.PowerWheelPulzePrefab = LevelPrefabs.Tracer("PowerWheelPulse");
        effect.PowerWheelZapPrefab = LevelPrefabs.Tracer("PowerWheelZap");
        effect.PowerWheelGrabPrefab = LevelPrefabs.Tracer("PowerWheelGrab");
        effect.lightningMarbleObject = new SpecialMarbleTracker[0];
        effect.fireMarbleObject = new SpecialMarbleTracker[0];
        effect.bombMarbleObject = new SpecialMarbleTracker[0];
        effect.coinMarbleObject = new SpecialMarbleTracker[0];
        effect.hourglassMarbleObject = new SpecialMarbleTracker[0];
        effect.dumpMarbleObject = new SpecialMarbleTracker[0];
        effect.puzzleMarbleObject = new SpecialMarbleTracker[0];

        // The dragons: each slides down over its side of the jar; marbles falling into its trigger leave from its mouth.
        Emitter(game, true);
        Emitter(game, false);
        Kit.Obj("JarRestore", game).AddComponent<JarRestore>();

        GameObject destroyer = Kit.Obj("BallDestroyer", game, new Vector3(0, -28, 0));
        destroyer.AddComponent<BoxCollider>().size = new Vector3(120, 2, 10);
        destroyer.AddComponent<BallDestroyer>().scoreDropText = LevelPrefabs.Ching("ScoreDrop");

        MultiTouchEffect touch = Kit.Obj("MultiTouchEffect", game).AddComponent<MultiTouchEffect>();
        touch.playField = playField;
        touch.bombNotifyPrefab = LevelPrefabs.Notify("BombNotify", "tapbomb");
        touch.fireNotifyPrefab = LevelPrefabs.Notify("FireNotify", "tapfire");
        touch.lightningNotifyPrefab = LevelPrefabs.Notify("LightningNotify", "taplightning");

        Hud(gui);
    }

    // An empty object laid out in its parent's units (Kit.Obj keeps the world scale, as Unity's parent setter does).
    private static GameObject Node(string name, GameObject parent, Vector3 localPos)
    {
        GameObject go = Kit.Obj(name, parent, localPos);
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    private static void Emitter(GameObject game, bool left)
    {
        float side = left ? -1 : 1;
        string name = left ? "Left" : "Right";
        GameObject go = Kit.Obj("Emitter" + name, game, new Vector3(9 * side, 22, 0));
        BoxCollider trigger = go.AddComponent<BoxCollider>();
        trigger.size = new Vector3(3, 3, 3);
        trigger.isTrigger = true;
        BallEmitter emitter = go.AddComponent<BallEmitter>();
        emitter.leftSide = left;
        emitter.emitObject = Kit.Obj("Mouth" + name, game, new Vector3(9 * side, 11, 0));
        emitter.dragonSlider = Kit.Quad("Dragon" + name, game, new Vector3(12 * side, 24, 1), new Vector2(6, 4), 0, false);
        emitter.dragonStartY = 24;
        emitter.dragonStopY = 13;
        emitter.maxVelocity = 18;
        emitter.minPoint = new Vector3(4 * side, 6, 0);
        emitter.maxPoint = new Vector3(-2 * side, 8, 0);
        emitter.landscape169X = emitter.landscape1610X = emitter.landscape43X = emitter.landscape32X = 9 * side;
        emitter.portrait169X = emitter.portrait1610X = emitter.portrait43X = emitter.portrait32X = 9 * side;
        emitter.dropOffset = emitter.dropOffsetLandscape = 0;
    }

    // The HUD, laid out on the GUI root: score and coins at the top, the power wheel and the power-up buttons on the left,
    // the chute's swap button and the menu buttons on the right, beside the jar.
    private static void Hud(GameObject gui)
    {
        ScoreBar bar = Node("ScoreBar", gui, new Vector3(0, 4.6f, 0)).AddComponent<ScoreBar>();
        bar.scoreValue = Kit.Text("ScoreText", bar.gameObject, new Vector3(-1.5f, 0, 0), "totalscore");
        bar.coinValue = Kit.Text("CoinText", bar.gameObject, new Vector3(1.5f, 0, 0), "coins");

        ButtonPowerWheel wheel = Kit.Button<ButtonPowerWheel>("PowerWheelButton", gui, new Vector3(-5.5f, 3.2f, 0), new Vector2(1.6f, 1.6f));
        GameObject charge = Node("Charge", wheel.gameObject, new Vector3(0, 0, -0.1f));
        charge.AddComponent<MeshFilter>();
        charge.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        PowerWheelTextureCharge texture = charge.AddComponent<PowerWheelTextureCharge>();
        GameObject percent = Node("Percent", wheel.gameObject, new Vector3(0, 0, -0.3f));
        texture.percentText = percent.AddComponent<CCText>();
        texture.percentObject = percent;
        Kit.Quad("Glow", wheel.gameObject, new Vector3(0, 0, -0.05f), new Vector2(1, 1), Kit.GuiLayer, false).AddComponent<PowerWheelGlow>();
        Node("Ring", wheel.gameObject, new Vector3(0, 0, -0.2f)).AddComponent<PowerWheelActivate>().outerRing = true;
        Node("Core", wheel.gameObject, new Vector3(0, 0, -0.2f)).AddComponent<PowerWheelActivate>();
        foreach (Renderer r in wheel.GetComponentsInChildren<Renderer>())
        {
            r.gameObject.layer = Kit.GuiLayer;
            if (r.sharedMaterial == null)
                r.sharedMaterial = new Material();
        }

        ButtonBomb bomb = Kit.Button<ButtonBomb>("BombButton", gui, new Vector3(-5.5f, 1.4f, 0), new Vector2(1.2f, 1.2f));
        bomb.counterObj = Kit.Text("Count", bomb.gameObject, new Vector3(0, -0.6f, -0.1f), "bombcount").gameObject;
        ButtonFire fire = Kit.Button<ButtonFire>("FireButton", gui, new Vector3(-5.5f, 0, 0), new Vector2(1.2f, 1.2f));
        fire.counterObj = Kit.Text("Count", fire.gameObject, new Vector3(0, -0.6f, -0.1f), "firecount").gameObject;
        // The multi-coloured marble sits in the hourglass slot: the wildcard tutorial points there.
        ButtonWildcard wild = Kit.Button<ButtonWildcard>("WildcardButton", gui, new Vector3(-5.5f, -1.4f, 0), new Vector2(1.2f, 1.2f));
        Kit.Text("Count", wild.gameObject, new Vector3(0, -0.6f, -0.1f), "wildcount");
        ButtonHourglass hourglass = Kit.Button<ButtonHourglass>("HourglassButton", gui, new Vector3(-5.5f, -2.8f, 0), new Vector2(1.2f, 1.2f));
        hourglass.counterObj = Kit.Text("Count", hourglass.gameObject, new Vector3(0, -0.6f, -0.1f), "hourglasscount").gameObject;
        hourglass.hourglassDisable = new Material();

        PowerArea area = gui.AddComponent<PowerArea>();
        area.powerAreaObject = wheel.gameObject;
        area.bombObject = bomb.gameObject;
        area.fireObject = fire.gameObject;
        area.hourglassObject = wild.gameObject;
        area.lightningObject = Node("LightningSlot", gui, new Vector3(-5.5f, -4.2f, 0));
        area.coinText = bar.coinValue.gameObject;
        area.scoreText = bar.scoreValue.gameObject;

        Kit.Button<ButtonSwapMarbles>("SwapButton", gui, new Vector3(3.4f, 4.2f, 0), new Vector2(1f, 0.5f));
        ButtonGameMenu menu = Kit.Button<ButtonGameMenu>("GameMenuButton", gui, new Vector3(5.8f, -3.2f, 0), new Vector2(1.4f, 0.6f));
        menu.Prefab = LevelPrefabs.GameMenu();
        Kit.Text("Label", menu.gameObject, new Vector3(0, 0, -0.1f), "menu");
        RestartButton restart = Kit.Button<RestartButton>("RestartButton", gui, new Vector3(5.8f, -4.2f, 0), new Vector2(1.4f, 0.6f));
        restart.confirmExitPrefab = LevelPrefabs.ConfirmRestart();
        Kit.Text("Label", restart.gameObject, new Vector3(0, 0, -0.1f), "restart");
    }
}

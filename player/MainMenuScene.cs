/*
 * Builds the main menu scene in code: a main camera with the lightning sky, a GUI camera carrying
 * GuiManager, looping intro music, a left column of menu buttons, the Quick Play choices, a
 * scrolling statistics page and the version text. Build is the only public entry. Button and
 * Choice give each button a localized label child, and Options and Redeem return dialog prefabs
 * that the options and redeem buttons keep. The cameras split the layers: the main camera skips
 * the GUI layer, StatsLayer and layer 31, which the GUI camera and the scroll area's camera draw
 * instead.
 */
using UnityEngine;

// The main menu: title over a lightning sky, the Journey, options, redeem and exit buttons, the Quick Play choices,
// the statistics page and the version.
public static class MainMenuScene
{
    public static void Build()
    {
        // The culling mask clears the GUI layer, StatsLayer and layer 31, so GUI widgets and
        // statistics rows are not drawn a second time by the world camera.
        Camera main = Kit.Camera("Main Camera", null, new Vector3(0, 0, -10), true, 5, ~((1 << Kit.GuiLayer) | (1 << StatsLayer) | (1 << 31)), 0);
        main.gameObject.tag = "MainCamera";
        GameObject sky = Kit.Quad("Sky", null, new Vector3(0, 0, 10), new Vector2(14, 10), 0, false);
        sky.AddComponent<MultiStateAnimation>();
        sky.AddComponent<MainMenuLightning>();

        GameObject gui = Kit.Obj("GUI");
        // This camera's mask is the GUI layer plus layer 31, which are exactly two of the three
        // layers the main camera drops. GuiManager sits on this camera.
        Kit.Camera("GUI Camera", gui, new Vector3(0, 0, -10), true, 5, (1 << Kit.GuiLayer) | (1 << 31), 1).gameObject.AddComponent<GuiManager>();
        Kit.Obj("MainMenu").AddComponent<MainMenu>();

        GameObject intro = Kit.Obj("IntroSound");
        AudioSource music = intro.AddComponent<AudioSource>();
        music.clip = new AudioClip();
        music.loop = true;
        // The source is built here, so it is started by hand, as a scene source set to play on
        // awake would be. IntroSound receives this same, already playing source.
        music.Play(); // Play On Awake
        intro.AddComponent<IntroSound>().source = music;

        Kit.Quad("Title", gui, new Vector3(0, 3.8f, 0), new Vector2(8, 1.6f), Kit.GuiLayer, false).AddComponent<LocalizeTitle>();

        // The four buttons stand at x = -4 and step down one unit each, from y 2 to y -1. Each is
        // 0.8 tall, which leaves a 0.2 gap between them.
        Button<PlayButton>("PlayButton", gui, new Vector3(-4, 2, 0), "journeystate");
        PlayOptions options = Button<PlayOptions>("PlayOptions", gui, new Vector3(-4, 1, 0), "options");
        // The options dialog prefab is built now, and the button gets the GUI root as the parent
        // to show it under.
        options.optionsPrefab = Options();
        options.optionsParent = gui;
        Button<RedeemButton>("RedeemButton", gui, new Vector3(-4, 0, 0), "redeem").redeemPrefab = Redeem();
        Button<ExitButton>("ExitButton", gui, new Vector3(-4, -1, 0), "exit");

        // Quick Play: the play style and the difficulty, then play
        Kit.Text("QuickPlayTitle", gui, new Vector3(0, 2.2f, 0), "quickplay");
        Kit.Text("PlayStyleTitle", gui, new Vector3(0, 1.6f, 0), "playstyle");
        // The play-style choices pass PlayDifficulty.None, while the difficulty choices below pass
        // GamePlayMode.Journey, next to the value each row is about.
        Choice("EliminationButton", gui, new Vector3(-0.8f, 1, 0), "Elimination", GameState.PlayDifficulty.None, GameState.GamePlayMode.Elimination);
        Choice("RaceButton", gui, new Vector3(0.8f, 1, 0), "raceclock", GameState.PlayDifficulty.None, GameState.GamePlayMode.Race);
        Kit.Text("DifficultyTitle", gui, new Vector3(0, 0.3f, 0), "difficulty");
        Choice("EasyButton", gui, new Vector3(-1.1f, -0.3f, 0), "easy", GameState.PlayDifficulty.Easy, GameState.GamePlayMode.Journey);
        Choice("MediumButton", gui, new Vector3(0, -0.3f, 0), "medium", GameState.PlayDifficulty.Medium, GameState.GamePlayMode.Journey);
        Choice("HardButton", gui, new Vector3(1.1f, -0.3f, 0), "hard", GameState.PlayDifficulty.Hard, GameState.GamePlayMode.Journey);
        // The provisions prompt for Quick Play comes from SplashScene, not from this scene's own
        // dialogs.
        Button<PlayQuickButton>("PlayQuickButton", gui, new Vector3(0, -1.2f, 0), "play").buyProvisionsPrefab = SplashScene.BuyProvisions();

        StatsPage(gui);

        Kit.Text("VersionText", gui, new Vector3(4.5f, -4.5f, 0), "versionnumber");
    }

    // The layer the statistics list is drawn on by the scroll area's own camera (ScrollArea's default camera).
    private const int StatsLayer = 10;

    /// <summary>
    /// Makes a 3 x 0.8 button and puts its localized label at z -0.1, slightly nearer the cameras,
    /// which look down +z from z -10, so the text sits in front of the button face.
    /// </summary>
    private static T Button<T>(string name, GameObject parent, Vector3 pos, string labelID) where T : PushButton
    {
        T button = Kit.Button<T>(name, parent, pos, new Vector2(3, 0.8f));
        Kit.Text("Label", button.gameObject, new Vector3(0, 0, -0.1f), labelID);
        return button;
    }

    /// <summary>
    /// Makes a 1 x 0.6 Quick Play choice. It stores the difficulty and play mode it stands for,
    /// gets a fresh press material, and gets a label in front of it.
    /// </summary>
    private static void Choice(string name, GameObject parent, Vector3 pos, string labelID, GameState.PlayDifficulty difficulty, GameState.GamePlayMode mode)
    {
        ButtonFreestyleSelect choice = Kit.Button<ButtonFreestyleSelect>(name, parent, pos, new Vector2(1, 0.6f));
        choice.difficulty = difficulty;
        choice.playMode = mode;
        choice.PressMaterial = new Material();
        Kit.Text("Label", choice.gameObject, new Vector3(0, 0, -0.1f), labelID);
    }

    // The statistics: a scroll area whose camera renders the list that StatsViewer puts into it.
    private static void StatsPage(GameObject gui)
    {
        // The render target manager is created before the page and scroll area that follow.
        Kit.Obj("RenderTargetManager").AddComponent<BRAVONORRenderTargetManager>();

        GameObject page = Kit.Obj("StatsPage", gui, new Vector3(4.5f, 0.5f, 0));
        // The page stays inactive while its components are added. In Unity, components on an
        // inactive object get no Awake or OnEnable calls until it is activated, so ScrollArea's
        // virtualWindow is already set when ScrollArea first runs.
        page.SetActive(false);
        page.layer = Kit.GuiLayer;
        page.transform.localScale = new Vector3(4, 6, 1);
        Mesh mesh = Kit.QuadMesh();
        // One quad mesh serves both the filter and the collider, so the clickable area matches the
        // drawn 4 x 6 page.
        page.AddComponent<MeshFilter>().sharedMesh = mesh;
        page.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        page.AddComponent<MeshCollider>().sharedMesh = mesh;
        ScrollArea area = page.AddComponent<ScrollArea>();
        area.virtualWindow = true;
        page.SetActive(true);

        StatsViewer viewer = Kit.Obj("StatsViewer", gui).AddComponent<StatsViewer>();
        viewer.scrollArea = area;
        // The row prefab goes on StatsLayer, which the main camera excludes, so only the scroll
        // area's camera shows the list. AutoAlign stacks items downwards, two per row, 6 apart
        // across and 0.8 apart down.
        viewer.statsListPrefab = Kit.Prefab("Prefabs/StatsList", go =>
        {
            go.layer = StatsLayer;
            AutoAlign align = go.AddComponent<AutoAlign>();
            align.align = AutoAlign.Alignment.BoxDown;
            align.numItemsWide = 2;
            align.spaceX = 6;
            align.spaceY = 0.8f;
            StatsList list = go.AddComponent<StatsList>();
            list.alignment = align;
            // The three text objects have empty text IDs and serve as StatsList's templates for
            // header, label and value text.
            list.headerTextObject = Kit.Text("HeaderText", go, Vector3.zero, "", StatsLayer).gameObject;
            list.normalTextObject = Kit.Text("NormalText", go, Vector3.zero, "", StatsLayer).gameObject;
            list.valueTextObject = Kit.Text("ValueText", go, Vector3.zero, "", StatsLayer).gameObject;
        });
    }

    // The options menu: its widgets are not part of the game's scripts, only the dialog that holds them.
    private static GameObject Options()
    {
        return SplashScene.Dialog<DialogController>("Prefabs/Options", "options", "");
    }

    // The promotional code entry.
    private static GameObject Redeem()
    {
        return SplashScene.Dialog<DialogController>("Prefabs/Redeem", "redeem", "promocodetext", (go, dialog, title, text) =>
        {
            // The backdrop is 5 x 0.8 at z 0.1, just behind the entry at z 0. The entry's 5 x 0.8
            // box collider covers the same area. The backdrop is given the entry through
            // background.text.
            GameObject field = Kit.Quad("CodeBackground", go, new Vector3(0, -0.5f, 0.1f), new Vector2(5, 0.8f), Kit.GuiLayer, true);
            GuiTextBackgroundObject background = field.AddComponent<GuiTextBackgroundObject>();
            GameObject code = Kit.Obj("CodeEntry", go, new Vector3(0, -0.5f, 0));
            code.layer = Kit.GuiLayer;
            code.AddComponent<MeshFilter>();
            code.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            code.AddComponent<BoxCollider>().size = new Vector3(5, 0.8f, 0.1f);
            GuiTextEntry entry = code.AddComponent<GuiTextEntry>();
            entry.promoCode = true;
            entry.forceUpper = true;
            // Entries are forced to upper case and capped at 12 characters.
            entry.maxStringLength = 12;
            entry.text = code.AddComponent<CCText>();
            background.text = entry;
        });
    }
}

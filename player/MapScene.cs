/*
 * Builds the journey map scene in code and wires the parts into one MapSelector: the GUI and map
 * cameras, the top bar with coins and provisions, the page and play buttons, the selected puzzle's
 * name, picture and stars, the upsell and demo overlays, the stepping stones on their pages, the
 * monk, the storyline, the drag surface and the score board. Objects that MapSelector refers to
 * (banner, centre, page buttons, overlays) are made before its fields are set. Dialog is the
 * shared builder for every pop-up: it lays out backdrop, title and text, then calls a fill
 * callback. Some buttons nest further dialogs, such as the insufficient-funds and contact-store
 * notices.
 */
using UnityEngine;

// The journey map ("map 1"): three map pages holding the 72 stepping stones (12 puzzles x 6 levels, in the order of the
// level database), the monk, the puzzle preview and score board of the selected puzzle, Old Man Irving's provisions, the
// coins, and the buttons that page the map, open the menu and play. Map and GUI share one frame: both cameras look down
// +z from the same spot with the same size, so the map stones (layer 31) are hit where the map camera shows them.
public static class MapScene
{
    /// <summary>
    /// Layer 31 is in both cameras' masks: the GUI camera lists it, and the map camera's mask only
    /// drops the GUI layer. Stones and the drag surface live on it.
    /// </summary>
    private const int MapLayer = 31;
    /// <summary>
    /// Four puzzles of six levels each. With 12 puzzles that makes 72 stones over 72 / 24 = 3
    /// pages.
    /// </summary>
    private const int StonesPerPage = 24;
    /// <summary>
    /// A stone's puzzle is Puzzles[index / 6]. The lower-cased name becomes the stone's puzzleName,
    /// and the name as written goes into the stone object's name.
    /// </summary>
    private static readonly string[] Puzzles = { "Koi", "Lamp", "Peachtree", "Bridge", "Pagoda", "Peak", "Monestary", "Village", "Castle", "Bridge2", "Fishing", "Temple" };

    public static void Build()
    {
        GameObject gui = Kit.Obj("GUI");
        Kit.Camera("GuiCamera", gui, new Vector3(0, 0, -10), true, 5, (1 << Kit.GuiLayer) | (1 << MapLayer), 1).gameObject.AddComponent<GuiManager>();
        // The map camera draws every layer except the GUI layer. That includes layer 31 and the
        // layer-0 monk and hint art, which the GUI camera does not draw.
        Camera mapCamera = Kit.Camera("MainCamera", null, new Vector3(0, 0, -10), true, 5, ~(1 << Kit.GuiLayer), 0);
        mapCamera.gameObject.tag = "MainCamera";
        // MapCenter sits at the GUI origin and becomes MapSelector's mapCenterObject, the parent
        // that the map dialogs slide into.
        GameObject center = Kit.Obj("MapCenter", gui);

        // Top: menu, the time of the story, coins and provisions
        ButtonGameMenu menu = Kit.Button<ButtonGameMenu>("MenuButton", gui, new Vector3(-6, 4.5f, 0), new Vector2(1.1f, 0.6f));
        Label(menu, "menu");
        menu.Prefab = MapMenu();
        LocalizeText banner = Kit.Text("Banner", gui, new Vector3(-3.5f, 4.5f, 0), "Map1Time");
        Kit.Text("Coins", gui, new Vector3(-0.5f, 4.5f, 0), "coins");
        GameObject provisions = Kit.Obj("Provisions", gui, new Vector3(2.5f, 4.5f, 0));
        provisions.AddComponent<ProvisionUIItem>();
        Kit.Text("ProvisionsLabel", provisions, new Vector3(0, 0.2f, 0), "provisions");
        // The two bars sit under the provisions label at y -0.2 and -0.4. Each has its own colour
        // for a positive amount and red for a negative one.
        ProvisionProgressTotal total = Bar<ProvisionProgressTotal>("ProvisionTotal", provisions, -0.2f);
        total.positive = Color.green;
        total.negative = Color.red;
        ProvisionProgressNeed need = Bar<ProvisionProgressNeed>("ProvisionNeed", provisions, -0.4f);
        need.positive = Color.yellow;
        need.negative = Color.red;
        ButtonBuyCoffee coffee = Kit.Button<ButtonBuyCoffee>("CoffeeButton", provisions, new Vector3(2.7f, 0, 0), new Vector2(1.1f, 0.6f));
        Label(coffee, "buycoffeetip");
        // With coffee on sale, the dialog stacks full provisions at y -0.3, unlimited coffee at
        // -1.2 and cancel at the bottom. The no-coffee variant below offers only unlimited coffee
        // and an OK.
        coffee.buyPrefab = Dialog("Prefabs/Map/BuyCoffee", "buycoffeetitle", "buycoffee", (go, dialog) =>
        {
            BuyFull(go, dialog, -0.3f);
            BuyUnlimited(go, -1.2f);
            Close(go, dialog, "cancel");
        });
        coffee.buyNoPrefab = Dialog("Prefabs/Map/BuyNoCoffee", "buycoffeetitle", "buynocoffee", (go, dialog) =>
        {
            BuyUnlimited(go, -0.8f);
            Close(go, dialog, "ok");
        });

        // Bottom: page buttons and play
        ButtonMapPage previous = Kit.Button<ButtonMapPage>("PreviousPage", gui, new Vector3(-6, -4.5f, 0), new Vector2(1.1f, 0.6f));
        Label(previous, "previous");
        ButtonMapPage next = Kit.Button<ButtonMapPage>("NextPage", gui, new Vector3(6, -4.5f, 0), new Vector2(1.1f, 0.6f));
        Label(next, "next");
        PlayButtonMap play = Kit.Button<PlayButtonMap>("PlayButtonMap", gui, new Vector3(0, -4.5f, 0), new Vector2(2, 0.7f));
        Label(play, "play");
        play.buyProvisionsPrefab = ProvisionsDialog();

        // Left: the selected puzzle, its picture so far and its stars
        GameObject puzzleName = Kit.Obj("PuzzleName", gui, new Vector3(-5.6f, 3.6f, 0));
        ShowPuzzleName showName = puzzleName.AddComponent<ShowPuzzleName>();
        // The name text and its nine-grid border (at z 0.1, just behind) are put on the GUI layer
        // so that the GUI camera draws them.
        showName.text = Kit.Obj("PuzzleNameText", puzzleName).AddComponent<CCText>();
        showName.text.gameObject.layer = Kit.GuiLayer;
        showName.border = Kit.Quad("PuzzleNameBorder", puzzleName, new Vector3(0, 0, 0.1f), new Vector2(1, 1), Kit.GuiLayer, false).AddComponent<NineGridBox>();
        GameObject puzzleCenter = Kit.Obj("PuzzleCenter", gui, new Vector3(-5.6f, 2.2f, 0));
        PuzzleStarCounter stars = Kit.Obj("PuzzleStars", gui, new Vector3(-5.6f, 1.2f, 0)).AddComponent<PuzzleStarCounter>();
        // The three stars are 0.45 apart, centred on the counter, over a 1.4 x 0.5 outline set
        // slightly behind them.
        stars.outlineObject = Kit.Quad("StarOutline", stars.gameObject, new Vector3(0, 0, 0.1f), new Vector2(1.4f, 0.5f), Kit.GuiLayer, false);
        stars.star1 = Kit.Quad("Star1", stars.gameObject, new Vector3(-0.45f, 0, 0), new Vector2(0.4f, 0.4f), Kit.GuiLayer, false);
        stars.star2 = Kit.Quad("Star2", stars.gameObject, new Vector3(0, 0, 0), new Vector2(0.4f, 0.4f), Kit.GuiLayer, false);
        stars.star3 = Kit.Quad("Star3", stars.gameObject, new Vector3(0.45f, 0, 0), new Vector2(0.4f, 0.4f), Kit.GuiLayer, false);

        // The store's upsell and the demo's end, shown by MapSelector in freemium and demo builds
        GameObject upsell = Kit.Obj("Upsell", gui, new Vector3(0, 0, -3));
        // Each overlay is placed at z -3, nearer the camera than the rest of the GUI. Its 9 x 6
        // backdrop has a collider, so it catches clicks over the whole panel. Both overlays start
        // inactive.
        Kit.Quad("Background", upsell, new Vector3(0, 0, 0.5f), new Vector2(9, 6), Kit.GuiLayer, true);
        Kit.Text("Text", upsell, new Vector3(0, 1.5f, 0), "unlocktocontinue");
        Purchase(upsell, "BuyButton", ButtonMapPurchase.State.Buy, "buyunlockgame", -0.3f);
        Purchase(upsell, "RestoreButton", ButtonMapPurchase.State.Restore, "restorepurchase", -1.2f);
        Purchase(upsell, "MainMenuButton", ButtonMapPurchase.State.MainMenu, "mainmenu", -2.1f);
        upsell.SetActive(false);
        GameObject demo = Kit.Obj("Demo", gui, new Vector3(0, 0, -3));
        Kit.Quad("Background", demo, new Vector3(0, 0, 0.5f), new Vector2(9, 6), Kit.GuiLayer, true);
        Kit.Text("Text", demo, new Vector3(0, 1.5f, 0), "demoversion");
        Kit.Text("Text2", demo, new Vector3(0, 0.5f, 0), "demoversion2");
        Purchase(demo, "MainMenuButton", ButtonMapPurchase.State.MainMenu, "mainmenu", -2.1f);
        demo.SetActive(false);

        // The map: pages side by side, each holding the stones of four puzzles along a winding path
        GameObject mapObject = Kit.Obj("Map", null, new Vector3(0, 0, 40));
        MapSelector map = mapObject.AddComponent<MapSelector>();
        map.zoom = 0.8f;
        map.bannerText = banner;
        map.mapCenterObject = center;
        map.puzzleCenter = puzzleCenter;
        map.nextMap = next.gameObject;
        map.previousMap = previous.gameObject;
        map.upsellImage = upsell;
        map.demoImage = demo;
        // 12 * 6 / 24 = 3 pages. If the puzzle count times six were not a multiple of 24, the
        // division would drop the leftover stones' page, and index / StonesPerPage below would
        // then run past the array.
        map.maps = new GameObject[Puzzles.Length * 6 / StonesPerPage];
        map.mapStartViewIndex = new int[map.maps.Length];
        map.stones = new SteppingStone[Puzzles.Length * 6];
        // The quad's corners are shrunk by 0.8/70 and 0.5/40 so that the stone object's 70 x 40
        // scale brings each stone back to 0.8 x 0.5. The box collider uses the same factors.
        Mesh stoneMesh = Kit.QuadMesh();
        Vector3[] corners = stoneMesh.vertices;
        for (int i = 0; i < corners.Length; i++)
            corners[i] = Vector3.Scale(corners[i], new Vector3(0.8f / 70, 0.5f / 40, 1));
        stoneMesh.vertices = corners;
        // The five stone materials are created once and shared by every stone.
        Material normal = new Material(), visited = new Material(), missing = new Material(), milestone = new Material(), nextStone = new Material();
        for (int page = 0; page < map.maps.Length; page++)
        {
            // Pages are spaced MapSelector.mapSpacing apart along x. Each page's start view index
            // is its first stone: 0, 24 and 48.
            map.maps[page] = Kit.Obj("MapPage" + (page + 1), mapObject, new Vector3(page * map.mapSpacing, 0, 0));
            map.mapStartViewIndex[page] = page * StonesPerPage;
        }
        for (int index = 0; index < map.stones.Length; index++)
        {
            // Row is 0-3 within the page and step is the level 0-5. Even rows run left to right at
            // x = step - 2.5, odd rows run back, and rows drop from y 1.5 to -1.5. Example: index
            // 31 is on page 1, row 1, step 1, so x = 1.5 and y = 0.5, named Stone_Peak_2.
            int row = (index % StonesPerPage) / 6, step = index % 6;
            float x = row % 2 == 0 ? step - 2.5f : 2.5f - step;
            GameObject go = Kit.Obj("Stone_" + Puzzles[index / 6] + "_" + (step + 1), map.maps[index / StonesPerPage], new Vector3(x, 1.5f - row, -11));
            go.layer = MapLayer;
            go.transform.localScale = new Vector3(70, 40, 1);
            go.AddComponent<MeshFilter>().sharedMesh = stoneMesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = normal;
            go.AddComponent<BoxCollider>().size = new Vector3(0.8f / 70, 0.5f / 40, 0.1f);
            SteppingStone stone = go.AddComponent<SteppingStone>();
            stone.puzzleName = Puzzles[index / 6].ToLower();
            stone.levelID = step;
            stone.index = index;
            // The normal and inactive looks start as the same shared normal material.
            stone.NormalMaterial = stone.InactiveMaterial = stone.normalStone = normal;
            stone.visitedStone = visited;
            stone.visitedMissing = missing;
            stone.milestone = milestone;
            stone.nextStone = nextStone;
            stone.star1 = StoneStar(go, -1);
            stone.star2 = StoneStar(go, 0);
            stone.star3 = StoneStar(go, 1);
            // The score text sits 0.4 below the stone's centre. Its 1/70 by 1/40 scale cancels the
            // stone's own scale, so the text is not stretched.
            stone.scoreText = Kit.Obj(go.name + "_Score", go, new Vector3(0, -0.4f / 40, -0.01f)).AddComponent<CCText>();
            stone.scoreText.gameObject.layer = MapLayer;
            stone.scoreText.transform.localScale = new Vector3(1f / 70, 1f / 40, 1);
            map.stones[index] = stone;
        }
        map.monkWalkObject = Kit.Obj("Monk", mapObject);
        map.monkWalkOffset = new Vector3(0, 0.3f, -0.5f);
        // The monk art and the hint prefab's parts are on layer 0, so only the map camera draws
        // them.
        Kit.Quad("MonkImage", map.monkWalkObject, Vector3.zero, new Vector2(0.6f, 0.8f), 0, false);
        map.mapHintPrefab = Kit.Prefab("Prefabs/Map/MapHint", go =>
        {
            Kit.Quad("Background", go, new Vector3(0, 0, 0.1f), new Vector2(4, 1), 0, false);
            Kit.Text("HintText", go, Vector3.zero, "", 0);
        });
        map.puzzlePrefabs = new GameObject[Puzzles.Length];
        for (int i = 0; i < Puzzles.Length; i++)
            map.puzzlePrefabs[i] = Kit.Prefab("Prefabs/Map/Puzzle" + (i + 1), go =>
            {
                PuzzleMgrMap puzzle = go.AddComponent<PuzzleMgrMap>();
                puzzle.pieces = new GameObject[9];
                for (int p = 0; p < 9; p++)
                    puzzle.pieces[p] = Kit.Quad("Piece" + (p + 1), go, new Vector3((p % 3 - 1) * 0.4f, (1 - p / 3) * 0.4f, 0), new Vector2(0.4f, 0.4f), Kit.GuiLayer, false);
            });

        // The story's companions: a won level leaves one to show when the map opens (blank art, 50 in front of the storyline)
        MapStoryline storyline = Kit.Obj("Storyline", gui, new Vector3(0, 0, 49)).AddComponent<MapStoryline>();
        storyline.monkeyKingPrefab = StoryElement("MonkeyKing");
        storyline.dragonPresentPrefab = StoryElement("DragonPresent");
        storyline.pigletPrefab = StoryElement("Piglet");
        storyline.sandyPrefab = StoryElement("Sandy");
        storyline.canoePrefab = StoryElement("Canoe");

        // Behind the stones: press and move to drag the map
        GameObject drag = Kit.Quad("MapDrag", null, new Vector3(0, 0, 50), new Vector2(14, 10.5f), MapLayer, true);
        drag.AddComponent<MapDrag>().map = map;

        // Right: the score board of the selected puzzle, with a marker at the selected level
        GameObject board = Kit.Obj("ScoreBoard", gui, new Vector3(5.7f, 0, 0));
        SocialPage social = board.AddComponent<SocialPage>();
        social.leaderboardTitle = Kit.Text("LeaderboardTitle", board, new Vector3(0, 3.4f, 0), "");
        social.stepStones = new LocalizeText[6];
        social.levelScore = new CCText[6];
        StepSelection marker = Kit.Quad("StepMarker", board, new Vector3(-1.2f, 2.6f, 0), new Vector2(0.2f, 0.2f), Kit.GuiLayer, false).AddComponent<StepSelection>();
        marker.positionList = new Vector3[6];
        // Rows step 0.7 down from y 2.6: 2.6, 1.9, 1.2, 0.5, -0.2, -0.9. The marker's six stops
        // share those heights at x -1.2, and the total follows at -1.8.
        for (int i = 0; i < 6; i++)
        {
            float y = 2.6f - 0.7f * i;
            social.stepStones[i] = Kit.Text("Step" + (i + 1), board, new Vector3(-0.5f, y, 0), "stonename");
            social.levelScore[i] = Kit.Obj("Score" + (i + 1), board, new Vector3(0.5f, y, 0)).AddComponent<CCText>();
            social.levelScore[i].gameObject.layer = Kit.GuiLayer;
            marker.positionList[i] = new Vector3(-1.2f, y, 0);
        }
        Kit.Text("TotalLabel", board, new Vector3(-0.5f, -1.8f, 0), "totalscoretext");
        social.totalScore = Kit.Obj("TotalScore", board, new Vector3(0.5f, -1.8f, 0)).AddComponent<CCText>();
        social.totalScore.gameObject.layer = Kit.GuiLayer;
        social.tellFriend = Kit.Text("TellFriend", board, new Vector3(0, -2.6f, 0), "tellafriend").gameObject;
    }

    /// <summary>
    /// A prefab holding a blank GUI-layer quad, used for one story companion.
    /// </summary>
    private static GameObject StoryElement(string name)
    {
        return Kit.Prefab("Prefabs/Map/" + name, go =>
        {
            go.layer = Kit.GuiLayer;
            go.AddComponent<MeshFilter>().sharedMesh = Kit.QuadMesh();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        });
    }

    private static void Label(PushButton button, string textID)
    {
        Kit.Text("Label", button.gameObject, new Vector3(0, 0, -0.1f), textID);
    }

    // A provisions bar: grows to the right from its left end.
    private static T Bar<T>(string name, GameObject parent, float y) where T : ProgressBarMesh
    {
        return Kit.Quad(name, parent, new Vector3(-1, y, 0), new Vector2(2, 0.15f), Kit.GuiLayer, false).AddComponent<T>();
    }

    // A star shown on a stone for each star won at its level (the stone is scaled 70 x 40).
    private static GameObject StoneStar(GameObject stone, int place)
    {
        return Kit.Quad("Star", stone, new Vector3(place * 0.25f / 70, 0.35f / 40, -0.01f), new Vector2(0.2f / 70, 0.2f / 40), MapLayer, false);
    }

    /// <summary>
    /// A 4 x 0.7 purchase button. It keeps its label in button.text, and its state decides which
    /// purchase action it stands for.
    /// </summary>
    private static void Purchase(GameObject parent, string name, ButtonMapPurchase.State state, string textID, float y)
    {
        ButtonMapPurchase button = Kit.Button<ButtonMapPurchase>(name, parent, new Vector3(0, y, 0), new Vector2(4, 0.7f));
        button.buttonState = state;
        button.text = Kit.Text("Label", button.gameObject, new Vector3(0, 0, -0.1f), textID);
    }

    // A dialog that slides down to the middle of its parent (MapSelector's centre), over a backdrop that takes the clicks
    // meant for what lies behind it.
    private static GameObject Dialog(string path, string titleID, string textID, System.Action<GameObject, DialogController> fill)
    {
        // The controller slides from y = controller.distance down to the local origin at z -2 of
        // whatever parent shows it. The 9 x 6 backdrop spans ±3 vertically, which is why the title
        // at 2.3 and the close button at -2.3 fit inside. A null textID leaves out the body text,
        // and fill runs last, after the shared parts.
        return Kit.Prefab(path, go =>
        {
            go.layer = Kit.GuiLayer;
            DialogController controller = go.AddComponent<DialogController>();
            controller.localPos = true;
            controller.landscapePos = new Vector3(0, 0, -2);
            controller.start = new Vector3(0, controller.distance, -2);
            Kit.Quad("Background", go, new Vector3(0, 0, 0.5f), new Vector2(9, 6), Kit.GuiLayer, true);
            Kit.Text("Title", go, new Vector3(0, 2.3f, 0), titleID);
            if (textID != null)
                Kit.Text("Text", go, new Vector3(0, 1.3f, 0), textID);
            fill(go, controller);
        });
    }

    private static void Close(GameObject dialog, DialogController controller, string textID)
    {
        // Placed at y -2.3, the bottom of the 6-tall dialog backdrop.
        ButtonCloseDialog close = Kit.Button<ButtonCloseDialog>("CloseButton", dialog, new Vector3(0, -2.3f, 0), new Vector2(2, 0.6f));
        close.controller = controller;
        Label(close, textID);
    }

    // The map's in-game menu: resume, back to the main menu, quit.
    private static GameObject MapMenu()
    {
        // Three rows at y 1, 0 and -1. The middle one reuses the purchase button in its MainMenu
        // state, so it is 4 wide instead of 3.
        return Dialog("Prefabs/Map/MapMenu", "menu", null, (go, dialog) =>
        {
            ButtonCloseDialog resume = Kit.Button<ButtonCloseDialog>("ResumeButton", go, new Vector3(0, 1, 0), new Vector2(3, 0.7f));
            resume.controller = dialog;
            Label(resume, "resume");
            Purchase(go, "MainMenuButton", ButtonMapPurchase.State.MainMenu, "mainmenu", 0);
            Label(Kit.Button<ExitButton>("QuitButton", go, new Vector3(0, -1, 0), new Vector2(3, 0.7f)), "exitgame");
        });
    }

    // PlayButtonMap without enough provisions: Old Man Irving sleeps; buy the shortfall with coins, unlimited coffee from
    // the store, or wait (the countdown and the texts renew every second). The full jar is the coffee dialog's: both
    // buttons price the one "provisions" store item every frame.
    private static GameObject ProvisionsDialog()
    {
        return Dialog("Prefabs/Map/BuyProvisions", "provisions", null, (go, dialog) =>
        {
            // UpdateProvisionText gets the dialog's controller, both old-man pictures (placed at
            // the same spot) and, last of all, the list of texts it refreshes: the timer, the buy
            // button's label and a coins line.
            UpdateProvisionText update = go.AddComponent<UpdateProvisionText>();
            update.controller = dialog;
            update.provisionsText = Kit.Text("Text", go, new Vector3(0, 1.5f, 0), "provisiontext");
            update.resumeText = Kit.Text("ResumeText", go, new Vector3(0, 0.9f, 0), "provisiontimer");
            update.oldManAwake = Kit.Quad("OldManAwake", go, new Vector3(-3.5f, 1.5f, 0), new Vector2(1, 1), Kit.GuiLayer, false);
            update.oldManSleeping = Kit.Quad("OldManSleeping", go, new Vector3(-3.5f, 1.5f, 0), new Vector2(1, 1), Kit.GuiLayer, false);
            ButtonBuyProvisions buy = Kit.Button<ButtonBuyProvisions>("BuyProvisionsButton", go, new Vector3(0, 0.2f, 0), new Vector2(5, 0.6f));
            buy.text = Kit.Text("Label", buy.gameObject, new Vector3(0, 0, -0.1f), "buyprovisions");
            // Building this button also builds an insufficient-funds dialog prefab for it.
            buy.insufficientFundsPrefab = InsufficientFunds();
            BuyUnlimited(go, -0.8f);
            Close(go, dialog, "cancel");
            update.updateTextList = new[] { update.resumeText, buy.text, Kit.Text("Coins", go, new Vector3(3.5f, 2.3f, 0), "coins") };
        });
    }

    private static void BuyFull(GameObject dialog, DialogController controller, float y)
    {
        ButtonBuyFullProvisions full = Kit.Button<ButtonBuyFullProvisions>("BuyFullProvisionsButton", dialog, new Vector3(0, y, 0), new Vector2(5, 0.6f));
        full.text = Kit.Text("Label", full.gameObject, new Vector3(0, 0, -0.1f), "buyfullprovisions");
        full.insufficientFundsPrefab = InsufficientFunds();
        // The full-provisions button also gets the controller of the dialog that holds it.
        full.dlg = controller;
    }

    private static void BuyUnlimited(GameObject dialog, float y)
    {
        ButtonBuyUnlimited unlimited = Kit.Button<ButtonBuyUnlimited>("BuyUnlimitedButton", dialog, new Vector3(0, y, 0), new Vector2(5, 0.6f));
        Label(unlimited, "buyunlimitedprovisions");
        // Each unlimited-coffee button gets its own contact-store notice, which has only an OK
        // button.
        unlimited.notifyContactStorePrefab = Dialog("Prefabs/Map/ContactStore", "provisions", "contactstore", (go, d) => Close(go, d, "ok"));
    }

    private static GameObject InsufficientFunds()
    {
        return Dialog("Prefabs/Map/InsufficientFunds", "insufficientcoinstitle", "insufficientcoins", (go, dialog) => Close(go, dialog, "ok"));
    }
}

using System.Reflection;
using UnityEngine;

// The first scene: the splash and the game's persistent objects. They are made in this order because Start runs in order
// of creation: GameSaverLocal restores the save into GameDB (whose Awake registered for it) before GameState, the missions
// and the tutorials bind their values to GameDB.UserDB.
public static class SplashScene
{
    public static void Build()
    {
        Kit.Obj("GameSaverLocal").AddComponent<GameSaverLocal>();

        GameObject dbObject = Kit.Obj("GameDB");
        dbObject.SetActive(false);
        GameDB db = dbObject.AddComponent<GameDB>();
        db.defaultDB = new TextAsset(LevelDatabase.DB.ToString(64 * 1024));
        dbObject.SetActive(true);

        GameState state = Kit.Obj("GameState").AddComponent<GameState>();
        BlankArt(state);
        state.loadLevelPrefab = LoadingScreen();
        state.notificationPrefab = Notification();
        state.showAchievementPrefab = ShowAchievementToast();
        state.lowProvisionsPrefab = LowProvisions();
        state.notifyPurchaseSuccessPrefab = PurchaseSuccessDialog();
        state.notifyStoreUnresponsivePrefab = Dialog<DialogController>("Prefabs/StoreUnresponsive", "storetitle", "buynoserver");

        BlankArt(Kit.Obj("BRAVONORMissions").AddComponent<BRAVONORMissions>());
        BlankArt(Kit.Obj("BRAVONORTutorials").AddComponent<BRAVONORTutorials>());

        GameObject splash = Kit.Obj("Splash");
        Kit.Camera("SplashCamera", splash, new Vector3(0, 0, -10), true, 5, 1 << Kit.GuiLayer, 1);
        splash.AddComponent<BRAVONORLoadGame>();
    }

    // Every material the inspector would hold is a blank one.
    private static void BlankArt(Component component)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(Material))
                field.SetValue(component, new Material());
        }
    }

    // The loading screen: the random loading tip (%loading%) and the progress bar.
    private static GameObject LoadingScreen()
    {
        return Kit.Prefab("Prefabs/LoadLevel", go =>
        {
            LoadLevelAsync loader = go.AddComponent<LoadLevelAsync>();
            loader.text = Kit.Text("LoadingText", go, new Vector3(0, -3.5f, -1), "loadgamelevel");
            GameObject bar = Kit.Obj("LoadingBar", go, new Vector3(-2, -4.2f, -1));
            bar.layer = Kit.GuiLayer;
            bar.transform.localScale = new Vector3(4, 0.3f, 1);
            bar.AddComponent<MeshFilter>();
            bar.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            loader.progressBar = bar.AddComponent<ProgressBarMesh>();
        });
    }

    // A dialog that slides down to the middle of its parent, with a title, a text and a button that closes it.
    public static GameObject Dialog<T>(string path, string titleID, string textID, System.Action<GameObject, T, LocalizeText, LocalizeText> fill = null) where T : DialogController
    {
        return Kit.Prefab(path, go =>
        {
            go.layer = Kit.GuiLayer;
            T controller = go.AddComponent<T>();
            controller.localPos = true;
            controller.landscapePos = new Vector3(0, 0, -2);
            controller.start = new Vector3(0, controller.distance, -2);
            Kit.Quad("Background", go, new Vector3(0, 0, 0.5f), new Vector2(9, 6), Kit.GuiLayer, true);
            LocalizeText title = Kit.Text("Title", go, new Vector3(0, 2.3f, 0), titleID);
            LocalizeText text = Kit.Text("Text", go, new Vector3(0, 0.8f, 0), textID);
            ButtonCloseDialog close = Kit.Button<ButtonCloseDialog>("CloseButton", go, new Vector3(0, -2.2f, 0), new Vector2(2, 0.8f));
            close.controller = controller;
            Kit.Text("Label", close.gameObject, new Vector3(0, 0, -0.1f), "ok");
            if (fill != null)
                fill(go, controller, title, text);
        });
    }

    // GameState.NotificationDialog: title and text set by the caller.
    private static GameObject Notification()
    {
        return Dialog<NotificationDialogController>("Prefabs/Notification", "", "", (go, dialog, title, text) =>
        {
            dialog.titleText = title;
            dialog.description = text;
        });
    }

    private static GameObject ShowAchievementToast()
    {
        return Kit.Prefab("Prefabs/ShowAchievement", go =>
        {
            go.layer = Kit.GuiLayer;
            ShowAchievement show = go.AddComponent<ShowAchievement>();
            Kit.Text("Title", go, new Vector3(0, 0.4f, 0), "achievementaward");
            show.text = Kit.Text("Text", go, new Vector3(0.5f, -0.3f, 0), "");
            show.sprite = Kit.Quad("Image", go, new Vector3(-3, 0, 0), new Vector2(1, 1), Kit.GuiLayer, false);
        });
    }

    // GameState.ProcessProvisionWarning: Old Man Irving is getting tired; offers unlimited coffee.
    private static GameObject LowProvisions()
    {
        return Dialog<DialogController>("Prefabs/LowProvisions", "provisions", "gettingtired", (go, dialog, title, text) =>
        {
            ButtonBuyUnlimited buy = Kit.Button<ButtonBuyUnlimited>("BuyUnlimitedButton", go, new Vector3(0, -1, 0), new Vector2(4, 0.8f));
            Kit.Text("Label", buy.gameObject, new Vector3(0, 0, -0.1f), "buyunlimitedprovisions");
        });
    }

    private static GameObject PurchaseSuccessDialog()
    {
        return Dialog<DialogController>("Prefabs/PurchaseSuccess", "purchasethanks", "purchasesuccess", (go, dialog, title, text) =>
        {
            PurchaseSuccess success = go.AddComponent<PurchaseSuccess>();
            success.text = text;
            success.image = Kit.Quad("Image", go, new Vector3(-3, 0.8f, 0), new Vector2(1, 1), Kit.GuiLayer, false);
        });
    }

    // Old Man Irving is asleep: wait for him, or buy the coffee that is short, a full jar, or unlimited coffee.
    // Opened by the Quick Play button and on the map when provisions run short.
    public static GameObject BuyProvisions()
    {
        GameObject insufficient = Dialog<DialogController>("Prefabs/InsufficientCoins", "provisions", "insufficientcoins");
        return Dialog<DialogController>("Prefabs/BuyProvisions", "provisions", "provisiontext", (go, dialog, title, text) =>
        {
            UpdateProvisionText update = go.AddComponent<UpdateProvisionText>();
            update.controller = dialog;
            update.provisionsText = text;
            update.resumeText = Kit.Text("ResumeText", go, new Vector3(0, 0, 0), "provisiontimer");
            update.updateTextList = new[] { update.resumeText };
            update.oldManAwake = Kit.Quad("OldManAwake", go, new Vector3(-3.5f, 1.5f, 0), new Vector2(1, 1), Kit.GuiLayer, false);
            update.oldManSleeping = Kit.Quad("OldManSleeping", go, new Vector3(-3.5f, 1.5f, 0), new Vector2(1, 1), Kit.GuiLayer, false);

            ButtonBuyProvisions buy = Kit.Button<ButtonBuyProvisions>("BuyProvisionsButton", go, new Vector3(-2.2f, -1, 0), new Vector2(4, 0.7f));
            buy.text = Kit.Text("Label", buy.gameObject, new Vector3(0, 0, -0.1f), "buyprovisions");
            buy.insufficientFundsPrefab = insufficient;
            ButtonBuyFullProvisions full = Kit.Button<ButtonBuyFullProvisions>("BuyFullProvisionsButton", go, new Vector3(2.2f, -1, 0), new Vector2(4, 0.7f));
            full.text = Kit.Text("Label", full.gameObject, new Vector3(0, 0, -0.1f), "buyfullprovisions");
            full.insufficientFundsPrefab = insufficient;
            full.dlg = dialog;
            ButtonBuyUnlimited unlimited = Kit.Button<ButtonBuyUnlimited>("BuyUnlimitedButton", go, new Vector3(0, -1.6f, 0), new Vector2(4, 0.5f));
            Kit.Text("Label", unlimited.gameObject, new Vector3(0, 0, -0.1f), "buyunlimitedprovisions");
        });
    }
}

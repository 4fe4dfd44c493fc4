/*
 * Static helpers that choose a loading-screen key in GameState.Instance.LoadingKey and then
 * request a scene. The menu, map and jar loaders pick the key at random from a fixed set, and the
 * story and end-game loaders use one fixed key. The key is always set before the load call. Start
 * and Update do nothing.
 */
using UnityEngine;

public class LevelLoader:MonoBehaviour
{
    private AsyncOperation operation;
    public ProgressBarMesh progressBar;

    public static void LoadMainMenu()
    {
        // The generic key is written first but never survives. Unity's integer Random.Range
        // excludes the upper bound, so 0 or 1 always matches a case below.
        GameState.Instance.LoadingKey = "loadingGeneric";
        
        switch (UnityEngine.Random.Range(0, 2))
        {
            case 0:
                GameState.Instance.LoadingKey = "loadinghome1";
                break;

            case 1:
                GameState.Instance.LoadingKey = "loadinghome2";
                break;
        }
        
        Utils.Log("Loading main menu");

        // The menu scene name comes from the MenuLevel config entry, falling back to mainmenu.
        GameState.LoadLevel(Config.GetString("MenuLevel", "mainmenu").Value, 0f);
    }

    public static void LoadMap1()
    {
        GameState.Instance.LoadingKey = "loadingGeneric";

        // Returns 0 to 3, one for each of the four map keys.
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                GameState.Instance.LoadingKey = "loadingMap1";
                break;

            case 1:
                GameState.Instance.LoadingKey = "loadingMap2";
                break;

            case 2:
                GameState.Instance.LoadingKey = "loadingMap3";
                break;

            case 3:
                GameState.Instance.LoadingKey = "loadingMap4";
                break;
        }
        
        GameState.LoadLevel("map 1", 0f);
    }
    
    public static void LoadFirstStoryPage()
    {
        GameState.Instance.LoadingKey = "loadingNewGame1";
        GameState.LoadLevel("newgame", 0f);
    }
    
    public static void LoadEndGame()
    {
        GameState.Instance.LoadingKey = "loadingEndGame1";
        // This loader calls Unity's Application.LoadLevel directly, while the others call
        // GameState.LoadLevel.
        Application.LoadLevel("EndGame");
    }
    
    public static void LoadGameLevel()
    {
        GameState.Instance.LoadingKey = "loadingGeneric";

        // Returns 0 to 13, and case n picks loadingJar(n + 1), so all fourteen jar keys are
        // equally likely and the generic default is always replaced.
        switch (UnityEngine.Random.Range(0, 14))
        {
            case 0:
                GameState.Instance.LoadingKey = "loadingJar1";
                break;

            case 1:
                GameState.Instance.LoadingKey = "loadingJar2";
                break;

            case 2:
                GameState.Instance.LoadingKey = "loadingJar3";
                break;

            case 3:
                GameState.Instance.LoadingKey = "loadingJar4";
                break;

            case 4:
                GameState.Instance.LoadingKey = "loadingJar5";
                break;

            case 5:
                GameState.Instance.LoadingKey = "loadingJar6";
                break;

            case 6:
                GameState.Instance.LoadingKey = "loadingJar7";
                break;

            case 7:
                GameState.Instance.LoadingKey = "loadingJar8";
                break;

            case 8:
                GameState.Instance.LoadingKey = "loadingJar9";
                break;

            case 9:
                GameState.Instance.LoadingKey = "loadingJar10";
                break;

            case 10:
                GameState.Instance.LoadingKey = "loadingJar11";
                break;

            case 11:
                GameState.Instance.LoadingKey = "loadingJar12";
                break;

            case 12:
                GameState.Instance.LoadingKey = "loadingJar13";
                break;

            case 13:
                GameState.Instance.LoadingKey = "loadingJar14";
                break;
        }
        // Every game level loads the same simplebowl scene; only the loading key changes.
        GameState.LoadLevel("simplebowl", 0f);
    }

    // Use this for initialization
    void Start()
    {

        
    }

    // Update is called once per frame
    void Update()
    {

    }
}

using UnityEngine;

// The scenes of the game in build order; each builder creates the objects that scene holds.
public static class Scenes
{
    public const string First = "splash";

    public static void Register()
    {
        Engine.RegisterScene("splash", SplashScene.Build);
        Engine.RegisterScene("mainmenu", MainMenuScene.Build);
        Engine.RegisterScene("newgame", NewGameScene.Build);
        Engine.RegisterScene("map 1", MapScene.Build);
        Engine.RegisterScene("simplebowl", LevelScene.Build);
        Engine.RegisterScene("EndGame", EndGameScene.Build);
    }
}

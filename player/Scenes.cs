using UnityEngine;

// The scenes of the game in build order; each builder creates the objects that scene holds.
public static class Scenes
{
    public const string First = "splash";

    public static void Register()
    {
        Engine.RegisterScene("splash", () => { });
        Engine.RegisterScene("mainmenu", () => { });
        Engine.RegisterScene("newgame", () => { });
        Engine.RegisterScene("map 1", () => { });
        Engine.RegisterScene("simplebowl", () => { });
        Engine.RegisterScene("EndGame", () => { });
    }
}

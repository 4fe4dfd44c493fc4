using UnityEngine;

// The closing page of the story (LevelLoader.LoadEndGame has no caller): the storyteller's last words.
public static class EndGameScene
{
    public static void Build()
    {
        GameObject gui = Kit.Obj("GUI");
        Kit.Camera("GUI Camera", gui, new Vector3(0, 0, -10), true, 5, 1 << Kit.GuiLayer, 1);
        Kit.Text("EndTitle", gui, new Vector3(0, 2, 0), "endgame1");
        Kit.Text("EndText", gui, new Vector3(0, 0, 0), "endgame2");
    }
}

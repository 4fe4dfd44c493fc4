using UnityEngine;

// The opening story page, shown before the first Journey: the storyteller's words and the button that goes on to the map.
public static class NewGameScene
{
    public static void Build()
    {
        GameObject gui = Kit.Obj("GUI");
        Kit.Camera("GUI Camera", gui, new Vector3(0, 0, -10), true, 5, (1 << Kit.GuiLayer) | (1 << 31), 1).gameObject.AddComponent<GuiManager>();

        Kit.Quad("Speaker", gui, new Vector3(-4.5f, 1, 0), new Vector2(3, 4), Kit.GuiLayer, false).AddComponent<SpeakerImage>();
        Kit.Text("StoryTitle", gui, new Vector3(1.5f, 3.5f, 0), "newgame");
        Kit.Text("StoryText", gui, new Vector3(1.5f, 1, 0), "newgame1");

        PlayButtonStoryPage play = Kit.Button<PlayButtonStoryPage>("PlayButtonStoryPage", gui, new Vector3(0, -3.5f, 0), new Vector2(3, 0.8f));
        Kit.Text("Label", play.gameObject, new Vector3(0, 0, -0.1f), "continue");
    }
}

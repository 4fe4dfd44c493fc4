using UnityEngine;

// The objects of the scene, as the editor holds them.
public static class EndGameScene
{
    public static void Build()
    {
    }
}

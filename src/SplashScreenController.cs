using UnityEngine;

/** Runs the splash scene: shows the splash for splashTime seconds, then calls LoadMainMenu once. */
public class SplashScreenController : MonoBehaviour
{
    public float splashTime = 3.0f;

    private bool loading = false;

    public virtual void LoadMainMenu()
    {
        Application.LoadLevel("mainmenu");
    }

    void Update()
    {
        if (loading || Time.timeSinceLevelLoad < splashTime)
            return;

        loading = true;
        LoadMainMenu();
    }
}

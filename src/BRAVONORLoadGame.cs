/*
 * Splash screen whose main-menu step defers to LevelLoader.LoadMainMenu.
 */
using UnityEngine;

public class BRAVONORLoadGame : SplashScreenController {

	public override void LoadMainMenu () {
		LevelLoader.LoadMainMenu ();
	}
}

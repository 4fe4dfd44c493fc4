using UnityEngine;

public class IntroSound : MonoBehaviour {

	public AudioSource source;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update () {

		if (!source.isPlaying || source.volume <= 0f) {
			DestroyObject(gameObject);
			return;
		}

		if (Application.loadedLevelName.ToLower () != "secondsplash" && Application.loadedLevelName.ToLower() != "mainmenu") {
			source.volume -= Time.deltaTime;
		}
	}
}

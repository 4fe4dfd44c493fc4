using UnityEngine;

public class DarkScreenManager : MonoBehaviour {
	public static DarkScreenManager Instance { get { return s_mgr; } }
	public bool GoBlack { get { return goBlack; } set { goBlack = value; } }
	// dark screen depth setter doesn't actually store it in a value, we just select the minimum value given for any single frame (maybe we should rename for clarity, although its only used in one place here)
	public float DarkScreenDepth { get { return zMax; } set { setThisFrame = true; zMax = Mathf.Min( zMax, value ); } }
	bool setThisFrame;
	static DarkScreenManager s_mgr;
	float zMax = float.MaxValue;

	public bool goBlack;
	public BoxCollider boxCollider;
	public float fadeRate = 0.08f;
	public Color startColor = Color.black;

	void Start () {
		DontDestroyOnLoad( gameObject );				// the point of this class is to life between loads uninterrupted
        s_mgr = this;
		LateUpdate();									// make sure the state is correct any time were going to set a new level
        boxCollider = GetComponent<BoxCollider>();
	}

	void LateUpdate() {
		// store what were starting with so we can determine what change to make this frame
		Color oldColor = GetComponent<Renderer>().sharedMaterial.color;
        // BoxCollider should match alpha
        if (boxCollider != null) {
            boxCollider.enabled = (oldColor.a > 0.25f);
        }

        if (!setThisFrame) {
            // we were alpha zero and weren't requested any change, so disable renderer and move me behind the GUI (or main camera)
			if (oldColor.a <= 0f) {
           		GetComponent<Renderer>().enabled = false;	// no need to draw it
				if (GuiManager.Instance != null) {
					gameObject.transform.position = GuiManager.Instance.gameObject.transform.position;
          		} else {
					gameObject.transform.position = Camera.main.transform.position;
				}
			}
			
            // lighten over time
			oldColor.a = Mathf.Clamp01( oldColor.a - fadeRate );
            GetComponent<Renderer>().sharedMaterial.color = oldColor;
        } else {
            // lighten/ darken over time
            if (!goBlack) {
                oldColor.a = Mathf.Clamp( oldColor.a + fadeRate, 0, startColor.a );
            }else {
                oldColor.a = Mathf.Clamp( oldColor.a + fadeRate, 0, 1.0f );
            }
			
			// if this is the frame we are loaded in then GUI starts dark to avoid getting flashed
			if (Time.timeSinceLevelLoad < 0.1f) {
				oldColor.a = goBlack ? 1.0f : startColor.a;
			}
			
			GetComponent<Renderer>().sharedMaterial.color = oldColor;

            // we were at alpha zero but got a request for change, so lets enable renderer and type put this up in front of GUI and login stuff so it never looks dark
            GetComponent<Renderer>().enabled = true;	// might have been diasbled last frame
            Vector3 here = gameObject.transform.position;
            here.z = zMax;
            gameObject.transform.position = here;

			// reset for next set of requests
			setThisFrame = false;
			zMax = float.MaxValue;
        }
    }
}

/*
 * Shows or hides this object by moving it, following GameState's next-ball setting: it sits at its
 * starting local position when shown and 100 units up when hidden.
 */
using UnityEngine;

public class NextBallTextTracker : MonoBehaviour {

	Vector3 position;
	public bool trackMusic = false;
	private bool currentNextBallState = true;

	// Use this for initialization
	void Start () {
		position = transform.localPosition;
		// Starting with the opposite state forces the first Update to apply the current setting.
		currentNextBallState = !GameState.Instance.IsUsingNextBall();
	}
	
	// Update is called once per frame
	void Update () {
		if (currentNextBallState != GameState.Instance.IsUsingNextBall())
		{
			if (GameState.Instance.IsUsingNextBall())
			{
				transform.localPosition = position;
			}
			else
			{
				transform.localPosition = Vector3.up * 100.0f;
			}
				
			currentNextBallState = GameState.Instance.IsUsingNextBall();
		}
	}
}

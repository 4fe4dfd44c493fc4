/*
 * Displays up to three lines of notification text for a set time, then destroys itself and tells
 * GameState the window has closed.
 */
using UnityEngine;

public class NotifyWindow : MonoBehaviour {

	public GameObject textObj1;
	public GameObject textObj2;
	public GameObject textObj3;
	private float startTime;
	
	public float timeRemaining = 0;
	private float seconds = 1000.0f;
	
	public void SetNotification(string text1, string text2, string text3, float time)
	{
		// Time since level load divided by timeScale. Update measures elapsed time the same way,
		// so the two stay in step.
		startTime = (Time.timeSinceLevelLoad/Time.timeScale);
		seconds = time;
		// If the object has a LocalizeText component, the string is used as a text ID in the
		// Notify group; otherwise a TextMesh shows it as literal text.
		LocalizeText text = (LocalizeText) textObj1.GetComponent(typeof(LocalizeText));
		if (text)
		{
			text.SetTextID(text1, "Notify");
		}
		else
		{
			TextMesh txt = (TextMesh) textObj1.GetComponent(typeof(TextMesh));
			if (txt)
			{
				txt.text = text1;
			}
		}
		
		text = (LocalizeText) textObj2.GetComponent(typeof(LocalizeText));
		if (text)
		{
			text.SetTextID(text2, "Notify");
		}
		else
		{
			TextMesh txt = (TextMesh) textObj2.GetComponent(typeof(TextMesh));
			if (txt)
			{
				txt.text = text2;
			}
		}
		
		// The third text object may be left unassigned.
		if (!textObj3)
		{
			return;
		}
		
		text = (LocalizeText) textObj3.GetComponent(typeof(LocalizeText));
		if (text)
		{
			text.SetTextID(text3, "Notify");
		}
		else
		{
			TextMesh txt = (TextMesh) textObj3.GetComponent(typeof(TextMesh));
			if (txt)
			{
				txt.text = text3;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		float elapsedTime = (Time.timeSinceLevelLoad/Time.timeScale) - startTime;
		if ( elapsedTime > seconds)
		{
			Object.DestroyObject(gameObject);
			GameState.Instance.CloseNotificationWindow();
		}
		else
		{
			// Counts up from minus the duration toward zero: with a time of 5 and 2 seconds
			// elapsed, it holds -3.
			timeRemaining = elapsedTime - seconds;
		}
	}
}

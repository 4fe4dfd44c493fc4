/*
 * Refreshes the provision dialog once a second. It rebuilds the listed texts, and when the
 * provision state changes it swaps the text and removes the resume text. It also shows the awake
 * or sleeping old man to match.
 */
using UnityEngine;

public class UpdateProvisionText : MonoBehaviour
{
	public GameObject hasProvisionsPrefab;
	public DialogController controller;
	
	public LocalizeText[] updateTextList;
	
	public LocalizeText resumeText;
	public LocalizeText provisionsText;
	
	public GameObject oldManAwake;
	public GameObject oldManSleeping;
	
	private float lastTime;
	/// <summary>
	/// Starts false, so the swap on the first tick happens only if provisions are already present.
	/// </summary>
	private bool provisionState;
	
	void Start()
	{
		lastTime = Time.timeSinceLevelLoad;
		Analytics.LogEvent("Stats","Hit Provision Limit",string.Empty,-1);
	}

	
	void Update ()
	{
		// Limits the work to at most once per second of level time.
		if ((Time.timeSinceLevelLoad - lastTime) < 1.0f) {
			return;
		}
		
		lastTime = Time.timeSinceLevelLoad;
		
		if (updateTextList != null) {
			foreach (LocalizeText lText in updateTextList) {
				if (lText != null) {
					lText.RebuildText();
				}
			}
		}
		
		if (provisionState != GameState.Instance.HasProvisions) {
			provisionsText.SetTextID("HasProvisionText", null);
			DestroyObject(resumeText.gameObject);
			provisionState = GameState.Instance.HasProvisions;
		}
		
		if (GameState.Instance.HasProvisions) {
			Utils.SetObjectActive(oldManAwake, true);
			Utils.SetObjectActive(oldManSleeping, false);
		} else {
			Utils.SetObjectActive(oldManAwake, false);
			Utils.SetObjectActive(oldManSleeping, true);
		}
	}
}

/*
 * Sets a provisions bar to the current total and colours it by whether the needed amount is met.
 * It destroys its own object once a drop round is running and not over.
 */
using UnityEngine;

public class ProvisionProgressNeed : ProgressBarMesh 
{
	public Color positive;
	public Color negative;
	
	public override void UpdateProgress()
	{
		if (GameState.Instance == null) {
			return;
		}
		
		if (DropController.Instance != null) {
			if (!DropController.Instance.IsGameOver() && DropController.Instance.IsGameRunning) {
				DestroyObject(gameObject);
				return;
			}
		}
		
		// The bar is scaled so that 100 provisions fill it: 45 provisions give a Progress of 0.45.
		Progress = GameState.Instance.TotalProvisions/100.0f;
		
		if (GameState.Instance.TotalProvisions < GameDB.Instance.NeededProvisions) {
			GetComponent<Renderer>().material.color = negative; 
		} else {
			GetComponent<Renderer>().material.color = positive;
		}
	
		base.UpdateProgress();
	}
}

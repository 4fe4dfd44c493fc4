/*
 * Provision bar that shows the whole total while a round is running, and otherwise only the amount
 * above what is needed. It is coloured by whether the need is met.
 */
using UnityEngine;

public class ProvisionProgressTotal : ProgressBarMesh 
{
	public Color positive;
	public Color negative;
	
	public override void UpdateProgress() 
	{
		bool process = false;
		
		if (GameState.Instance == null) {
			return;
		}
		
		if (DropController.Instance != null) {
			if (!DropController.Instance.IsGameOver() && DropController.Instance.IsGameRunning) {
				Progress = GameState.Instance.TotalProvisions/100.0f;
				process = true;
			}
		}
		
		if (!process) {
			// With 130 provisions held and 100 needed, Progress is 0.3; a shortfall gives a
			// negative value.
			Progress = (GameState.Instance.TotalProvisions - GameDB.Instance.NeededProvisions)/100.0f;
		}
		
		if (GameState.Instance.TotalProvisions < GameDB.Instance.NeededProvisions) {
			GetComponent<Renderer>().material.color = negative; 
		} else {
			GetComponent<Renderer>().material.color = positive;
		}
		
		base.UpdateProgress();
	}
	
}

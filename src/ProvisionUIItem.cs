/*
 * Removes its game object once the app is premium or the game state reports unlimited provisions.
 * It checks in Start and again every frame, so a change during play is also caught.
 */
using UnityEngine;

public class ProvisionUIItem : MonoBehaviour {

	void Start()
	{
		bool destroy = false;
		if (ApplicationState.IsPremium)
		{
			destroy = true;
		}
		if (GameState.Instance.HasUnlimitedProvisions)
		{
			destroy = true;
		}

		if (destroy)
		{
			DestroyObject(this.gameObject);
		}
	}

	void Update()
	{
		bool destroy = false;
		if (ApplicationState.IsPremium)
		{
			destroy = true;
		}
		if (GameState.Instance.HasUnlimitedProvisions)
		{
			destroy = true;
		}
		
		if (destroy)
		{
			DestroyObject(this.gameObject);
		}
		
	}
}

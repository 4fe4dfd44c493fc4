using UnityEngine;

public class PlatformSpecificItem : MonoBehaviour
{
	public RuntimePlatform[] supported;
	
	void Awake()
	{
		// For some reason, "gameObject.active = false" doesn't work... So we have to do this
		int length = supported.Length;
		for (int i = 0; i < length; i++)
		{
			// Special trickery for the simulated iOS platform.
			if (supported[i] == RuntimePlatform.IPhonePlayer && GameState.Instance.IsSimulateiOS())
				return;
			
			if (Application.platform == supported[i])
				return;
		}
		
		Object.DestroyObject(gameObject);
	}
}

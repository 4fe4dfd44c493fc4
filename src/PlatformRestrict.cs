/*
 * Destroys its game object at start unless the running platform appears in the platforms array.
 */
using UnityEngine;

public class PlatformRestrict : MonoBehaviour 
{
	public RuntimePlatform[] platforms = new RuntimePlatform[1];

	void Start()
	{
		RuntimePlatform p = Application.platform;

		foreach( RuntimePlatform rPlatform in platforms )
		{
			if ( rPlatform == p )
			{
				return;
			}
		}

		DestroyObject( gameObject );
	}
};

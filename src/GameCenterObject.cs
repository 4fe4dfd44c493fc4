/*
 * Publishes the started instance as a static singleton reachable through Instance.
 */
using UnityEngine;

public class GameCenterObject : MonoBehaviour
{
	public static GameCenterObject s_Mgr;
	
	public static GameCenterObject Instance
	{
		get
		{
			return s_Mgr;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Null until Start runs; later instances overwrite it.
		s_Mgr = this;
	}
	

}

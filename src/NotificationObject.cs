using UnityEngine;


/**
 * Notification system
 */
public class NotificationObject : MonoBehaviour
{
	public static NotificationObject s_Mgr = null;
	
	public static NotificationObject Instance
	{
		get{ return s_Mgr; }
	}	

	// Use this for initialization
	void Start ()
	{
		s_Mgr = this;
	}
}

/*
 * Removes its game object at start when the game database reports no rain.
 */
using UnityEngine;

public class Rain : MonoBehaviour
{
	void Start ()
	{
		if (!GameDB.Instance.HasRain)
		{
			DestroyObject(gameObject);
		}
	}
}

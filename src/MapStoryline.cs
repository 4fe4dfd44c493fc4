/*
 * Spawns one story prefab, chosen by the pending story element in GameDB, as a child of this
 * object, then clears that element.
 */
using UnityEngine;

public class MapStoryline : MonoBehaviour
{
	public GameObject monkeyKingPrefab;
	public GameObject dragonPresentPrefab;
	public GameObject pigletPrefab;
	public GameObject sandyPrefab;
	public GameObject canoePrefab;
	
	void Start()
	{
		ShowStoryElement();
	}
	
	public void ShowStoryElement()
	{
		Vector3 pos = Vector3.zero;
		pos.z = -50.0f;
		// Case is ignored, and a value outside these five spawns nothing.
		switch(GameDB.Instance.StoryElement.ToLower()) {
		case "monkey":
			Utils.InstantiateAsChild(monkeyKingPrefab, pos, gameObject, false);
			break;
		case "piglet":
			Utils.InstantiateAsChild(pigletPrefab, pos, gameObject, false);
			break;
		case "sandy":
			Utils.InstantiateAsChild(sandyPrefab, pos, gameObject, false);
			break;
		case "dragon":
			Utils.InstantiateAsChild(dragonPresentPrefab, pos, gameObject, false);
			break;
		case "canoe":
			Utils.InstantiateAsChild(canoePrefab, pos, gameObject, false);
			break;
		}
		// This is cleared even when nothing matched, so a later call spawns nothing until the
		// element is set again.
		GameDB.Instance.StoryElement = string.Empty;
	}
}

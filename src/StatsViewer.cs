/*
 * Spawns the stats list prefab once, when the component starts, under the scroll area's item
 * holder.
 */
using UnityEngine;

public class StatsViewer : MonoBehaviour
{
    public GameObject statsListPrefab;
    public ScrollArea scrollArea;
	// Use this for initialization
	void Start ()
	{
	    Utils.InstantiateAsChild(statsListPrefab, Vector3.zero, scrollArea.VirtualWindowItemHolder, false);

	}
	
}

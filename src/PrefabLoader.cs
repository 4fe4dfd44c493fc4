/*
 * Spawns prefabs one per frame from an object kept across scene loads: first objectList in order,
 * then the non-null levelList entries. A scene load rewinds levelIndex so the level list spawns
 * again. Start destroys this object if another loader is in the scene.
 */
using UnityEngine;

public class PrefabLoader : MonoBehaviour
{
	public GameObject[] objectList = null;
	public GameObject[] levelList = null;
	private int index = 0;
	private int levelIndex = 0;
	
	void AddLevelSpecificPrefab(GameObject obj)
	{
		// Fills the first empty slot; when every slot is taken, the prefab is dropped.
		int i = 0;
		while (i < levelList.Length)
		{
			if (levelList[i] == null)
			{
				levelList[i] = obj;
				break;
			}
			i++;
		}
	}
	
	void ClearLevelLoadList()
	{
		for (int i=0; i<levelList.Length; i++)
		{
			levelList[i] = null;
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		levelIndex = 0;
	}
	
	void Start ()
	{
		if (levelList == null)
		{
			levelList = new GameObject[20];
		}
		Object[] loaders = Object.FindSceneObjectsOfType(typeof(PrefabLoader));
		bool isDup = false;
		for (int i=0; i<loaders.Length; i++)
		{
			PrefabLoader loader = loaders[i] as PrefabLoader;
			if (!loader) continue;
			if (loader.gameObject == gameObject) continue;
			isDup = true;
		}
		if (isDup)
		{
			Object.DestroyObject(gameObject);
		}
		else
		{
			Object.DontDestroyOnLoad(gameObject);
		}
	}
	
	void Update ()
	{
		if (index < objectList.Length)
		{
			Instantiate(objectList[index]);
			index++;
		}
		else
		{
			// Null slots are skipped within one frame, so gaps cost no frames; past the end
			// nothing spawns until a load resets levelIndex.
			while (levelIndex < levelList.Length)
			{
				if (levelList[levelIndex] != null)
				{
					Instantiate(levelList[levelIndex]);
					levelIndex++;
					break;
				}
				levelIndex++;
			}
		}
	}
}

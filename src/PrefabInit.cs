/*
 * Keeps one persistent object that gathers prefabs from the inspector array and from the config
 * database's Prefabs entries, then instantiates them as its own children, one per frame. Start
 * fills the list and Update walks it with currentPrefab as a cursor. IsLoadComplete and
 * LoadProgress read that cursor, so other code can follow progress. When the cursor passes the
 * end, initCompleteEvent fires and the component disables itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrefabInit : MonoBehaviour
{
	public static PrefabInit s_inst;
    public static PrefabInit Instance
    {
		get 
		{
			return s_inst;
		}
    }
   
    public GameObject[] preloadPrefabList;
    public Action initCompleteEvent;

	private List<GameObject> prefabList;
	private int currentPrefab;

	/// <summary>
	/// The first instance becomes s_inst and survives scene loads. Any later copy destroys its
	/// whole GameObject.
	/// </summary>
	private void Awake()
	{
		if (s_inst == null)
		{
			s_inst = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			DestroyObject(gameObject);
		}
	}

    // Use this for initialization
    private void Start ()
    {
		prefabList = new List<GameObject>();

		if (preloadPrefabList != null)
		{
			foreach(var go in preloadPrefabList)
			{
				if (go != null)
				{
					prefabList.Add(go);
				}
			}
		}

		Database prefabDB = Config.Instance.DB.GetSubDB("Prefabs", false);
		if (prefabDB != null)
		{
			prefabDB.EnumStringEntries((name,prefab)=>{
			
				// Resources paths are tried in order: under prefabs/, then the bare name, then
				// under prefabs/platforms/. The first one that loads is queued.
				GameObject go = Resources.Load("prefabs/" + prefab, typeof(GameObject)) as GameObject;
			
				if (go == null) {
					go = Resources.Load(prefab, typeof(GameObject)) as GameObject;
				}
				if (go != null)
				{
					prefabList.Add(go);
					return true;
				}

				go = Resources.Load("prefabs/platforms/" + prefab, typeof(GameObject)) as GameObject;
				if (go != null)
				{
					prefabList.Add(go);
					return true;
				}

				Debug.Log("Unable to locate prefab " + prefab);
				return true;
			});
		}
	}

    public bool IsLoadComplete
    {
		get 
		{
			return currentPrefab >= prefabList.Count;
		}
    }

    public float LoadProgress
    {
		get 
		{
			// Example: with 3 of 8 prefabs created, progress is 0.375.
			return Mathf.Clamp01((float)currentPrefab / prefabList.Count);
		}
    }

    // Update is called once per frame
    private void Update()
    {
		if (currentPrefab >= prefabList.Count)
		{
			if (initCompleteEvent != null)
				initCompleteEvent();
			
			// Disabling stops further Update calls, so the event is raised once.
			this.enabled = false;
			return;
		}

		GameObject go = Utils.InstantiateAsChild(prefabList[currentPrefab], Vector3.zero, gameObject, false);
		if (go != null)
		{
			go.name = go.name.Replace("(Clone)", string.Empty);
			Utils.Log("Prefab created " + Utils.GameObjectPath(go));
		}

		currentPrefab++;
    }
}

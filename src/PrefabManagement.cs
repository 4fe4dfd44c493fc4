/*
 * Resolves prefab names to GameObject assets, caches them in a dictionary and instantiates copies.
 * FindPrefab rebuilds the cache from prefabList when it is null, then looks for an exact-name
 * cache hit. On a miss it tries paths from the buildconfig prefab database, then the Resources
 * root and the "prefabs/" folder, caching any result. If all loading fails, it scans prefabList
 * without regard to case. The Instantiate and InstantiateAsChild overloads all route through
 * FindPrefab and return null when the name does not resolve.
 */
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;

public class PrefabManagement : MonoBehaviour {
	
	public GameObject[] prefabList;
	
	public Dictionary<string, GameObject> dynamicList = new Dictionary<string, GameObject>();
	
	private static PrefabManagement s_mgr;
	
	public static PrefabManagement Instance
	{
		get {
			return s_mgr;
		}
		set {
			if (s_mgr == null)
			{
				s_mgr = value;
			}
		}
	}
	
	public int ManagedPrefabs = 0;
	
	public GameObject FindPrefab(string name) {
		// Unlike the material cache, a null cache is rebuilt here, so lookups keep loading even
		// after OnDisable.
		if(dynamicList == null)
		{
			ResetDynamicPrefabList( );
		}
		
		if (dynamicList != null)
		{
			GameObject go;
			
			if (dynamicList.TryGetValue( name, out go ))
			{
				return go;
			}
			
			go = null;
			
			Database BuildPrefabs = BuildConfiguration.DB.GetSubDB("buildconfig/ResourceManager/Prefabs", false);
			
			if(BuildPrefabs != null)
			{
				// An explicit name-to-path entry in the database takes priority over the folder
				// search.
				if( BuildPrefabs.HasString(name ) )
				{
					go = Resources.Load(BuildPrefabs.GetStringValue(name,string.Empty), typeof(GameObject)) as GameObject;
				}

				int folderIndex = 0;
				
				// Folder keys are read as folder0, folder1 and so on, stopping at the first
				// missing index; with folder0 = "a" and folder1 = "b", it tries "a/name", then
				// "b/name".
				while (go == null && BuildPrefabs.HasString("folder" + folderIndex)) {
					go = Resources.Load(BuildPrefabs.GetStringValue("folder"+folderIndex,string.Empty) + "/" + name, typeof(GameObject)) as GameObject;
					folderIndex++;
				}
			}
			
			if (go == null) {
				go = Resources.Load(name, typeof(GameObject)) as GameObject;
			}
			if (go == null) {
				go = Resources.Load("prefabs/" + name, typeof(GameObject)) as GameObject;
			}
			
			if (go != null)
			{
				dynamicList.Add( name, go );
				ManagedPrefabs = dynamicList.Count;
				return go;
			}
		}
		
		// Catches prefabList entries whose names differ only in case, since the cache was seeded
		// with exact names.
		if (prefabList != null)
		{
			name = name.ToLower();
			
			foreach(GameObject go in prefabList)
			{
				if (go == null) continue;
				
				if (go.name.ToLower() == name) {
					return go;
				}
			}
		}
		return null;
	}
	
	public void ResetDynamicMaterialList()
	{
		// Clear out any dynamically added stuff.
		dynamicList = new Dictionary<string, GameObject> ();
		
		// The empty catch skips entries that throw, such as repeated names or null slots, so the
		// first entry with a given name wins.
		for (int i = 0; i < prefabList.Length; i++)
		{
			try
			{
				dynamicList.Add (prefabList [i].name, prefabList [i]);
			}
			catch
			{
			}
		}
		
		ManagedPrefabs = dynamicList.Count;
		
		Resources.UnloadUnusedAssets ();
	}
	
	public void ResetDynamicPrefabList()
	{
		// Clear out any dynamically added stuff.
		dynamicList = new Dictionary<string, GameObject> ();
		
		for (int i = 0; i < prefabList.Length; i++)
		{
			try
			{
				dynamicList.Add (prefabList [i].name, prefabList [i]);
			}
			catch
			{
			}
		}
		
		ManagedPrefabs = dynamicList.Count;
		
		Resources.UnloadUnusedAssets ();
	}

	void OnEnable()
	{
		ResetDynamicPrefabList();
	}
	
	void OnDisable()
	{
		dynamicList = null;
		
		Resources.UnloadUnusedAssets ();
	}
	
	public GameObject InstantiateAsChild( string name, Vector3 pos, GameObject parent )
	{
		GameObject prefab = FindPrefab( name );
		
		if (prefab == null)
			return null;
		
		// The prefab's own rotation becomes the local rotation under the parent; the second lookup
		// is a cache hit.
		return InstantiateAsChild( name, pos, prefab.transform.rotation, parent );
	}

	public GameObject Instantiate( string name, Vector3 pos )
	{
		GameObject prefab = FindPrefab( name );
		
		if (prefab == null)
			return null;
		
		return (GameObject)MonoBehaviour.Instantiate( prefab, pos, prefab.transform.rotation );
	}

	public GameObject Instantiate( string name, Vector3 pos, Quaternion rotation )
	{
		GameObject prefab = FindPrefab( name );
		
		if (prefab == null)
			return null;
		
		return (GameObject)MonoBehaviour.Instantiate( prefab, pos, rotation );
	}

	public GameObject InstantiateAsChild( string name, Vector3 localPos, Quaternion localRotation, GameObject parent )
	{
		// Spawned at the origin with no rotation, then reparented; the local values below
		// overwrite the pose, so localPos and localRotation are relative to the parent, which must
		// be non-null.
		GameObject go = Instantiate( name, Vector3.zero, Quaternion.identity );
		
		if (go == null)
			return null;
		
		go.transform.parent = parent.transform;
		
		
		go.transform.localPosition = localPos;
		go.transform.localRotation = localRotation;
		
		return go;
	}

	void Awake()
	{
		s_mgr = this;
	}
}

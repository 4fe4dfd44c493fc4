/*
 * Loads Material assets from Resources by name and caches them in a dictionary, so each name is
 * loaded once while the component is enabled. FindMaterial checks the cache first, calls
 * FindMaterialOnce on a miss and stores only non-null results. After OnDisable sets the cache to
 * null, lookups stop loading and do a case-insensitive scan of materialList instead.
 */
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;

public class MaterialManagement : MonoBehaviour {

	public Material[] materialList;

	public Dictionary<string, Material> dynamicList = new Dictionary<string, Material>();

	/// <summary>
	/// Awake assigns this directly, so the last instance to wake is the one used; the Instance
	/// setter only fills an empty slot.
	/// </summary>
	private static MaterialManagement s_mgr;

	public static MaterialManagement Instance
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

	public int ManagedMaterials = 0;

	/// <summary>
	/// Tries the Resources root, then four subfolders in a fixed order, and returns the first hit
	/// or null.
	/// </summary>
	public Material FindMaterialOnce(string name)
	{
		Material mat = Resources.Load (name, typeof(Material)) as Material;
		
		if (mat == null) {
			mat = Resources.Load ("achievements/" + name, typeof(Material)) as Material;
		}
		if (mat == null) {
			mat = Resources.Load ("objectives/" + name, typeof(Material)) as Material;
		}
		if (mat == null) {
			mat = Resources.Load ("metagame/" + name, typeof(Material)) as Material;
		}
		if (mat == null) {
			mat = Resources.Load ("materials/" + name, typeof(Material)) as Material;
		}

		return mat;
	}

	public Material FindMaterial(string name) {
		if (dynamicList != null)
		{
			Material mat = null;
			// Cache keys are matched exactly, so "Gold" and "gold" are cached separately.
			if (dynamicList.TryGetValue( name, out mat ))
				return mat;

			mat = FindMaterialOnce(name);
			if (mat != null)
			{
				dynamicList.Add( name, mat );
				ManagedMaterials = dynamicList.Count;
			}

			return mat;
		}
		else if (materialList != null)
		{
			name = name.ToLower();
			
			foreach(Material m in materialList)
			{
				if (m == null) continue;
				
				if (m.name.ToLower() == name) {
					return m;
				}
			}
		}

		return null;
	}
	
	/// <summary>
	/// Seeds the cache with every materialList entry by name; Add throws on a repeated name, so
	/// names must be unique.
	/// </summary>
	public void ResetDynamicMaterialList()
	{
		// Clear out any dynamically added stuff.
		dynamicList = new Dictionary<string, Material> ();

		for (int i = 0; i < materialList.Length; i++)
		{
			dynamicList.Add (materialList [i].name, materialList [i]);
		}

		ManagedMaterials = dynamicList.Count;
		
		Resources.UnloadUnusedAssets ();
	}

	
	void OnEnable()
	{
		dynamicList = new Dictionary<string, Material> ();
	}

	void OnDisable()
	{
		dynamicList = null;
		
		Resources.UnloadUnusedAssets ();
	}

	void Awake()
	{
		s_mgr = this;
	}
}

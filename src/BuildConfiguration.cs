using UnityEngine;

// Settings of the build, such as buildconfig/ResourceManager/Prefabs (prefab names and folderN entries to Resources paths)
public static class BuildConfiguration
{
	private static Database db = new Database();

	public static Database DB
	{
		get { return db; }
	}
}

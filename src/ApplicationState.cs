using UnityEngine;

// The edition this build is: free-to-play
public static class ApplicationState
{
	public static bool IsFreeToPlay
	{
		get { return true; }
	}

	public static bool IsPremium
	{
		get { return false; }
	}

	public static bool IsFreemium
	{
		get { return false; }
	}

	public static bool IsDemoBuild
	{
		get { return false; }
	}

	public static bool IsGameFree
	{
		get { return false; }
	}

	public static bool IsPreRelease
	{
		get { return false; }
	}

	public static bool IsDebugBuild
	{
		get { return false; }
	}

	// Version and build come from the game assembly's version
	public static string VersionNumber
	{
		get
		{
			System.Version v = typeof(ApplicationState).Assembly.GetName().Version;
			return v.Major + "." + v.Minor;
		}
	}

	public static int BuildNumber
	{
		get { return typeof(ApplicationState).Assembly.GetName().Version.Build; }
	}

	// A free-to-play build does not expire
	public static string Expires
	{
		get { return string.Empty; }
	}
}

/*
 * Keeps a lazily created single list that each AchievementItem joins from its constructor, and
 * forwards award and progress events to at most one pair of callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// All achievements, and who hears when one is awarded or counts on.
public class AchievementManager
{
	static AchievementManager s_inst = null;

	List<AchievementItem> achievements = new List<AchievementItem>();
	Action<AchievementItem> awardedCallback = null;
	Action<AchievementItem> progressCallback = null;

	public static AchievementManager Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new AchievementManager();
			return s_inst;
		}
	}

	/// <summary>
	/// Replaces any earlier pair; passing null silences that event.
	/// </summary>
	public void RegisterCallbacks(Action<AchievementItem> awarded, Action<AchievementItem> progress)
	{
		awardedCallback = awarded;
		progressCallback = progress;
	}

	public void EnumerateAchievements(Action<AchievementItem> callback)
	{
		// Iterates a copy, so a callback that creates a new achievement does not break the loop.
		foreach (AchievementItem item in achievements.ToArray())
			callback(item);
	}

	public int GetCompletedAchievements()
	{
		int count = 0;
		foreach (AchievementItem item in achievements)
		{
			if (item.IsAwarded)
				count++;
		}
		return count;
	}

	public int GetNumAchievements()
	{
		return achievements.Count;
	}

	internal void AddAchievement(AchievementItem item)
	{
		achievements.Add(item);
	}

	/// <summary>
	/// With no callback registered, the award is still stored in the save; only the notice is
	/// dropped.
	/// </summary>
	internal void NotifyAwarded(AchievementItem item)
	{
		if (awardedCallback != null)
			awardedCallback(item);
	}

	internal void NotifyProgress(AchievementItem item)
	{
		if (progressCallback != null)
			progressCallback(item);
	}
}

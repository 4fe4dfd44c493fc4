using UnityEngine;
using System;
using System.Collections.Generic;

// All objectives in the order they were added, and the active ones in the order they were given out.
public class MissionManager
{
	static MissionManager s_inst = null;

	const char c_Separator = ',';

	List<MissionItem> missions = new List<MissionItem>();
	List<MissionItem> activeMissions = new List<MissionItem>();
	Action<MissionItem> awardCallback = null;
	Action allMissionsCallback = null;

	public static MissionManager Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new MissionManager();
			return s_inst;
		}
	}

	public MissionItem AddMission(MissionItem item)
	{
		missions.Add(item);
		return item;
	}

	public void RegisterAwardNotification(Action<MissionItem> callback)
	{
		awardCallback = callback;
	}

	public void RegisterAllMissionsNotification(Action callback)
	{
		allMissionsCallback = callback;
	}

	// The titles of the active objectives, in order
	public string ActiveMissionState
	{
		get
		{
			string[] titles = new string[activeMissions.Count];
			for (int i = 0; i < titles.Length; i++)
				titles[i] = activeMissions[i].Title;
			return string.Join(c_Separator.ToString(), titles);
		}
		set
		{
			foreach (MissionItem item in activeMissions.ToArray())
				item.IsActive = false;

			if (string.IsNullOrEmpty(value))
				return;

			foreach (string title in value.Split(c_Separator))
			{
				MissionItem item = FindMission(title.Trim());
				if (item != null)
					item.IsActive = true;
			}
		}
	}

	MissionItem FindMission(string title)
	{
		foreach (MissionItem item in missions)
		{
			if (string.Equals(item.Title, title, StringComparison.OrdinalIgnoreCase))
				return item;
		}
		return null;
	}

	// The first objective, in the order added, that is not active nor completed, whose prerequisite is done and that may activate
	public MissionItem GetNextMission()
	{
		foreach (MissionItem item in missions)
		{
			if (!item.IsActive && !item.IsCompleted && item.IsDependencyMet && item.IsOkToActivate)
				return item;
		}
		return null;
	}

	public int GetNumActiveMissions()
	{
		return activeMissions.Count;
	}

	// Tops the active list up to count; the new objectives wait on hold when asked
	public void UpdateActiveMissionList(int count, bool holdNewMissions)
	{
		while (activeMissions.Count < count)
		{
			MissionItem item = GetNextMission();
			if (item == null)
				break;

			item.IsActive = true;
			item.IsOnHold = holdNewMissions;
		}
	}

	// The callback returns false to stop
	public void EnumerateActiveMissions(Func<MissionItem, bool> callback)
	{
		foreach (MissionItem item in activeMissions.ToArray())
		{
			if (!callback(item))
				return;
		}
	}

	public void DumpActiveMissions()
	{
		Utils.Log("Active missions: " + activeMissions.Count);
		foreach (MissionItem item in activeMissions)
			Utils.Log("  " + item.Title + " " + item.ProgressCount + "/" + item.MaxCount + (item.IsOnHold ? " on hold" : string.Empty) + (item.IsCompleted ? " completed" : string.Empty));
	}

	public void ResetAllMissions()
	{
		foreach (MissionItem item in missions)
		{
			if (item.IsOkToReset)
				item.Reset();
		}
	}

	internal void NotifyActiveChanged(MissionItem item)
	{
		if (item.IsActive)
			activeMissions.Add(item);
		else
			activeMissions.Remove(item);
	}

	internal void NotifyMissionCompleted(MissionItem item)
	{
		if (awardCallback != null)
			awardCallback(item);

		foreach (MissionItem m in missions)
		{
			if (!m.IsCompleted)
				return;
		}

		if (allMissionsCallback != null)
			allMissionsCallback();
	}
}

using UnityEngine;
using System;

// One objective. Its progress and hold state are kept in the given database under keys that start with its title.
// Progress only moves while the objective is active and not on hold; once completed it only goes back when it is ok to reset.
public class MissionItem
{
	public enum DifficultyType
	{
		Beginner,
		Medium,
		Hard
	}

	const string c_Progress = "Progress";
	const string c_OnHold = "OnHold";

	Database db;
	string title;
	Material image;
	int startCount;
	int maxCount;
	DifficultyType difficulty;
	MissionItem dependency;
	Action<MissionItem> completedCallback;
	bool isActive = false;
	bool isOkToActivate = true;
	bool isOkToReset = true;
	bool isSingleLevelMission = false;

	public MissionItem(Database db, string title, Material image, int count, int max, DifficultyType difficulty)
		: this(db, title, image, count, max, difficulty, null, null)
	{
	}

	public MissionItem(Database db, string title, Material image, int count, int max, DifficultyType difficulty, MissionItem dependency)
		: this(db, title, image, count, max, difficulty, dependency, null)
	{
	}

	public MissionItem(Database db, string title, Material image, int count, int max, DifficultyType difficulty, MissionItem dependency, Action<MissionItem> completed)
	{
		this.db = db;
		this.title = title;
		this.image = image;
		this.startCount = count;
		this.maxCount = max;
		this.difficulty = difficulty;
		this.dependency = dependency;
		this.completedCallback = completed;
	}

	public string Title
	{
		get { return title; }
	}

	public Material Image
	{
		get { return image; }
	}

	public DifficultyType Difficulty
	{
		get { return difficulty; }
	}

	public int MaxCount
	{
		get { return maxCount; }
	}

	// The prerequisite is done (or there is none)
	internal bool IsDependencyMet
	{
		get { return dependency == null || dependency.IsCompleted; }
	}

	public int ProgressCount
	{
		get
		{
			return db.GetIntValue(title + c_Progress, startCount);
		}
		set
		{
			int current = ProgressCount;
			value = Mathf.Clamp(value, 0, maxCount);

			if (!isActive || IsOnHold || value == current)
				return;

			if (IsCompleted && (value > current || !isOkToReset))
				return;

			db.SetIntValue(title + c_Progress, value);

			if (IsCompleted)
			{
				Utils.Log("Mission " + title + " completed");
				if (completedCallback != null)
					completedCallback(this);
				MissionManager.Instance.NotifyMissionCompleted(this);
			}
		}
	}

	public void Incr()
	{
		ProgressCount++;
	}

	public bool IsCompleted
	{
		get { return ProgressCount >= maxCount; }
	}

	public bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			if (isActive == value)
				return;

			isActive = value;
			MissionManager.Instance.NotifyActiveChanged(this);
		}
	}

	// A new objective waits on hold until the next level starts
	public bool IsOnHold
	{
		get { return db.GetBoolValue(title + c_OnHold, false); }
		set { db.SetBoolValue(title + c_OnHold, value); }
	}

	public virtual bool IsOkToActivate
	{
		get { return isOkToActivate; }
		set { isOkToActivate = value; }
	}

	public bool IsOkToReset
	{
		get { return isOkToReset; }
		set { isOkToReset = value; }
	}

	// Its count starts over with each level, so between levels only completion is worth showing
	public bool IsSingleLevelMission
	{
		get { return isSingleLevelMission; }
		set { isSingleLevelMission = value; }
	}

	internal void Reset()
	{
		IsActive = false;
		IsOnHold = false;
		db.SetIntValue(title + c_Progress, startCount);
	}
}

using UnityEngine;

// One objective slot: its text with what is left to do, and its image.
public class MissionViewer : MonoBehaviour
{
	public LocalizeText text;
	public GameObject image;
	public GameObject checkmarkImage;
	// The slot's place among the active objectives
	public int missionID;
	public MissionItem item;

	void Start()
	{
		InitMissionViewer();
	}

	// Takes the active objective of this slot when it has none yet, and shows it without the checkmark
	public void InitMissionViewer()
	{
		if (checkmarkImage != null)
			checkmarkImage.SetActive(false);

		if (item == null)
		{
			int index = 0;
			MissionManager.Instance.EnumerateActiveMissions(delegate(MissionItem active) {
				if (index++ == missionID)
				{
					item = active;
					return false;
				}
				return true;
			});
		}

		SetupMissionItem(item);
	}

	public void SetupMissionItem(MissionItem item)
	{
		this.item = item;

		if (item == null)
		{
			text.CustomParser = null;
			text.SetTextID("missionnomission");
			return;
		}

		if (image != null)
			image.GetComponent<Renderer>().material = item.Image;

		text.CustomParser = new StringFormatter.ParseString(ParseString);
		text.SetTextID("%missiontext%");
	}

	private string ParseString(ref string key)
	{
		switch (key)
		{
		case "%missiontext%":
			string result = Localize.GetString(item.Title);
			if (item.MaxCount > 1 && !item.IsCompleted && !item.IsSingleLevelMission)
				result += Localize.GetCustomFormattedString("missionprogress", null, new StringFormatter.ParseString(ParseString));
			return result;
		case "%missionprogressremain%":
			return Localize.FormatInt(item.MaxCount - item.ProgressCount);
		}
		return null;
	}
}

using UnityEngine;
using System.Collections.Generic;

// The tutorials in the order added, and the current one.
public class TutorialManager
{
	static TutorialManager s_inst = null;

	List<TutorialItem> items = new List<TutorialItem>();
	int current = 0;

	public static TutorialManager Instance
	{
		get
		{
			if (s_inst == null)
				s_inst = new TutorialManager();
			return s_inst;
		}
	}

	public TutorialItem AddTutorialItem(TutorialItem item)
	{
		items.Add(item);
		return item;
	}

	// Every tutorial is completed
	public bool IsDone
	{
		get { return current >= items.Count; }
	}

	public TutorialItem GetCurrent()
	{
		return IsDone ? null : items[current];
	}

	// Moves to the first tutorial not completed that may show now, else to the first one not completed.
	// The one on screen stays current until its pop-up closes.
	public void FindNextItem()
	{
		if (!IsDone && items[current].IsShowing)
			return;

		int next = -1;
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].IsCompleted)
				continue;

			if (items[i].IsOkToShow)
			{
				next = i;
				break;
			}

			if (next < 0)
				next = i;
		}

		current = next < 0 ? items.Count : next;
	}

	// Every tutorial is to be shown again
	public void Reset()
	{
		foreach (TutorialItem item in items)
		{
			item.IsShowing = false;
			item.IsCompleted = false;
		}
		current = 0;
	}
}

using UnityEngine;

// The tutorial pop-up: the tutorial's text and image, and an arrow at each place it points to.
// Closing it completes the tutorial; it closes by itself once the tutorial is completed, or may no longer show (then it
// waits to show again).
public class TutorialNotification : MonoBehaviour
{
	public LocalizeText text;
	public GameObject image;
	public GameObject arrowPrefab;

	private TutorialItem item;

	public void SetTutorialInfo(TutorialItem item)
	{
		this.item = item;

		BRAVONORTutorials.BRAVONORTutorial tutorial = item as BRAVONORTutorials.BRAVONORTutorial;
		if (tutorial != null)
		{
			text.SetTextID(tutorial.title);

			if (image != null)
				image.GetComponent<Renderer>().material = tutorial.image;

			foreach (ArrowPoint.TargetLocation target in tutorial.targets)
			{
				// Targets of None and a missing arrow prefab make no arrow.
				if (target == ArrowPoint.TargetLocation.None || arrowPrefab == null)
					continue;

				// the arrows go with the pop-up
				GameObject arrow = Utils.InstantiateAsChild(arrowPrefab, Vector3.zero, gameObject);
				arrow.GetComponent<ArrowPoint>().location = target;
			}
		}

		// Called for any item; only a BRAVONORTutorial fills the text, image and arrows.
		item.NotifyStartShowing();
	}

	public void DismissNotification()
	{
		if (item != null)
		{
			item.IsCompleted = true;
			item.IsShowing = false;
			item.NotifyHide();
			// Cleared so a second dismissal only destroys the pop-up.
			item = null;
		}

		Destroy(gameObject);
	}

	void Update()
	{
		if (item != null && (item.IsCompleted || !item.IsOkToShow))
		{
			// one that may no longer show is put off, not completed
			if (!item.IsCompleted)
			{
				item.IsShowing = false;
				item.NotifyHide();
				item = null;
			}
			DismissNotification();
		}
	}
}

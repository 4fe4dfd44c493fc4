using UnityEngine;

public class SlideCounter : MonoBehaviour {
	public enum Counter : int{Bombs, Lightning, Hourglass, Fire, Wildcard};
	public Counter counterType = Counter.Bombs;
	public Vector3 inPosition = new Vector3(0,0,0);
	public Vector3 outPosition = new Vector3(0,0,0);

    private Timers.LerpVector slider = null;

    void Start()
	{
		lastOut = !IsSliderOut;				// run transition the first time through sync'd to target state, no slide
        slider = new Timers.LerpVector(inPosition, outPosition, 1);
        slider.Source = Timers.TimeSource.RealTime;
		gameObject.transform.localPosition = (IsSliderOut) ? outPosition : inPosition;
		slider.StartTimer();
	}

	private bool IsSliderOut {
		get {
			return true;
		}
	}

	private bool lastOut;

	void Update()
	{
		if (slider == null) return;

		// check for changes and initiate state machine
		if (lastOut != IsSliderOut) {
			lastOut = IsSliderOut;
            slider.SetTimerDirection(lastOut ? Timers.TimeDirection.Forward : Timers.TimeDirection.Reverse);
			slider.StartTimer();
		}

		if (slider.IsDone) {
			// snap to target; saves cycles
			gameObject.transform.localPosition = (IsSliderOut) ? outPosition : inPosition;
		} else {
			// move the images appropriately
			gameObject.transform.localPosition = slider.Position;
        }
	}
}

/*
 * Keeps one background instance under parent. Start picks it from the puzzle image index in
 * GameDB, and setting isBackgroundOverride makes the next Update swap to backgroundOverride and
 * clear the flag.
 */
using UnityEngine;

public class ChooseBackground : MonoBehaviour
{
    public GameObject[] backgroundSelection;
    public GameObject parent;
    public GameObject currentBackground;

    public int backgroundOverride;
    public bool isBackgroundOverride;

	public void SelectBackground( int index )
	{
		// The old instance is destroyed before the new one is created, so this component leaves at
		// most one background under parent.
		if ( currentBackground )
		{
			GameObject.DestroyObject( currentBackground );
		}
        
        if (null != backgroundSelection)
		if (null != backgroundSelection[index])
		{
			currentBackground = (GameObject)GameObject.Instantiate( backgroundSelection[index] );
	
			if ( currentBackground )
			{
				// Resetting local position and scale after reparenting puts the copy at the
				// parent's origin at unit scale.
				currentBackground.transform.parent = parent.transform;
				currentBackground.transform.localPosition = Vector3.zero;
				currentBackground.transform.localScale = Vector3.one;
			}
		}
	}    

	void Start ()
    {
        SelectBackground(GameDB.Instance.GetPuzzleImageIndex);
    }

    void Update ()
    {
        if (isBackgroundOverride)
        {
            SelectBackground(backgroundOverride);
            isBackgroundOverride = false;
        }
    }
}

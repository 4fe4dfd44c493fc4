using UnityEngine;

/** A push button that stays on or off: while ClickState is on it keeps its pressed look and shows its selected highlight. */
public class StateButton : PushButton
{
    private bool clickState = false;

    public bool ClickState
    {
        get { return clickState; }
        set
        {
            clickState = value;
            if (selectedHighlightObject != null)
            {
                selectedHighlightObject.SetActive(clickState);
            }
            MaterialChange();
        }
    }

    public override void MaterialChange()
    {
        base.MaterialChange();
        if (Active && clickState && PressMaterial && GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().sharedMaterial = PressMaterial;
        }
    }

    public override void DoButtonAction()
    {
        ClickState = !ClickState;
        base.DoButtonAction();
    }
}

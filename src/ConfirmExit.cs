using UnityEngine;

/** The dialog that asks before leaving a game: SetExitButton shows the confirm button and question for the kind of exit. */
public class ConfirmExit : MonoBehaviour
{
    public enum State
    {
        Exit,
        Restart
    }

    public State state = State.Exit;
    public GameObject exitButton;
    public GameObject restartButton;
    public LocalizeText message;

    public void SetExitButton(State s)
    {
        state = s;
        if (exitButton != null)
        {
            exitButton.SetActive(state == State.Exit);
        }
        if (restartButton != null)
        {
            restartButton.SetActive(state == State.Restart);
        }
        if (message != null)
        {
            message.SetTextID(state == State.Restart ? "confirmrestart" : "confirmexit", string.Empty);
        }
    }

    void Start()
    {
        SetExitButton(state);
    }
}

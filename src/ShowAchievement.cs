/*
 * Animates an achievement or mission banner. Either Begin method sets the localized title, plays
 * the sound and sets the icon material. Start and Update then drive a slide timer through a 0.5 s
 * In phase, a 2 s Pause and a 0.5 s Out phase, and the object is destroyed at the end.
 */
using UnityEngine;

public class ShowAchievement : MonoBehaviour
{
    public LocalizeText text;
    public GameObject sprite;

    private Timers.Interval slide = new Timers.Interval(0.5f);

    public void BeginShowAchievement(AchievementItem item)
    {
        text.SetTextID(item.Title, string.Empty);
        GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ShowAchievement, 1.0f, AudioManager.AudioPriority.High);
        // Only progressive achievements supply an icon; for other items the sprite keeps its
        // current material.
        AchievementItemProgressive progressive = item as AchievementItemProgressive;
        if (progressive != null)
        {
            sprite.GetComponent<Renderer>().material = progressive.GetAchievementImage(AchievementItemProgressive.ImageType.Icon);
        }
    }
    public void BeginShowMission(MissionItem item)
    {
        text.SetTextID(item.Title, string.Empty);
        GameAudio.PlaySoundEffect(GameAudio.SoundEffect.ShowAchievement, 1.0f, AudioManager.AudioPriority.High);
        sprite.GetComponent<Renderer>().material = item.Image;
    }

    // Use this for initialization
    void Start()
    {
        slide.StartTimer(0.5f, Timers.State.In);
	    // The banner is parked at y -100 until Update applies the lerp.
	    gameObject.transform.localPosition = Vector3.down * 100.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if(slide.IsDoneWithState(Timers.State.In))
        {
            slide.StartTimer(2.0f, Timers.State.Pause);
        }
        if (slide.IsDoneWithState(Timers.State.Pause))
        {
            // The timer direction is reversed before the Out phase starts.
            slide.SetTimerDirection(Timers.TimeDirection.Reverse);
            slide.StartTimer(0.5f, Timers.State.Out);
        }
        if(slide.IsDoneWithState(Timers.State.Out))
        {
            DestroyObject(gameObject);
        }
        float portraitYLocation = -15.0f;
        switch(ScreenManager.GetDisplayStyle)
        {
            case ScreenManager.DisplayStyle.Portrait1610:
            case ScreenManager.DisplayStyle.Portrait169:
                portraitYLocation = -9.5f;
                break;
            case ScreenManager.DisplayStyle.Portrait32:
                portraitYLocation = -13.74f;
                break;
            case ScreenManager.DisplayStyle.Portrait43:
                portraitYLocation = -10.29f;
                break;
            default:
                break;
        }
        // Position follows slide.T between y -10 and 0, so T 0.5 gives y -5. During Pause the
        // banner stays where the In phase left it.
        Vector3 lerpValue = Vector3.Lerp(new Vector3(0.0f, -10.0f, -20.0f),
            new Vector3(0.0f, 0.0f, -20.0f), slide.T);
        if (slide.TimerState == Timers.State.In || slide.TimerState == Timers.State.Out)
        {
            gameObject.transform.localPosition = lerpValue;
        }
    }
}

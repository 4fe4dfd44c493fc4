/*
 * An animation step that plays one sound effect with the given volume and priority when it begins.
 * It keeps the base zero duration and done state, so it finishes at once.
 */
using UnityEngine;

public class MSA_PlayAudio : MultiStateAnimation.AnimationState
{
    public MSA_PlayAudio(GameAudio.SoundEffect effect, float volume, AudioManager.AudioPriority priority) : base()
    {
        this.effect = effect;
        this.volume = volume;
        this.priority = priority;
    }

    public override void BeginAnimation()
    {
        GameAudio.PlaySoundEffect(effect, volume, priority);
        base.BeginAnimation();
    }

    private GameAudio.SoundEffect effect;
    private float volume;
    private AudioManager.AudioPriority priority;
}

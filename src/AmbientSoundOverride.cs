/*
 * Registers the clip as the ambient override while enabled and passes null once disabled.
 */
using UnityEngine;

public class AmbientSoundOverride : MonoBehaviour
{
    public AudioClip clip;

    void OnEnable()
    {
        GameAudio.SetAmbientOverride(clip);
    }

    void OnDisable()
    {
        GameAudio.SetAmbientOverride(null);
    }
}

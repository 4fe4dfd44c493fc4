using UnityEngine;

/** Sits on the hidden GameAudio object and owns its AudioSources: a few channels for sound effects,
    the countdown loop and the ambient loop. */
public class AudioManager : MonoBehaviour
{
    public enum AudioPriority
    {
        Low,
        Normal,
        High
    }

    public int channelCount = 8;

    private AudioSource[] channels;
    private AudioPriority[] channelPriority;
    private int nextChannel = 0;
    private AudioSource countdown;
    private AudioSource ambient;

    /** Plays the clip on a free channel; when all are busy it takes the one playing the lowest priority sound
        that is not above this one, else the sound is dropped. */
    public void Play(AudioClip clip, float volume, AudioPriority priority)
    {
        if (channels == null)
        {
            channels = new AudioSource[channelCount];
            channelPriority = new AudioPriority[channelCount];
            for (int i = 0; i < channelCount; i++)
            {
                channels[i] = gameObject.AddComponent<AudioSource>();
            }
        }

        int found = -1;
        for (int n = 0; n < channelCount; n++)
        {
            int i = (nextChannel + n) % channelCount;
            if (!channels[i].isPlaying)
            {
                found = i;
                break;
            }
            if (channelPriority[i] <= priority && (found < 0 || channelPriority[i] < channelPriority[found]))
            {
                found = i;
            }
        }

        if (found < 0)
        {
            return;
        }

        nextChannel = (found + 1) % channelCount;
        channelPriority[found] = priority;
        channels[found].Stop();
        channels[found].clip = clip;
        channels[found].volume = volume;
        channels[found].Play();
    }

    /** Starts the countdown loop unless it is already running. */
    public void PlayCountdown(AudioClip clip, float volume)
    {
        if (countdown == null)
        {
            countdown = gameObject.AddComponent<AudioSource>();
            countdown.loop = true;
        }
        countdown.volume = volume;
        if (countdown.isPlaying)
        {
            return;
        }
        countdown.clip = clip;
        countdown.Play();
    }

    public void StopCountdown()
    {
        if (countdown != null && countdown.isPlaying)
        {
            countdown.Stop();
        }
    }

    /** Loops the ambient clip, or stops the ambient loop when clip is null. */
    public void PlayAmbient(AudioClip clip, float volume, bool enabled)
    {
        if (ambient == null)
        {
            ambient = gameObject.AddComponent<AudioSource>();
            ambient.loop = true;
        }
        ambient.Stop();
        ambient.clip = clip;
        ambient.volume = volume;
        if (clip != null && enabled)
        {
            ambient.Play();
        }
    }
}

using UnityEngine;

/** The game's sound front-end: plays each effect at the volume GameState's sound settings allow. */
public static class GameAudio
{
    public enum SoundEffect
    {
        AddInventory,
        BuildPuzzle,
        BuildPuzzleDone,
        ButtonPress,
        ChargePowerWheel,
        DragonDown,
        DragonUp,
        ExplodeMarble,
        Lightning,
        MarbleOnGlass,
        MarblesFillBowl,
        Match3,
        Match4,
        Match5,
        MatchBomb,
        MatchFire,
        MatchHourglass,
        MatchLightning,
        MatchPuzzle,
        MissionComplete,
        NewMission,
        NextMarbleSlide,
        PuzzleComplete,
        ShowAchievement,
        ShowColoredPuzzle,
        SwapMarbles,
        TimeCountDown,
        UseBomb,
        UseFire,
        UseHourglass,
        Wind,
        YouWinRace
    }

    private static AudioManager manager;
    private static AudioClip[] clips = new AudioClip[System.Enum.GetValues(typeof(SoundEffect)).Length];

    /** The hidden object that holds the AudioSources, created on first use and kept across scenes. */
    private static AudioManager Manager
    {
        get
        {
            if (manager == null)
            {
                GameObject go = new GameObject("GameAudio");
                Object.DontDestroyOnLoad(go);
                manager = go.AddComponent<AudioManager>();
            }
            return manager;
        }
    }

    // The sound files are not part of the project: each effect plays a blank clip of one second named after it.
    private static AudioClip GetClip(SoundEffect effect)
    {
        if (clips[(int)effect] == null)
        {
            clips[(int)effect] = AudioClip.Create(effect.ToString(), 44100, 1, 44100, false);
        }
        return clips[(int)effect];
    }

    public static void PlaySoundEffect(SoundEffect effect, float volume = 1f, AudioManager.AudioPriority priority = AudioManager.AudioPriority.Normal)
    {
        float fxVolume = 1f;
        if (GameState.Instance != null)
        {
            if (!GameState.Instance.IsSoundFXEnabled())
                return;
            fxVolume = GameState.Instance.GetFXVolume();
        }

        if (effect == SoundEffect.TimeCountDown)
        {
            // Called every frame while the time runs out: one loop until StopCountdownTimer
            Manager.PlayCountdown(GetClip(effect), volume * fxVolume);
            return;
        }

        Manager.Play(GetClip(effect), volume * fxVolume, priority);
    }

    public static void StopCountdownTimer()
    {
        if (manager != null)
        {
            manager.StopCountdown();
        }
    }

    /** Loops clip as the ambient sound (at the music settings); null ends the override. */
    public static void SetAmbientOverride(AudioClip clip)
    {
        if (clip == null && manager == null)
            return;

        float musicVolume = 1f;
        bool musicEnabled = true;
        if (GameState.Instance != null)
        {
            musicVolume = GameState.Instance.GetMusicVolume();
            musicEnabled = GameState.Instance.IsMusicEnabled();
        }
        Manager.PlayAmbient(clip, musicVolume, musicEnabled);
    }
}

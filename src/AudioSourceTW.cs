using UnityEngine;

/// <summary>
/// A sound or a piece of music on its own GameObject (made by SoundTW and MusicTW): an
/// AudioSource with delayed start, self-destruction after a time, volume fades, and a pause
/// volume. Timers run in game time; while the game is paused (timeScale 0) fades run in real
/// time, so music can still fade in and out under the pause menu. A paused sound (PauseVolume)
/// keeps its timers and fades until ResumeVolume. Sounds on a "Music" GameObject follow
/// MusicTW.Enable, others SoundTW.Enable: with the option off they do not play.
/// </summary>
public class AudioSourceTW : MonoBehaviour
{
    public AudioSource audioSource;

    float volume = 1f;

    bool paused;
    // Stopped because its option was switched off while it played.
    bool silenced;

    // A delayed PlayNew: pendingClip starts after playDelay seconds.
    bool playPending;
    float playDelay;
    AudioClip pendingClip;
    bool pendingLoop;

    // PlayAndDestroy: destroyed after destroyDelay seconds.
    bool destroyPending;
    float destroyDelay;

    // SetToOn / SetToOff: the volume moves from fadeFrom to fadeTo over fadeTime.
    bool fading;
    float fadeFrom, fadeTo, fadeTime, fadeElapsed;
    bool destroyAfterFade;

    float lastRealTime;

    void Awake()
    {
        if (audioSource == null)
            audioSource = gameObject.AddComponent<AudioSource>();
        lastRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>Stops what plays now and plays clip.</summary>
    public void PlayNew(AudioClip clip, bool loop)
    {
        playPending = false;
        audioSource.Stop();
        audioSource.clip = clip;
        audioSource.loop = loop;
        if (SwitchedOn)
            audioSource.Play();
    }

    /// <summary>
    /// Plays clip after delay seconds (what plays now goes on until then: a start sound followed
    /// by its loop).
    /// </summary>
    public void PlayNew(AudioClip clip, bool loop, float delay)
    {
        if (delay <= 0f)
        {
            PlayNew(clip, loop);
            return;
        }
        pendingClip = clip;
        pendingLoop = loop;
        playDelay = delay;
        playPending = true;
    }

    /// <summary>Plays clip and destroys this sound after time seconds.</summary>
    public void PlayAndDestroy(AudioClip clip, bool loop, float time)
    {
        PlayNew(clip, loop);
        destroyDelay = time;
        destroyPending = true;
    }

    public void PlayAndDestroy(AudioClip clip, float time)
    {
        PlayAndDestroy(clip, false, time);
    }

    public void SetVolume(float value)
    {
        volume = value;
        if (!paused)
            audioSource.volume = value;
    }

    /// <summary>Fades the volume from where it is to volume over fadeTime seconds.</summary>
    public void SetToOn(float fadeTime, float volume)
    {
        StartFade(volume, fadeTime, false);
    }

    /// <summary>Fades the volume to 0 over fadeTime seconds, then destroys this sound.</summary>
    public void SetToOff(float fadeTime)
    {
        StartFade(0f, fadeTime, true);
    }

    /// <summary>Silences the sound (game paused); its timers and fades wait.</summary>
    public void PauseVolume()
    {
        paused = true;
        audioSource.volume = 0f;
    }

    public void ResumeVolume()
    {
        paused = false;
        audioSource.volume = volume;
    }

    public void Destroy()
    {
        audioSource.Stop();
        GameObject.Destroy(gameObject);
    }

    void StartFade(float to, float time, bool destroyAtEnd)
    {
        fadeFrom = volume;
        fadeTo = to;
        fadeTime = time;
        fadeElapsed = 0f;
        destroyAfterFade = destroyAtEnd;
        fading = true;
        if (time <= 0f)
            StepFade(0f);
    }

    bool SwitchedOn
    {
        get { return gameObject.tag == "Music" ? MusicTW.Enable : SoundTW.Enable; }
    }

    void Update()
    {
        float real = Time.realtimeSinceStartup;
        float realDelta = real - lastRealTime;
        lastRealTime = real;
        if (paused)
            return;
        // The option switched off while playing: silent until it is on again (a loop goes on then).
        if (!SwitchedOn)
        {
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
                silenced = true;
            }
        }
        else if (silenced)
        {
            silenced = false;
            if (audioSource.loop)
                audioSource.Play();
        }

        float delta = Time.deltaTime;
        if (playPending)
        {
            playDelay -= delta;
            if (playDelay <= 0f)
                PlayNew(pendingClip, pendingLoop);
        }
        if (fading)
            StepFade(Time.timeScale > 0f ? delta : realDelta);
        if (destroyPending)
        {
            destroyDelay -= delta;
            if (destroyDelay <= 0f)
            {
                destroyPending = false;
                Destroy();
            }
        }
    }

    void StepFade(float delta)
    {
        fadeElapsed += delta;
        float t = fadeTime > 0f ? Mathf.Clamp01(fadeElapsed / fadeTime) : 1f;
        SetVolume(Mathf.Lerp(fadeFrom, fadeTo, t));
        if (t >= 1f)
        {
            fading = false;
            if (destroyAfterFade)
                Destroy();
        }
    }
}

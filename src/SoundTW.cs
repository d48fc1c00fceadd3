/*
 * Creates sound effects as child objects of a shared parent placed at TeslaScript's position, but
 * only while Enable is true; otherwise CreateSound returns null. Each sound gets its own object
 * tagged "Sound" with an AudioSourceTW. ClearAllSounds destroys the parent together with every
 * sound under it and makes a new one. Pause finds sounds by tag across the whole scene, while
 * Resume only looks under the parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundTW
{
    static List<AudioSourceTW> listSources = new List<AudioSourceTW>();
    static List<AudioSourceTW> disableSources = new List<AudioSourceTW>();
    static GameObject parent = new GameObject("ParentSound");
    static bool work = false;

    public static bool Enable
    {
        get { return work; }
        set { work = value; }
    }

    /// <summary>
    /// Runs on the first use of the class, so TeslaScript.instance must already be set.
    /// </summary>
    static SoundTW()
    {
        parent.transform.position = TeslaScript.instance.transform.position;
    }

    public static AudioSourceTW CreateSound(AudioClip clip, bool isLoop)
    {
        // A destroyTime of -1 means the sound is not set to be destroyed automatically.
        return CreateSound(clip, isLoop, -1f);
    }

    public static AudioSourceTW CreateSound(AudioClip clip, bool isLoop, float destroyTime, float volume)
    {
        if (Enable)
        {
            GameObject go = new GameObject(clip.name);
            go.tag = "Sound";
            go.transform.position = parent.transform.position;
            go.transform.parent = parent.transform;
            AudioSourceTW audioSourceTw = go.AddComponent<AudioSourceTW>();
            // Any positive destroyTime hands destruction to PlayAndDestroy. Zero or a negative
            // value plays with no timed destruction.
            if (destroyTime > 0f)
            {
                audioSourceTw.PlayAndDestroy(clip, isLoop, destroyTime);
            }
            else
            {
                audioSourceTw.PlayNew(clip, isLoop);
            }
            // The volume is set after playback has started.
            audioSourceTw.SetVolume(volume);
            AddSource(audioSourceTw);
            return audioSourceTw;
        }

        return null;
    }

    public static AudioSourceTW CreateSound(AudioClip clip, bool isLoop, float destroyTime)
    {
        return CreateSound(clip, isLoop, destroyTime, 1f);
    }

    public static void AddSource(AudioSourceTW sourceTW)
    {
    }

    public static void RemoveSource(AudioSourceTW sourceTW)
    {
    }

    /// <summary>
    /// Удаляет все звуковые эффекты со всех объектов.
    /// </summary>
    public static void ClearAllSounds()
    {
        if (parent != null)
            GameObject.Destroy(parent);
        parent = new GameObject("ParentSound");
        parent.transform.position = TeslaScript.instance.transform.position;
        listSources.Clear();
        disableSources.Clear();
    }

    ~SoundTW()
    {
        if (parent != null)
            GameObject.Destroy(parent);
    }

    public static void Pause()
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag("Sound");
        AudioSourceTW[] sound = new AudioSourceTW[go.Length];
        Debug.Log("length = " + sound.Length);
        for (int i = 0; i < sound.Length; i++)
        {
            // Every object tagged "Sound" must carry an AudioSourceTW for this call to succeed.
            sound[i] = go[i].GetComponent<AudioSourceTW>();
            sound[i].PauseVolume();
        }
    }

    public static void Resume()
    {
        // By default GetComponentsInChildren returns only active components, so sounds on inactive
        // objects are not resumed.
        AudioSourceTW[] sound = parent.GetComponentsInChildren<AudioSourceTW>();
        for (int i = 0; i < sound.Length; i++)
        {
            sound[i].ResumeVolume();
        }
    }
}

using UnityEngine;
using System.Collections.Generic;

public class MusicTW {

    static Dictionary<string, AudioClip> musicsList = new Dictionary<string, AudioClip>();
    static Dictionary<string, AudioSourceTW> playingNow = new Dictionary<string, AudioSourceTW>();
    static GameObject musicParent = new GameObject("MusicParent");
    static bool work;

    public static bool Enable
    {
        get { return work; }
        set { work = value; }
    }

    static MusicTW()
    {
        // Static field initialisers run before this constructor, so the parent already exists
        // here; TeslaScript.instance must be set before first use of MusicTW.
        musicParent.transform.position = TeslaScript.instance.transform.position;
        LoadMusicClips();
    }

    /// <summary>
    /// Начинает проигрывание одной из музыкальных композиций.
    /// </summary>
    /// <param name="musicName">Имя файла.</param>
    /// <returns>Источник музыки.</returns>
    public static AudioSourceTW PlayMusic(string musicName)
    {
        return PlayMusic(musicName, 0.7f);
    }

    /// <summary>
    /// Начинает проигрывание одной из музыкальных композиций.
    /// </summary>
    /// <param name="musicName">Имя файла.</param>
    /// <param name="volume">Громкость.</param>
    /// <returns>Источник музыки.</returns>
    public static AudioSourceTW PlayMusic(string musicName, float volume)
    {
        if (Enable)
        {
            // A name already playing or not loaded is ignored and yields null, so each name has at
            // most one live source.
            if (!playingNow.ContainsKey(musicName) && musicsList.ContainsKey(musicName))
            {
                GameObject musicGo = new GameObject(musicName);
                musicGo.transform.position = musicParent.transform.position;
                musicGo.transform.parent = musicParent.transform;
                musicGo.tag = "Music";
                AudioSourceTW audioSourceTW = musicGo.AddComponent<AudioSourceTW>();

                audioSourceTW.PlayNew(musicsList[musicName], true);
                audioSourceTW.SetVolume(volume);
                playingNow.Add(musicName, audioSourceTW);
                return audioSourceTW;
            }
        }

        return null;
    }

    /// <summary>
    /// Выключает проигрывание композиции.
    /// </summary>
    /// <param name="musicName">Имя файла с музыкой.</param>
    public static void StopMusic(string musicName)
    {
        StopMusic(musicName, 1f);
    }

    /// <summary>
    /// Выключает проигрывание композиции.
    /// </summary>
    /// <param name="musicName">Имя файла с музыкой.</param>
    /// <param name="time">Время, за которое композиция затухнет.</param>
    public static void StopMusic(string musicName, float time)
    {
        if (playingNow.ContainsKey(musicName))
        {
            // The source fades over the given time on its own, while the name is freed at once and
            // may be played again at once.
            playingNow[musicName].SetToOff(time);
            playingNow.Remove(musicName);
        }
    }

    /// <summary>
    /// Выключает проигрывание всех композиций, кроме данной.
    /// </summary>
    /// <param name="musicName">Имя файла с музыкой.</param>
    public static void StopAllMusicExcept(string musicName, float time)
    {
        if (playingNow.ContainsKey(musicName))
        {
            // Sized one less than the playing count because musicName is known to be among the
            // keys.
            string[] musicNames = new string[playingNow.Keys.Count - 1];
            int count = 0;
            foreach (string musicStr in playingNow.Keys)
            {
                if (musicStr != musicName)
                    musicNames[count++] = musicStr;
            }

            // Names are copied first because StopMusic removes from playingNow, which cannot
            // change while its keys are being enumerated.
            for (int i = 0; i < musicNames.Length; ++i)
            {
                StopMusic(musicNames[i], time);
            }

            musicNames = null;
        }
        else
        {
            // When the excepted name is not playing, nothing is spared.
            StopAllMusic(time);
        }
    }

    /// <summary>
    /// Выключает проигрывание всех композиций, кроме данной.
    /// </summary>
    /// <param name="musicName">Имя файла с музыкой.</param>
    public static void StopAllMusicExcept(string musicName)
    {
        StopAllMusicExcept(musicName, 1f);
    }

    /// <summary>
    /// Выключает проигрывание вообще всех композиций.
    /// </summary>
    public static void StopAllMusic(float time)
    {
        if (playingNow.Count > 0)
        {
            // Snapshot of keys for the same reason as in StopAllMusicExcept: StopMusic edits the
            // dictionary.
            string[] musicNames = new string[playingNow.Keys.Count];
            int count = 0;
            foreach (string musicStr in playingNow.Keys)
            {
                musicNames[count++] = musicStr;
            }

            for (int i = 0; i < musicNames.Length; ++i)
            {
                StopMusic(musicNames[i], time);
            }

            musicNames = null;
        }
    }

    /// <summary>
    /// Выключает проигрывание вообще всех композиций.
    /// </summary>
    public static void StopAllMusic()
    {
        StopAllMusic(1f);
    }

    /// <summary>
    /// Подгружает все аудиофайлы, необходимые для работы внутриигровой музыкальной системы.
    /// </summary>
    static void LoadMusicClips()
    {
        musicsList.Add("mainTheme", Resources.Load("Sounds/Music/soundtrack_main_theme") as AudioClip);
        musicsList.Add("transition", Resources.Load("Sounds/Music/menu_prepare_round_music") as AudioClip);
        musicsList.Add("pause", Resources.Load("Sounds/Music/menu_pause_music") as AudioClip);
        musicsList.Add("menuWin", Resources.Load("Sounds/Music/menu_win_music") as AudioClip);
        musicsList.Add("defeatBoss", Resources.Load("Sounds/Music/defeat_soundtrack") as AudioClip);
        musicsList.Add("bossFight", Resources.Load("Sounds/Music/boss_battle_soundtrack") as AudioClip);
    }

    /// <summary>
    /// Удаление всей музыки со всех объектов.
    /// </summary>
    public static void RemoveAllMusic()
    {
        // Destroying the parent also destroys every music object under it, so playingNow is
        // cleared to match.
        if (musicParent != null)
            GameObject.Destroy(musicParent);
        musicParent = new GameObject("MusicParent");
        musicParent.transform.position = TeslaScript.instance.transform.position;
        playingNow.Clear();
    }
}

/*
 * Plays sound effects and looping background music from a static key-to-clip table filled in
 * Awake. Volume and on/off settings are kept in PlayerPrefs. Effects use two AudioSources added in
 * Awake, and PlayBGM creates the music source on demand. Every settings setter calls CheckBGM, so
 * music volume follows changes right away.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static SoundManager Instance;
    public const string FileName = "SoundList";
    public const string Filter = "wav|mp3|ogg";
    static Hashtable Sounds = new Hashtable();
    static AudioSource AS = null;
    static AudioSource hitAS = null;
    static AudioSource BGMAS = null;

    public AudioClip[] sounds;
    public string[] keys;

    void Awake()
    {
        Instance = this;
        Init();
        // Awake must run before Play, which uses these sources.
        AS = gameObject.AddComponent<AudioSource>();
        hitAS = gameObject.AddComponent<AudioSource>();
    }

    public void Init()
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            Sounds[keys[i]] = sounds[i];
        }
    }

    /// <summary>
    /// 获取所有音频剪辑
    /// </summary>
    public static AudioClip[] GetAll()
    {
        AudioClip[] res = new AudioClip[Sounds.Count];
        int i = 0;
        foreach (AudioClip sound in Sounds.Values)
        {
            res[i++] = sound;
        }

        return res;
    }

    /// <summary>
    /// 获取音频剪辑
    /// </summary>
    /// <param name="key">ID</param>
    /// <returns>音频剪辑</returns>
    public static AudioClip Load(string key)
    {
        return (AudioClip)Sounds[key];
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="key">ID</param>
    public static void Play(string key,float pitch=1.0f)
    {
        if (SoundState && SoundValue>0)
        {
            // A key equal to string.Empty goes to hitAS, where setting the clip and calling Play
            // restarts that source. Other keys use PlayOneShot on AS, so they can overlap.
            if (key==string.Empty)
            {
                // SoundValue 0 to 10 maps to a volume of 0.0 to 1.0; for example, 7 gives 0.7.
                hitAS.volume = SoundValue/10.0f;
                hitAS.pitch = pitch;
                hitAS.clip = Load(key);
                hitAS.Play();
            }
            else
            {
                AS.volume = SoundValue / 10.0f;
                AS.pitch = pitch;
                AS.PlayOneShot(Load(key));
            }
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public static void PlayBGM()
    {
        // Creates the looping source only once; later calls do nothing until CloseBGM clears it.
        if (BGMAS==null)
        {
            BGMAS = Instance.gameObject.AddComponent<AudioSource>();
            BGMAS.clip = Load(string.Empty);
            BGMAS.loop = true;
            BGMAS.Play();
            CheckBGM();
        }
      
    }

    public static void CloseBGM()
    {
        DestroyImmediate(BGMAS);
        // Nulling the field lets the next PlayBGM build a new source.
        BGMAS = null;
    }

    public static void CheckBGM()
    {
        if (BGMAS!=null)
        {
            if (MusicState && SoundState && SoundValue>0)
            {
                // Music plays at 80% of the effect volume; for example, SoundValue 7 gives 0.56.
                // It is muted when either switch is off or the value is 0.
                BGMAS.volume = SoundValue / 10.0f *0.8f;
            }
            else
            {
                BGMAS.volume = 0.0f;
            }
        }
    }

    /// <summary>
    /// 声音大小
    /// </summary>
    public static int SoundValue
    {
        get
        {
            return PlayerPrefs.GetInt("SoundValue",10);
        }
        set
        {
            // Clamped to 0–10, so 15 is stored as 10; an unset value reads as 10.
            PlayerPrefs.SetInt("SoundValue", Mathf.Clamp(value, 0, 10));
            CheckBGM();
        }
    }

    /// <summary>
    /// 游戏是否有声音
    /// </summary>
    public static bool SoundState
    {
        get
        {
            if (PlayerPrefs.GetInt("SoundState",1)>0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("SoundState", 1);
                // Also mutes or unmutes all audio globally, not just this manager's sources.
                AudioListener.volume = 1.0f;
            }
            else
            {
                PlayerPrefs.SetInt("SoundState", 0);
                AudioListener.volume = 0.0f;
            }
            CheckBGM();
        }
    }

    /// <summary>
    /// Affects only the music, through CheckBGM.
    /// </summary>
    public static bool MusicState
    {
        get
        {
            if (PlayerPrefs.GetInt("MusicState", 1) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("MusicState", 1);
            }
            else
            {
                PlayerPrefs.SetInt("MusicState", 0);
            }
            CheckBGM();
        }
    }
}

/*
 * Plays looping music and one-shot or looping sound effects through pools of AudioSource
 * components added to the singleton's GameObject and kept in two static lists. Awake registers the
 * instance, applies the saved master switch to AudioListener.volume and starts clip 0 as music, so
 * AudioCp must hold at least one clip. Each play call reuses the first idle source in its pool and
 * adds a new component only when every pooled source is busy. The master, music and sound on/off
 * flags are stored in PlayerPrefs and default to on.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// The pools are static and shared by the static play methods; OnDestroy clears them so a later
	/// instance does not keep references to sources that belonged to the destroyed object.
	/// </summary>
	static List<AudioSource> List_SoundAS = new List<AudioSource>();
	static List<AudioSource> List_MusicAS = new List<AudioSource>();
	public static AudioManager Instance;
	public AudioClip[] AudioCp;
	void Awake(){
		Instance = this;
		
		if(Switch){
			AudioListener.volume = 1; 
		}else{
			AudioListener.volume = 0;
		}
		PlayMusic(0);
	}

	void OnDestroy(){
		List_SoundAS.Clear();
		List_MusicAS.Clear();
	}

	//开关
	public static bool Switch{           
		set{
			if(value){AudioListener.volume = 1;} 
			else{AudioListener.volume = 0;}
			// The volume is stored as 1 or 0, so the getter's comparison with 1 reads it back as
			// the flag, and the default of 1 means audio is on when nothing has been saved.
			PlayerPrefs.SetInt("AudioSwitch", (int)AudioListener.volume);
		}
		get{ 
			return PlayerPrefs.GetInt("AudioSwitch", 1) == 1;
		}
	}

	/// <summary>
	/// The result depends only on MusicSwitch: 1 when music is on, 0 when it is off.
	/// </summary>
	private static float MusicVolume(int id)
	{
		
		if(!MusicSwitch)
		{
			return 0f;
		}
		
		return 1;
	}
	
	private static float SoundVolume(int id)
	{
		
		if(!SoundSwitch)
		{
			return 0f;
		}
		
		return 1;
	}

	public static bool MusicSwitch
	{
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("MusicSwitch", 1);
			}
			else
			{
				PlayerPrefs.SetInt("MusicSwitch", 0);
			}

			// Because the stored flag is 0 or 1, music sources that are already playing are muted
			// or restored at once.
			foreach (AudioSource A in List_MusicAS)
				A.volume = PlayerPrefs.GetInt("MusicSwitch");
		}
		
		get{ 
			return PlayerPrefs.GetInt("MusicSwitch", 1) == 1;
		}
	}
	
	public static bool SoundSwitch
	{
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("SoundSwitch", 1);
			}
			else
			{
				PlayerPrefs.SetInt("SoundSwitch", 0);
			}

			foreach (AudioSource A in List_SoundAS)
				A.volume = PlayerPrefs.GetInt("SoundSwitch");
		}
		
		get{ 
			return PlayerPrefs.GetInt("SoundSwitch", 1) == 1;
		}
	}

    /// <summary>
    /// True while any sound-effect source is playing; music sources are not checked.
    /// </summary>
    public static bool IsPlaying
    {
        get
        {
            foreach (AudioSource A in List_SoundAS)
                if (A.isPlaying)
                    return true;
            return false;
        }
    }

    /// <summary>
    /// id indexes AudioCp on the singleton, so Instance must be set before any call, and an id
    /// outside the array throws.
    /// </summary>
    public static void PlayMusic(int id){
		foreach (AudioSource A in List_MusicAS)
			if (!A.isPlaying)
			{
				A.clip = Instance.AudioCp[id];
                A.volume = MusicVolume(id);
				A.loop = true;
				A.Play();
				return;
			}
		// Reached only when every pooled source is busy: a new source is added, and the last list
		// entry is configured and played.
		List_MusicAS.Add(Instance.gameObject.AddComponent<AudioSource>());
		List_MusicAS[List_MusicAS.Count - 1].playOnAwake = false;
		List_MusicAS[List_MusicAS.Count - 1].clip = Instance.AudioCp[id];
        List_MusicAS[List_MusicAS.Count - 1].volume = MusicVolume(id);
		List_MusicAS[List_MusicAS.Count - 1].loop = true;
		List_MusicAS[List_MusicAS.Count - 1].Play();
	}

	public static void PlaySound(int id, bool loop = false){ //播放X
		foreach (AudioSource A in List_SoundAS)
			if (!A.isPlaying)
			{
				A.clip = Instance.AudioCp[id];
                A.volume = SoundVolume(id);
				A.loop = loop;
				A.Play();
				return;
			}
		List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
		List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
		List_SoundAS[List_SoundAS.Count - 1].clip = Instance.AudioCp[id];
        List_SoundAS[List_SoundAS.Count - 1].volume = SoundVolume(id);
		List_SoundAS[List_SoundAS.Count - 1].loop = loop;
		List_SoundAS[List_SoundAS.Count - 1].Play();
	}

	public static void PlaySound(AudioClip _ac, float _volume = 1f ,bool _loop = false){ //播放X
		foreach (AudioSource A in List_SoundAS)
			if (!A.isPlaying)
			{
				A.clip = _ac;
                // The caller's volume is applied only when sounds are enabled; otherwise the clip
                // still plays, but at volume 0.
                A.volume = SoundSwitch ? _volume : 0;
				A.loop = _loop;
				A.Play();
				return;
			}
		List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
		List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
		List_SoundAS[List_SoundAS.Count - 1].clip = _ac;
		List_SoundAS[List_SoundAS.Count - 1].volume = SoundSwitch ? _volume : 0;
		List_SoundAS[List_SoundAS.Count - 1].loop = _loop;
		List_SoundAS[List_SoundAS.Count - 1].Play();
	}

	/// <summary>
	/// Stops every playing sound-effect source whose clip is AudioCp[id]; music sources are left
	/// playing.
	/// </summary>
	public static void Stop(int id){ //停止X
		foreach (AudioSource A in List_SoundAS)
			if (A.isPlaying && A.clip == Instance.AudioCp[id])
				A.Stop();
	}
}

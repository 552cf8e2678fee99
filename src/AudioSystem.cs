using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds (sounds/NAME), its music (music/NAME) and the ambient noise of a
/// location (internoise, from sounds/ too) on children of one object that survives level loads.
/// Each kind has its volume; the volumes are set from the profile's options.
/// </summary>
public class AudioSystem : MonoBehaviour
{
	private const string SoundsPath = "sounds/";
	private const string MusicPath = "music/";

	private static AudioSystem s_instance;
	private static float s_soundVolume = 1f;
	private static float s_musicVolume = 1f;
	private static float s_voiceVolume = 1f;
	private static float s_internoiseVolume = 1f;

	/// <summary>
	/// The tracks the current music moves on to, one at random, each time a track ends; null or
	/// empty makes the track loop.
	/// </summary>
	public static List<string> m_musicRandomList;

	private readonly List<AudioItem> m_sounds = new List<AudioItem>();
	private MusicItem m_music;
	private AudioItem m_internoise;

	public static AudioSystem Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("AudioSystem");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<AudioSystem>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Sound needs an output device; without one the game runs silent and says so.
	/// </summary>
	public static bool AudioEnabled
	{
		get { return AudioSettings.outputSampleRate > 0; }
	}

	/// <summary>The playing music, named after its track; null when none plays.</summary>
	public MusicItem currentMusic
	{
		get { return m_music; }
	}

	/// <summary>The playing internoise, named after its resource path; null when none plays.</summary>
	public AudioItem currentInternoise
	{
		get { return m_internoise; }
	}

	public static float SoundVolume
	{
		get { return s_soundVolume; }
		set { s_soundVolume = value; ApplyVolumes(); }
	}

	public static float MusicVolume
	{
		get { return s_musicVolume; }
		set { s_musicVolume = value; ApplyVolumes(); }
	}

	public static float VoiceVolume
	{
		get { return s_voiceVolume; }
		set { s_voiceVolume = value; ApplyVolumes(); }
	}

	public static float InternoiseVolume
	{
		get { return s_internoiseVolume; }
		set { s_internoiseVolume = value; ApplyVolumes(); }
	}

	private static void ApplyVolumes()
	{
		foreach (AudioItem item in FindObjectsOfType<AudioItem>())
		{
			item.ApplyVolume();
		}
	}

	public static void Mute()
	{
		AudioListener.volume = 0f;
	}

	public static void UnMute()
	{
		AudioListener.volume = 1f;
	}

	/// <summary>
	/// A one-shot sound removes itself when it ends; a looping one plays until StopSound.
	/// </summary>
	public static AudioItem PlaySound(string name, bool loop = false)
	{
		AudioSystem system = Instance;
		AudioItem item = AudioItem.Create(SoundsPath + name, system.gameObject, () => s_soundVolume);
		item.loop = loop;
		item.onFinish += system.Remove;
		system.m_sounds.Add(item);
		item.Play();
		return item;
	}

	/// <summary>Stops every playing copy of the sound.</summary>
	public static void StopSound(string name)
	{
		AudioSystem system = Instance;
		foreach (AudioItem item in system.m_sounds.ToArray())
		{
			if (item != null && item.name == SoundsPath + name)
			{
				system.Remove(item);
			}
		}
	}

	/// <summary>
	/// The same noise already playing goes on; another one replaces it.
	/// </summary>
	public static void PlayInternoise(string name, bool loop = true)
	{
		AudioSystem system = Instance;
		if (system.m_internoise != null && system.m_internoise.name == SoundsPath + name && system.m_internoise.isPlaying)
		{
			return;
		}
		StopInternoise();
		AudioItem item = AudioItem.Create(SoundsPath + name, system.gameObject, () => s_internoiseVolume);
		item.loop = loop;
		item.onFinish += system.Remove;
		system.m_internoise = item;
		item.Play();
	}

	public static void StopInternoise()
	{
		AudioSystem system = Instance;
		if (system.m_internoise != null)
		{
			system.Remove(system.m_internoise);
		}
	}

	/// <summary>
	/// The same track already current goes on (it is played again if it stopped); another one
	/// replaces it.
	/// </summary>
	public static void PlayMusic(string name, List<string> randomList = null)
	{
		AudioSystem system = Instance;
		m_musicRandomList = randomList;
		bool loop = randomList == null || randomList.Count == 0;
		if (system.m_music != null && system.m_music.name == name)
		{
			system.m_music.loop = loop;
			system.m_music.Continue();
			return;
		}
		StopMusic();
		MusicItem item = MusicItem.Create(Resources.Load(MusicPath + name, typeof(AudioClip)) as AudioClip, system.gameObject, () => s_musicVolume);
		if (item == null)
		{
			Debug.LogWarning("music not found: " + name);
			return;
		}
		item.name = name;
		item.resourcePath = MusicPath + name;
		item.loop = loop;
		item.onFinish += system.NextMusic;
		system.m_music = item;
		item.Play();
	}

	public static void StopMusic()
	{
		AudioSystem system = Instance;
		if (system.m_music != null)
		{
			system.m_music.Stop();
			Destroy(system.m_music.gameObject);
			system.m_music = null;
		}
	}

	/// <summary>Plays the current music again if it has stopped.</summary>
	public static void ContinueMusic()
	{
		AudioSystem system = Instance;
		if (system.m_music != null)
		{
			system.m_music.Continue();
		}
	}

	/// <summary>
	/// Removes the sounds that no longer play and releases the clip of stopped music.
	/// </summary>
	public static void UnloadUnusedData()
	{
		AudioSystem system = Instance;
		system.m_sounds.RemoveAll(item => item == null || item.UnloadIfUnused());
		if (system.m_music != null)
		{
			system.m_music.UnloadIfUnused();
		}
	}

	private void Remove(AudioItem item)
	{
		item.Stop();
		m_sounds.Remove(item);
		if (item == m_internoise)
		{
			m_internoise = null;
		}
		Destroy(item.gameObject);
	}

	private void NextMusic(AudioItem finished)
	{
		if (finished == m_music && m_musicRandomList != null && m_musicRandomList.Count > 0)
		{
			PlayMusic(m_musicRandomList[Random.Range(0, m_musicRandomList.Count)], m_musicRandomList);
		}
	}
}

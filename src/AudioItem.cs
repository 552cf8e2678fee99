using System;
using UnityEngine;

/// <summary>
/// One sound on its own AudioSource. The source's volume is the item's volume times the volume
/// its getter gives (the option of its kind), and follows both while it plays. onFinish fires
/// when the clip ends by itself, not on Stop.
/// </summary>
public class AudioItem : MonoBehaviour
{
	protected AudioSource m_source;
	protected AudioClip m_clip;
	private Func<float> m_volumeGetter;
	private float m_volume = 1f;
	private bool m_playing;

	public event Action<AudioItem> onFinish;

	/// <summary>
	/// Adds a child of parent named after the path, with the clip loaded from that path.
	/// </summary>
	public static AudioItem Create(string path, GameObject parent, Func<float> volumeGetter)
	{
		GameObject go = new GameObject(path);
		go.transform.parent = parent.transform;
		AudioItem item = go.AddComponent<AudioItem>();
		AudioSource src = go.AddComponent<AudioSource>();
		src.playOnAwake = false;
		item.Init(src, Resources.Load(path, typeof(AudioClip)) as AudioClip, volumeGetter);
		return item;
	}

	protected void Init(AudioSource source, AudioClip clip, Func<float> volumeGetter)
	{
		m_source = source;
		m_clip = clip;
		m_volumeGetter = volumeGetter;
		m_source.clip = clip;
		ApplyVolume();
	}

	public float volume
	{
		get { return m_volume; }
		set
		{
			m_volume = value;
			ApplyVolume();
		}
	}

	public bool loop
	{
		get { return m_source.loop; }
		set { m_source.loop = value; }
	}

	public bool isPlaying
	{
		get { return m_playing; }
	}

	public virtual void Play()
	{
		ApplyVolume();
		m_playing = true;
		m_source.Play();
	}

	public void Stop()
	{
		m_playing = false;
		m_source.Stop();
	}

	/// <summary>
	/// Plays again unless it is already playing.
	/// </summary>
	public void Continue()
	{
		if (!m_source.isPlaying)
		{
			Play();
		}
	}

	public virtual void OnFinish()
	{
		if (onFinish != null)
		{
			onFinish(this);
		}
	}

	/// <summary>
	/// An item that is not playing removes itself; returns whether it did.
	/// </summary>
	public virtual bool UnloadIfUnused()
	{
		if (m_source != null && m_source.isPlaying)
		{
			return false;
		}
		Destroy(gameObject);
		return true;
	}

	public void ApplyVolume()
	{
		m_source.volume = m_volume * (m_volumeGetter == null ? 1f : m_volumeGetter());
	}

	private void Update()
	{
		if (m_source == null)
		{
			return;
		}
		ApplyVolume();
		if (m_playing && !m_source.isPlaying)
		{
			m_playing = false;
			OnFinish();
		}
	}
}

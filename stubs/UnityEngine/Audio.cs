// Engine stand-in (Unity is not rebuilt): audio sources play their clips for the clips' length as frames pass; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine {

  public sealed partial class AudioClip : Object {
    internal AudioClip() { frequency = 44100; channels = 1; }
    public int samples { get; internal set; }
    public int frequency { get; internal set; }
    public int channels { get; internal set; }
    public float length { get { return frequency == 0 ? 0f : (float)samples / frequency; } }
  }

  public static partial class AudioListener {
    public static float volume { get; set; } = 1f;
    /// Holds every source where it is.
    public static bool pause { get; set; }
  }

  /// A MonoBehaviour here (a Behaviour in the engine), so that the frame loop advances it.
  public sealed partial class AudioSource : MonoBehaviour {
    [SerializeField] AudioClip m_clip;
    [SerializeField] float m_volume = 1f, m_pitch = 1f;
    [SerializeField] bool m_loop, m_mute, m_playOnAwake = true;
    bool m_playing, m_paused;
    float m_time;
    readonly List<float> m_oneShots = new List<float>();

    public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
    public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
    public float pitch { get { return m_pitch; } set { m_pitch = value; } }
    public bool loop { get { return m_loop; } set { m_loop = value; } }
    public bool mute { get { return m_mute; } set { m_mute = value; } }
    public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
    /// The playing position in seconds.
    public float time { get { return m_time; } set { m_time = Mathf.Max(0f, value); } }
    public bool isPlaying { get { return (m_playing && !m_paused) || m_oneShots.Count > 0; } }

    /// From the start, or on from where Pause held it.
    public void Play() {
      if (m_clip == null) return;
      if (!m_paused) m_time = 0f;
      m_playing = true;
      m_paused = false;
    }
    public void Stop() { m_playing = m_paused = false; m_time = 0f; m_oneShots.Clear(); }
    public void Pause() { if (m_playing) m_paused = true; }
    public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
    public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) m_oneShots.Add(clip.length); }

    void OnEnable() { if (m_playOnAwake) Play(); }
    void OnDisable() { m_playing = m_paused = false; m_oneShots.Clear(); }

    void Update() {
      if (AudioListener.pause) return;
      float dt = Time.unscaledDeltaTime * Mathf.Abs(m_pitch);
      for (int i = m_oneShots.Count - 1; i >= 0; i--) if ((m_oneShots[i] -= dt) <= 0f) m_oneShots.RemoveAt(i);
      if (!m_playing || m_paused) return;
      float length = m_clip == null ? 0f : m_clip.length;
      m_time += dt;
      if (m_time < length) return;
      if (!m_loop) { m_playing = false; m_time = 0f; }
      else if (length > 0f) m_time %= length;
    }
  }
}

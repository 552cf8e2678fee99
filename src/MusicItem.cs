/*
 * Music item whose clip is held through a DynamicResource, so Play takes the clip from the
 * resource and UnloadIfUnused releases it after playback. Create puts a child object with a
 * non-autoplaying AudioSource under the parent and returns null for a null clip.
 */
using System;
using UnityEngine;

public class MusicItem : AudioItem {

  DynamicResource m_musicResource;
  
  public static MusicItem Create(AudioClip clip, GameObject parent, Func<float> volumeGetter) {
    if (clip == null) {
      return null;
    }
    GameObject go = new GameObject();
    go.transform.parent = parent.transform;
    go.name = clip.name;

    var item = go.AddComponent<MusicItem>();
    var src = go.AddComponent<AudioSource>();
    src.playOnAwake = false;
    
    item.Init(src, clip, volumeGetter);
    item.m_musicResource = new DynamicResource(clip, string.Empty);
    return item;
  }
  
  public string resourcePath {
    get { return m_musicResource.path; }
    set { m_musicResource.path = value; }
  }

  public override void Play() {
    // Reads the clip from the resource again, since UnloadIfUnused clears it.
    m_clip = m_musicResource.resource as AudioClip;

    m_source.clip = m_clip;
    base.Play();
  }

  /// <summary>
  /// Releases the clip only when the source exists and is not playing; returns false in both cases.
  /// </summary>
  public override bool UnloadIfUnused() {
    if (m_source == null || m_source.isPlaying) {
        return false;
    }
    m_source.clip = null;
    m_clip = null;
    
    m_musicResource.Unload();
    return false;
  }


  public override void OnFinish() {
    UnloadIfUnused();
    base.OnFinish();
  }
}

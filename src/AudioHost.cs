using UnityEngine;

/// <summary>
/// Holds a screen's voice items, at the voice volume, so that they go with the screen.
/// </summary>
public class AudioHost : MonoBehaviour
{
    public AudioItem GetVoiceItem(string name)
    {
        return AudioItem.Create("sounds/" + name, gameObject, () => AudioSystem.VoiceVolume);
    }
}

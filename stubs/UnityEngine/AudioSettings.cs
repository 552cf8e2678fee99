// Engine stand-in: the audio output settings (the player always has an output device unless a test takes it away).
namespace UnityEngine {
  public static partial class AudioSettings {
    public static int outputSampleRate { get; set; } = 44100;
  }
}

// Engine stand-in (Unity is not rebuilt): the movie texture a sprite plays; nothing is decoded or drawn.

namespace UnityEngine {

  public sealed partial class MovieTexture : Texture {
    public bool loop { get; set; }
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
    public void Pause() { isPlaying = false; }
    public void Stop() { isPlaying = false; }
  }
}

using System;
using System.Collections.Generic;
using UnityEngine;

public static class MemoryDiagnostic {

  /// <summary>
  /// The managed memory in use, in KB.
  /// </summary>
  public static long GetUsedMemory() { return GC.GetTotalMemory(false) / 1024; }

  /// <summary>
  /// KB of the textures the active renderers draw with, at 4 bytes a pixel.
  /// </summary>
  public static long GetTexturesMemoryUsage() {
    HashSet<Texture> textures = new HashSet<Texture>();
    foreach (Renderer renderer in UnityEngine.Object.FindObjectsOfType<Renderer>()) {
      if (renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null) {
        textures.Add(renderer.sharedMaterial.mainTexture);
      }
    }
    long bytes = 0;
    foreach (Texture texture in textures) {
      bytes += 4L * texture.width * texture.height;
    }
    return bytes / 1024;
  }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Textures by their Resources path, loaded once and kept.
/// </summary>
public static class WebPTexturesCache
{
    static readonly Dictionary<string, Texture> s_textures = new Dictionary<string, Texture>();
    static readonly Dictionary<string, Texture> s_texturesEx = new Dictionary<string, Texture>();

    public static Texture GetTexture(string path)
    {
        return Get(s_textures, path, p => Resources.Load(p, typeof(Texture)) as Texture);
    }

    /// <summary>
    /// Like GetTexture, but takes the HD version on an HD device.
    /// </summary>
    public static Texture GetTextureEx(string path)
    {
        return Get(s_texturesEx, path, SubstituteHDTextures.ResourcesLoad);
    }

    static Texture Get(Dictionary<string, Texture> cache, string path, System.Func<string, Texture> load)
    {
        Texture texture;
        if (!cache.TryGetValue(path, out texture) || texture == null)
        {
            texture = load(path);
            if (texture != null)
                cache[path] = texture;
        }
        return texture;
    }
}

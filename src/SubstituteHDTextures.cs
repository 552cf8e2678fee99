using UnityEngine;

/// <summary>
/// HD textures for HD devices (App.isHD): they sit under "hd/" in Resources, by path for loads
/// and by texture name for the textures a scene already holds.
/// </summary>
public static class SubstituteHDTextures
{
    const string HD_FOLDER = "hd/";

    /// <summary>
    /// The HD texture of the path on an HD device when there is one, else the plain one.
    /// </summary>
    public static Texture ResourcesLoad(string path)
    {
        Texture texture = App.isHD ? Resources.Load(HD_FOLDER + path, typeof(Texture)) as Texture : null;
        return texture != null ? texture : Resources.Load(path, typeof(Texture)) as Texture;
    }

    /// <summary>
    /// On an HD device, swaps the texture of every renderer below root, inactive ones included,
    /// for its HD version where there is one.
    /// </summary>
    public static void SubstituteIfHDDevice(Component root)
    {
        if (!App.isHD)
            return;
        foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true))
        {
            Material material = renderer.sharedMaterial;
            if (material == null || material.mainTexture == null)
                continue;
            Texture hd = Resources.Load(HD_FOLDER + material.mainTexture.name, typeof(Texture)) as Texture;
            if (hd != null)
                material.mainTexture = hd;
        }
    }
}

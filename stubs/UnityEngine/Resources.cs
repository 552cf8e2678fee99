// Engine stand-in (Unity is not rebuilt): Resources.Load from src/Resources (text as TextAsset), else a blank asset of the asked type
// (a texture of 64x64, a mesh of a 64-unit quad from its corner).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {

  public static partial class Resources {
    internal static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

    public static Object Load(string path) { return Load(path, typeof(Object)); }
    public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    /// The same asset for the same path and type, as the engine gives it.
    public static Object Load(string path, Type type) {
      if (type == null || type == typeof(Object)) type = Find(path) != null ? typeof(TextAsset) : Guess(path);
      string key = type.FullName + ":" + path;
      Object found;
      if (s_loaded.TryGetValue(key, out found) && found != null) return found;
      string file = Find(path);
      if (file != null && type == typeof(TextAsset)) found = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
      else found = (type == typeof(GameObject) ? Application.LoadPrefab(path) : null) ?? Blank(Path.GetFileName(path), type);
      if (found != null) s_loaded[key] = found;
      return found;
    }

    public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    public static void UnloadAsset(Object asset) {
      foreach (string key in s_loaded.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToArray()) s_loaded.Remove(key);
    }

    static string Find(string path) {
      string full = Path.Combine(Application.dataPath, "Resources", path);
      string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
      return Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
    }

    // An untyped load of missing art: the kind of asset its folder holds (fonts, textures, sounds, else a prefab).
    static Type Guess(string path) {
      string[] dirs = path.ToLowerInvariant().Split('/');
      dirs = dirs.Take(dirs.Length - 1).ToArray();
      if (dirs.Any(d => d == "font" || d == "fonts")) return typeof(Font);
      if (dirs.Any(d => d == "texture" || d == "textures") || (dirs.Length > 0 && dirs[0] == "gui")) return typeof(Texture2D);
      if (dirs.Any(d => d == "sound" || d == "sounds" || d == "music" || d == "voice" || d == "audio")) return typeof(AudioClip);
      return typeof(GameObject);
    }

    // A prefab is a GameObject outside the scene: Instantiate makes the live copy.
    static Object Blank(string name, Type type) {
      if (type.IsAbstract || type.IsInterface || type == typeof(TextAsset)) return null;
      Object o;
      if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
        GameObject go = new GameObject(name);
        Engine.s_objects.Remove(go);
        go.m_activeSelf = false;
        o = type == typeof(GameObject) ? go : (type == typeof(Transform) ? go.transform : go.AddComponent(type));
        go.m_activeSelf = true;
      } else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(64, 64);
      else if (type == typeof(Mesh)) o = new Mesh { vertices = new[] { Vector3.zero, new Vector3(64, 0, 0), new Vector3(0, 64, 0), new Vector3(64, 64, 0) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };
      else {
        ConstructorInfo c = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(k => k.GetParameters().Length).First();
        o = (Object)c.Invoke(c.GetParameters().Select(p => p.ParameterType == typeof(int) ? (object)64 : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
      }
      o.name = name;
      return o;
    }
  }

  public partial class TextAsset : Object {
    readonly byte[] m_bytes;
    internal TextAsset(byte[] bytes) { m_bytes = bytes; }
    public byte[] bytes { get { return m_bytes; } }
    public string text { get { return new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd(); } }
  }
}

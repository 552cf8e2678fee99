// Engine stand-in (Unity is not rebuilt): a prefab that src/scenes.txt describes, on a line named after its Resources path.
namespace UnityEngine {

  public static partial class Application {
    // Built as a scene's root is, but kept out of the running world: only Instantiate's copies wake and live.
    internal static GameObject LoadPrefab(string path) {
      int index = IndexOf(path);
      if (index < 0) return null;
      GameObject root = Load(index, true, true);
      foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
        Engine.s_objects.Remove(t.gameObject);
        foreach (Component c in t.gameObject.m_components) if (c is MonoBehaviour) Engine.s_behaviours.Remove((MonoBehaviour)c);
      }
      root.name = System.IO.Path.GetFileName(path);
      root.m_activeSelf = true;
      return root;
    }
  }
}

/*
 * Forwards any message unchanged to Unity's Debug.Log, which writes it to the console.
 */
using UnityEngine;

public static class DebugUtils {
  public static void Log(object message) { Debug.Log(message); }
}

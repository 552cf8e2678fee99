using UnityEngine;

/// <summary>
/// The scripts' log lines, written through the engine's log.
/// </summary>
public static class LOG
{
    public static void Log(object message) { Debug.Log(message); }
    public static void LogError(object message) { Debug.LogError(message); }
}

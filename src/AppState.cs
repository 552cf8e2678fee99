/*
 * Keeps a string-keyed dictionary that loads on first access through the values property, reads
 * and writes it as XML through GameState.Read and GameState.Write, and rewrites the whole file
 * from Set and Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Settings and one-time flags of the whole install, whatever the profile. Saved to app_state.xml
/// under Application.persistentDataPath on every change.
/// </summary>
public static class AppState {

  const string FILE_NAME = "app_state.xml";

  /// <summary>
  /// Held in memory only; it is not part of the saved values.
  /// </summary>
  public static bool widescreen;

  /// <summary>
  /// Null until the first access or an explicit Load.
  /// </summary>
  static Dictionary<string, object> s_values;

  static Dictionary<string, object> values {
    get {
      if (s_values == null) {
        Load();
      }
      return s_values;
    }
  }

  static string path { get { return Path.Combine(Application.persistentDataPath, FILE_NAME); } }

  public static void Load() {
    s_values = new Dictionary<string, object>();
    if (!File.Exists(path)) {
      return;
    }
    try {
      XmlDocument doc = new XmlDocument();
      doc.Load(path);
      GameState.Read(doc.DocumentElement, s_values);
    } catch (Exception e) {
      // A file that fails to load leaves an empty store, so the next Set rewrites the file with
      // only that key.
      Debug.LogError("AppState.Load : " + path + " " + e.Message);
      s_values.Clear();
    }
  }

  static void Save() {
    XmlDocument doc = new XmlDocument();
    doc.AppendChild(doc.CreateElement("app_state"));
    GameState.Write(doc.DocumentElement, values);
    doc.Save(path);
  }

  public static object Get(string key) { return Get(key, null); }

  public static object Get(string key, object defaultValue) {
    object value;
    return values.TryGetValue(key, out value) ? value : defaultValue;
  }

  public static void Set(string key, object value) {
    values[key] = value;
    Save();
  }

  public static bool SetIfNot(string key) { return SetIfNot(key, true); }

  /// <summary>
  /// True only when the key was absent; a present key keeps its value, even null.
  /// </summary>
  public static bool SetIfNot(string key, object value) {
    if (values.ContainsKey(key)) {
      return false;
    }
    Set(key, value);
    return true;
  }

  public static bool Has(string key) { return values.ContainsKey(key); }

  public static void Reset() {
    values.Clear();
    Save();
  }
}

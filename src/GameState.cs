using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// The current profile's progress flags and values (bool, int, float, string), saved with the profile.
/// </summary>
public static class GameState {

  static Dictionary<string, object> values { get { return Profiles.active.states; } }

  public static object Get(string key) { return Get(key, null); }

  public static object Get(string key, object defaultValue) {
    object value;
    return values.TryGetValue(key, out value) ? value : defaultValue;
  }

  public static void Set(string key) { Set(key, true); }

  public static void Set(string key, object value) { values[key] = value; }

  /// <summary>
  /// Sets only a key that is not there yet; true when it did.
  /// </summary>
  public static bool SetIfNot(string key) { return SetIfNot(key, true); }

  public static bool SetIfNot(string key, object value) {
    if (values.ContainsKey(key)) {
      return false;
    }
    values[key] = value;
    return true;
  }

  public static bool Has(string key) { return values.ContainsKey(key); }

  public static void Remove(string key) { values.Remove(key); }

  public static Dictionary<string, object> GetAll() { return values; }

  /// <summary>
  /// Starts the current profile's game over: flags, tools, goals and diary pages.
  /// </summary>
  public static void Reset() { Profiles.active.ResetProgress(); }

  // Each value is one <value key type value/> element, read back as the type it was stored with.
  internal static void Write(XmlElement parent, Dictionary<string, object> from) {
    foreach (KeyValuePair<string, object> pair in from) {
      if (pair.Value == null) {
        continue;
      }
      XmlElement e = parent.OwnerDocument.CreateElement("value");
      e.SetAttribute("key", pair.Key);
      e.SetAttribute("type", pair.Value.GetType().FullName);
      e.SetAttribute("value", Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
      parent.AppendChild(e);
    }
  }

  internal static void Read(XmlElement parent, Dictionary<string, object> to) {
    foreach (XmlElement e in parent.SelectNodes("value")) {
      Type type = Type.GetType(e.GetAttribute("type"), true);
      to[e.GetAttribute("key")] = Convert.ChangeType(e.GetAttribute("value"), type, CultureInfo.InvariantCulture);
    }
  }
}

using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's text in the current language: a &lt;Localization&gt; document of &lt;table_NAME&gt;
/// string tables (text/LANGUAGE in Resources, or a localization.xml beside the game). A key with no
/// string shows as itself.
/// </summary>
public static class Localization {

  public enum Language { EN, FR, IT, NL, DE, PT, ES, RU }

  const string DEFAULT_TABLE = "common";

  public static Language currentLanguage = Language.EN;

  /// <summary>
  /// The document given to Init, when the text comes from outside the game; null otherwise.
  /// </summary>
  public static XmlDocument extLocKit;

  /// <summary>
  /// The Resources folder of the current language's text files (subtitles and others).
  /// </summary>
  public static string rootDirectory = "text/en";

  static Dictionary<string, StringTable> s_tables = new Dictionary<string, StringTable>();

  public static void Init(XmlDocument doc) {
    extLocKit = doc;
    rootDirectory = "text/" + currentLanguage.ToString().ToLower();
    Read(doc);
  }

  public static void Init(string resourcePath) {
    extLocKit = null;
    rootDirectory = resourcePath;
    XmlDocument doc = new XmlDocument();
    TextAsset asset = Resources.Load(resourcePath, typeof(TextAsset)) as TextAsset;
    if (asset == null) {
      Debug.LogError("Localization.Init : " + resourcePath + " not found");
    } else {
      doc.Load(new MemoryStream(asset.bytes));
    }
    Read(doc);
  }

  static void Read(XmlDocument doc) {
    s_tables.Clear();
    if (doc.DocumentElement == null) {
      return;
    }
    foreach (XmlElement e in doc.DocumentElement.SelectNodes("*")) {
      if (e.Name.StartsWith("table_")) {
        StringTable table = new StringTable();
        table.Load(e);
        s_tables[e.Name.Substring("table_".Length)] = table;
      }
    }
  }

  public static string GetString(string key) { return GetString(key, DEFAULT_TABLE); }

  public static string GetString(string key, string table) {
    StringTable strings;
    string value;
    if (key != null && s_tables.TryGetValue(table, out strings) && strings.TryGetString(key, out value)) {
      return value;
    }
    return key;
  }

  public static List<string> TableKeys(string table) {
    StringTable strings;
    return s_tables.TryGetValue(table, out strings) ? strings.keys : new List<string>();
  }
}

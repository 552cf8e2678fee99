using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Strings by key, in the order read, from an XML table: &lt;string id="key"&gt;text&lt;/string&gt; elements.
/// </summary>
public class StringTable {

  List<string> m_keys = new List<string>();
  Dictionary<string, string> m_strings = new Dictionary<string, string>();

  public List<string> keys { get { return m_keys; } }

  public string this[string key] { get { return m_strings[key]; } }

  public bool TryGetString(string key, out string value) { return m_strings.TryGetValue(key, out value); }

  /// <summary>
  /// Reads a file whose root element holds the strings; no data reads nothing.
  /// </summary>
  public void Load(byte[] data) {
    if (data == null || data.Length == 0) {
      return;
    }
    XmlDocument doc = new XmlDocument();
    doc.Load(new MemoryStream(data));
    Load(doc.DocumentElement);
  }

  public void Load(XmlNode table) {
    foreach (XmlElement e in table.SelectNodes("string")) {
      string key = e.GetAttribute("id");
      if (!m_strings.ContainsKey(key)) {
        m_keys.Add(key);
      }
      m_strings[key] = e.InnerText;
    }
  }
}

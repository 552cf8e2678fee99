using UnityEngine;

/// <summary>
/// A TextMesh that shows the string of its key from the localization table, laid out to its
/// width (and shrunk to its height) when one is set.
/// </summary>
public class LocalizedText : GameElement
{
    [SerializeField] string m_key = "";
    [SerializeField] string m_table = "";
    [SerializeField] float m_alignWidth = -1f;
    [SerializeField] float m_alignHeight = -1f;
    bool m_built;

    public static LocalizedText Create(string key, string table)
    {
        GameObject go = new GameObject(key);
        go.AddComponent<TextMesh>();
        LocalizedText text = go.AddComponent<LocalizedText>();
        text.m_key = key;
        text.m_table = table;
        text.Build();
        return text;
    }

    /// <summary>
    /// One placed in a scene builds itself; one made by Create is already built and may since be
    /// laid out by its maker.
    /// </summary>
    void Start()
    {
        if (!m_built)
        {
            Build();
            Autoalign();
        }
    }

    /// <summary>
    /// Puts the string of the key in the text; without a key the text stays as it is.
    /// </summary>
    public void Build()
    {
        m_built = true;
        if (string.IsNullOrEmpty(m_key))
            return;
        GetComponent<TextMesh>().text = string.IsNullOrEmpty(m_table) ? Localization.GetString(m_key) : Localization.GetString(m_key, m_table);
    }

    /// <summary>
    /// Wraps the words to the width and shrinks the text to the height, where they are set.
    /// </summary>
    public void Autoalign()
    {
        TextMesh text = GetComponent<TextMesh>();
        if (text != null && m_alignWidth > 0f)
            TextMeshExtensions.AlignWords(text, m_alignWidth, m_alignHeight);
    }

    public void AttachTo(GameElement parent)
    {
        AttachTo(parent.gameObject);
    }
}

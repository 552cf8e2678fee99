// Engine stand-in (Unity is not rebuilt): TextMesh holds its text and settings and measures it for its renderer's bounds; fonts.
using System.Text.RegularExpressions;

namespace UnityEngine {

  public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
  public enum TextAlignment { Left, Center, Right }

  public sealed partial class Font : Object {
    [SerializeField] Material m_material;
    public Font() { }
    /// The material its glyphs are drawn with.
    public Material material {
      get { return m_material ?? (m_material = new Material(Shader.Find("GUI/Text Shader")) { name = name }); }
      set { m_material = value; }
    }
  }

  /// Its renderer is the MeshRenderer that it puts on its object, as the engine does.
  [RequireComponent(typeof(MeshRenderer))]
  public sealed partial class TextMesh : Component {
    [SerializeField] string m_text = "";
    // A text made by code draws with the engine's built-in font until it is given one.
    [SerializeField] Font m_font = new Font { name = "Arial" };
    [SerializeField] int m_fontSize;
    [SerializeField] FontStyle m_fontStyle;
    [SerializeField] float m_characterSize = 1f, m_lineSpacing = 1f;
    [SerializeField] TextAnchor m_anchor;
    [SerializeField] TextAlignment m_alignment;

    public string text { get { return m_text; } set { Own(); m_text = value ?? ""; } }
    public Font font { get { return m_font; } set { Own(); m_font = value; } }
    /// 0 for the font's own size (16 here).
    public int fontSize { get { return m_fontSize; } set { Own(); m_fontSize = value; } }
    public FontStyle fontStyle { get { return m_fontStyle; } set { Own(); m_fontStyle = value; } }
    public float characterSize { get { return m_characterSize; } set { Own(); m_characterSize = value; } }
    public float lineSpacing { get { return m_lineSpacing; } set { Own(); m_lineSpacing = value; } }
    public TextAnchor anchor { get { return m_anchor; } set { Own(); m_anchor = value; } }
    public TextAlignment alignment { get { return m_alignment; } set { Own(); m_alignment = value; } }

    public new Renderer renderer { get { Own(); return base.renderer; } }

    // The MeshRenderer the engine adds with a TextMesh: made here at the first use of the text.
    void Own() { if (gameObject != null && gameObject.GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>(); }

    // The laid-out text in local space, around the anchor: glyphs of fontSize (else the default
    // size, 16) times characterSize / 10, each half as wide as high; rich text tags take no room.
    internal Bounds localBounds {
      get {
        if (m_text.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        string[] lines = Regex.Replace(m_text, "</?(b|i|color|size|material|quad)(=[^>]*)?>", "").Split('\n');
        float em = (m_fontSize > 0 ? m_fontSize : 16) * m_characterSize * 0.1f, w = 0f;
        foreach (string line in lines) w = Mathf.Max(w, line.Length * em * 0.5f);
        float h = em * (1f + (lines.Length - 1) * m_lineSpacing);
        int column = (int)m_anchor % 3, row = (int)m_anchor / 3;
        return new Bounds(new Vector3(w * (1 - column) * 0.5f, h * (row - 1) * 0.5f, 0f), new Vector3(w, h, 0f));
      }
    }
  }
}

/*
 * Shows one inventory tool as a sprite: the tool's icon, a pale yellow name with a black drop
 * shadow, a "+" marker for zoomable tools and, for multi-piece tools, a "found/total" counter.
 * Awake builds a rotation stub child and the title and shadow text meshes under it. Assigning
 * `tool` destroys the previous icon object and calls CreateToolRepresentation, which rebuilds the
 * icon under the stub, fills both name texts and adds or removes the counter. That method uses
 * m_rotationStub, m_title and m_titleShadow, so Awake must run before `tool` is first set. Each
 * frame, DoUpdate hides or shows the title and counter according to InventoryPanel's active tool.
 */
using UnityEngine;

public class InventorySlot : Sprite
{
    public InventorySlot()
    {
    }

    private TextMesh m_titleShadow;
    private TextMesh m_piecesShadow;
    private static Texture s_toolDummyIcon;
    private GameObject m_rotationStub;
    private Tool m_tool;
    private Sprite m_toolIcon;
    private GameObject m_toolRep;
    private TextMesh m_title;
    private TextMesh m_piecesCountTitle;

    private void OnAwake()
    {
        // The stub is the common parent of the title, the tool icon and the pieces counter, so the
        // StillRotation component added to it applies to all of them together.
        m_rotationStub = new GameObject("stub");
        m_rotationStub.transform.parent = transform;
        m_rotationStub.transform.localPosition = Vector3.zero;

        m_rotationStub.AddComponent<StillRotation>();
        
        GameObject go = new GameObject("title");
        m_title = go.AddComponent<TextMesh>();
        go.transform.parent = m_rotationStub.transform;
        // The title sits 70 units above the slot centre, at a z of -900 against the icon's -25.
        go.transform.localPosition = new Vector3(0.0f, 70.0f, -900.0f);
        m_title.text = string.Empty;
        m_title.font = (Font)Resources.Load("gui/font/nrkis");
        m_title.anchor = TextAnchor.MiddleCenter;
        m_title.characterSize = 20.0f;
        m_title.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        m_title.transform.localRotation = Quaternion.identity;
        MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;
        // Each text mesh gets its own copy of the font material, so the shader and colour set here
        // do not change the font's shared material used by other text.
        meshRenderer.sharedMaterial = new Material(m_title.font.material);
        meshRenderer.sharedMaterial.shader = Shader.Find("GUI/Text Shader");
        meshRenderer.sharedMaterial.color = new Color(255f / 255f, 254f / 255f, 135f / 255f, 255f / 255f);
        
        // The title starts inactive, and its shadow, as a child, is hidden with it; other code
        // reaches it through the `title` property.
        m_title.gameObject.SetActive(false);

        GameObject titleShadow = new GameObject("titleShadow");
        m_titleShadow = titleShadow.AddComponent<TextMesh>();
        titleShadow.transform.parent = m_title.transform;
        // The shadow is parented to the title, so it already inherits the title's 0.5 scale; a
        // local scale of one keeps the two the same size. The offset (3, -3, 1) places it
        // down-right and behind.
        m_titleShadow.transform.localScale = Vector3.one;
        titleShadow.transform.localPosition = new Vector3(3.0f, -3.0f, 1.0f);
        m_titleShadow.text = m_title.text;
        m_titleShadow.font = (Font)Resources.Load("gui/font/nrkis");
        m_titleShadow.anchor = m_title.anchor;
        m_titleShadow.characterSize = m_title.characterSize;
        m_titleShadow.transform.localRotation = Quaternion.identity;
        meshRenderer = titleShadow.GetComponent<MeshRenderer>();
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;
        meshRenderer.sharedMaterial = new Material(m_titleShadow.font.material);
        meshRenderer.sharedMaterial.shader = Shader.Find("GUI/Text Shader");
        meshRenderer.sharedMaterial.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
    }

    public TextMesh title
    {
        get
        {
            return m_title;
        }
    }

    public override void Awake()
    {
        OnAwake();
    }

    public Sprite toolIcon
    {
        get
        {
            return m_toolIcon;
        }
    }

    public Tool tool
    {
        get
        {
            return m_tool;
        }
        set 
        {
            // Assigning the same tool again does nothing. Old visuals are torn down only when an
            // icon object exists. Setting null also empties the title and destroys the counter,
            // while a new non-null tool has its texts overwritten by CreateToolRepresentation.
            if (m_tool != value)
            {
                if (m_toolRep != null)
                {
                    // The "+" marker is a child of the icon object, so it goes with it here.
                    GameObject.Destroy(m_toolRep); 
                    m_toolIcon = null;

                    if (value == null) 
                    {
                        if (m_title != null) 
                        {
                            m_title.text = string.Empty;
                        }
                        if (m_piecesCountTitle != null)
                        {
                            GameObject.Destroy(m_piecesCountTitle.gameObject);
                            m_piecesCountTitle = null;
                        } 
                    } 
                }

                m_tool = value;

                if (m_tool != null)
                {
                    CreateToolRepresentation(m_tool);
                } 
            } 
        }
    }

    /// <summary>
    /// Builds the icon, name texts, zoom marker and pieces counter for `tool` under m_rotationStub.
    /// The counter is created lazily and reused across calls, and it is destroyed when the tool has
    /// at most one piece.
    /// </summary>
    private void CreateToolRepresentation(Tool tool)
    {
        string scenePath = tool.name;

        m_toolRep = new GameObject("tool_" + scenePath);
        m_toolIcon = m_toolRep.AddComponent<Sprite>();
        // A missing tool icon falls back to the single dummy texture shared by all slots.
        m_toolIcon.Init(null, tool.icon ? tool.icon : dummyIcon());

        // Puts the hot spot at the texture centre using integer division. For example, a 127×64
        // texture gives (63, 32).
        m_toolIcon.hotSpot = new Vector2(m_toolIcon.texture.width / 2, m_toolIcon.texture.height / 2);

        m_toolIcon.Resize();

        // Only the icon object's MeshCollider is removed; the slot sprite keeps its own.
        GameObject.Destroy(m_toolRep.GetComponent<MeshCollider>());

        m_toolRep.transform.parent = m_rotationStub.transform;
        m_toolRep.transform.localPosition = new Vector3(0, 0, -25.0f);
        m_toolIcon.angle = 0.0f;

        m_title.text = tool.localizedName;
        m_titleShadow.text = tool.localizedName;

        if (tool.inventoryZoom != null)
        {
            // The "+" marker is parented to the icon 30 units right and 30 down, in the icon's
            // lower-right corner, and set to ignore the mouse.
            Sprite plus = Sprite.Create("plus", Shader.Find("evnodor/Sprites/Normal"), WebPTexturesCache.GetTexture("gui/common/plus"));
            plus.transform.parent = toolIcon.transform;
            plus.HotSpotToCenter();
            plus.transform.localPosition = new Vector3(30, -30, -1);
        	plus.transform.localRotation = Quaternion.identity;
            plus.visible = true;
            plus.ignoreMouse = true;
            plus.opacity = 1f;
            plus.Show();
        }

        // For example, a tool with pieces 5 and piecesFound 2 shows "2/5". A tool with pieces 1 or
        // 0 takes the else branch and loses its counter.
        if (tool.pieces > 1)
        {
            if( m_piecesCountTitle == null)
            {
                // Both counter objects are built only on the first multi-piece tool. Later tools
                // reuse them and only update the text.
                GameObject piecesCounter = new GameObject("pctitle");
                GameObject piecesCounter2 = new GameObject("pctitleShadow");
                m_piecesCountTitle = piecesCounter.AddComponent<TextMesh>();
                piecesCounter.transform.parent = m_rotationStub.transform;
                piecesCounter.transform.localPosition = new Vector3(32.0f, -50.0f, -75.0f);
                m_piecesCountTitle.text = string.Empty;
                m_piecesCountTitle.font = (Font)Resources.Load("gui/font/nrkis");
                m_piecesCountTitle.anchor = TextAnchor.LowerRight;
                m_piecesCountTitle.characterSize = 16.0f;
                m_piecesCountTitle.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                m_piecesCountTitle.transform.localRotation = Quaternion.identity;
                MeshRenderer meshRenderer = piecesCounter.GetComponent<MeshRenderer>();
                meshRenderer.castShadows = false;
                meshRenderer.receiveShadows = false;
                // Here `material` is used rather than `sharedMaterial`, which gives each counter
                // renderer its own material instance.
                meshRenderer.material = m_piecesCountTitle.font.material;
                meshRenderer.material.shader = Shader.Find("GUI/Text Shader");
                meshRenderer.material.color = new Color(166f / 255f, 1f, 245f / 255f, 1f);
                meshRenderer.enabled = true;

                m_piecesShadow = piecesCounter2.AddComponent<TextMesh>();
                m_piecesShadow.text = string.Empty;
                m_piecesShadow.font = (Font)Resources.Load("gui/font/nrkis");
                m_piecesShadow.anchor = TextAnchor.LowerRight;
                m_piecesShadow.characterSize = 16.0f;
                m_piecesShadow.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                m_piecesShadow.transform.localRotation = Quaternion.identity;
                // The counter shadow is parented to the counter, so destroying the counter's
                // object also removes it.
                m_piecesShadow.transform.parent = m_piecesCountTitle.transform;
                m_piecesShadow.transform.localPosition = new Vector3(5f, -5f, 1.0f);
                meshRenderer = piecesCounter2.GetComponent<MeshRenderer>();
                meshRenderer.castShadows = false;
                meshRenderer.receiveShadows = false;
                meshRenderer.material = m_piecesShadow.font.material;
                meshRenderer.material.shader = Shader.Find("GUI/Text Shader");
                meshRenderer.material.color =  new Color( 0.0f, 0.0f, 0.0f, 1.0f );
                meshRenderer.enabled = true;
            } 
            m_piecesCountTitle.text = tool.piecesFound + "/" + tool.pieces;
            m_piecesShadow.text = string.Empty;
        }
        else
        {
            // Tools with at most one piece need no counter, so an existing one is destroyed
            // together with its shadow.
            if( m_piecesCountTitle != null )
            {
                GameObject.Destroy(m_piecesCountTitle.gameObject);
                m_piecesCountTitle = null;

                if( m_piecesShadow.gameObject )
                {
                    GameObject.Destroy(m_piecesShadow.gameObject);
                    m_piecesShadow = null;
                }
            } 
        }
    }

    public override void MouseEntered(Vector2 mp)
    {
        base.MouseEntered(mp);
    }

    public override void MouseLeft(Vector2 mp)
    {
        base.MouseLeft(mp);
    }

    /// <summary>
    /// While InventoryPanel has an active tool, the title is hidden. The counter, including every
    /// child renderer, is hidden only on the slot whose tool is that active tool. Once there is no
    /// active tool, the counter is shown again unless the slot's tool is flying. The base update
    /// always runs last.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        if( (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null) )
        {
            if (m_title != null)
            {
                m_title.gameObject.SetActive(false);
            }
              
            if (m_piecesCountTitle != null)
            {
                    bool showHide = !(InventoryPanel.instance.activeTool == tool);
                    m_piecesCountTitle.renderer.enabled = showHide;
                    foreach (Renderer renderer in m_piecesCountTitle.GetObjects<Renderer>(true))
                        renderer.enabled = showHide;
            }
        }
        else
        {
            if (m_piecesCountTitle != null && tool != null && tool.flying == false)
            {
                    m_piecesCountTitle.renderer.enabled = true;
                    foreach (Renderer renderer in m_piecesCountTitle.GetObjects<Renderer>(true))
                        renderer.enabled = true;
            }
        }
        
        base.DoUpdate(timeDelta);
    }

	/// <summary>
	/// Loads the dummy texture on first use and keeps it in a static field, so every slot shares
	/// one texture.
	/// </summary>
	private static Texture dummyIcon()
	{
		if( s_toolDummyIcon == null )
		{
			s_toolDummyIcon = WebPTexturesCache.GetTexture( "tools/dummy_item_icon" );
		} 

		return s_toolDummyIcon;
	}
}

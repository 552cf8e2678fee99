/*
 * Button with a text label whose color follows the button state and whose alpha follows the
 * button's own material. Start localizes the label, and Autoalign shrinks it to fit an optional
 * box. DoUpdate picks a sprite frame and a color on each update. The Create factories build a
 * button and its label from code, and Clone copies an existing one.
 */
using UnityEngine;

public class TextButton : Button
{
    public TextMesh m_text = null;
    public Color m_defaultColor = Color.white;
    public Color m_overColor = Color.white;
    public Color m_pressedColor = Color.white;
    public Color m_disableColor = Color.white;
    /// <summary>
    /// When this is not empty, Start replaces the label with the localized string for this ID.
    /// </summary>
    public string m_textID = string.Empty;

    public float alignWidth { get { return m_alignWidth; } set { m_alignWidth = value; } }
    public float alignHeight { get { return m_alignHeight; } set { m_alignHeight = value; } }
    
    /// <summary>
    /// Compared against the label's rendered world-space size; a value of 0 or less turns the limit
    /// off for that axis.
    /// </summary>
    [SerializeField] float m_alignWidth = -1;    
	[SerializeField] float m_alignHeight = -1;
    
	public override void Start()
	{
        base.Start();
        if (m_text != null && m_textID != null && m_textID.Length > 0)
        {
            m_text.text = Localization.GetString(m_textID);
            Autoalign();
        }
	}
    
    public void Autoalign()
    {
        if (m_text != null)	
		{		
			Vector3 sc = m_text.transform.localScale;
			m_text.transform.SetGlobalScale(sc);				
			// Rotation is cleared while measuring so the axis-aligned bounds reflect the text's
			// own width and height, and it is restored below.
			Quaternion rot = m_text.transform.rotation;		
			m_text.transform.rotation = Quaternion.identity;
			float scaleHeight = 1f,scaleWidth = 1f;	
			bool changed = false;		
			if (m_alignHeight>0) 
			{			
				if (m_text.renderer.bounds.size.y > m_alignHeight)
				{
					scaleHeight = m_alignHeight/m_text.renderer.bounds.size.y;
					changed = true;
				}
			}
			if (m_alignWidth>0) 
			{			
				if (m_text.renderer.bounds.size.x > m_alignWidth)
				{	
					scaleWidth = m_alignWidth/m_text.renderer.bounds.size.x;
					changed = true;
				}
			}		
			if (changed) 
			{							
				// The smaller factor wins so the text fits both limits and keeps its aspect ratio;
				// for example, bounds of 200x40 against limits of 100x30 give 0.5 and 0.75, so
				// both axes scale by 0.5.
				float newScale = Mathf.Min(scaleWidth,scaleHeight);					
				sc.x *= newScale;
				sc.y *= newScale;
			}		
			// Written back even when nothing changed, so the scale set by SetGlobalScale above is
			// replaced by the original local scale times any factor.
			m_text.transform.localScale = sc;
            m_text.transform.rotation = rot;	
		}
    }
    
    
    public override void LeftMouseUp(Vector2 mp)
    {
        base.LeftMouseUp(mp);

        // A click fires only when the release happens over the button; a release elsewhere just
        // clears the pressed state.
        if (m_mouseOver) ClickAction(App.mousePosition);

        m_isPressed = false;
    }
    
    public override void DoUpdate(float timeDelta)
    {       
		// Clears a press whose release happened off the button, so the button does not stay
		// pressed.
		if (Input.GetMouseButtonUp(0) && !m_mouseOver)
            m_isPressed = false;
		
        if (!m_enabled)
        {
            // The disabled state takes priority over pressed, and the pressed look shows only
            // while the pointer is still over the button.
            frame = 3;
            ChangeTextColor(m_disableColor); 
        }
        else if (m_mouseOver && m_isPressed)
        {
            frame = 2;
            ChangeTextColor(m_pressedColor); 
        }
        else
        {
            frame = 0;
            ChangeTextColor(m_defaultColor);
        }
    }
    
    void ChangeTextColor(Color clr)
    {
        if (m_text)
        {
            // Alpha comes from the button's opacity, so the label fades with the button.
            clr.a = opacity;
            // sharedMaterial is changed, so every renderer that uses this material gets the color
            // too.
            m_text.renderer.sharedMaterial.color = clr;
        }
    }
    
    public override void OnWillRenderObject()
    {
        base.OnWillRenderObject();

        if (m_text == null) return;
        Color col = m_text.renderer.material.color;
        // Copies the alpha of the button's material into the label before rendering, while the
        // label's RGB comes from its instance material.
        col.a = this.renderer.sharedMaterial.color.a;
        m_text.renderer.sharedMaterial.color = col;
    }
    
    public override bool visible
    {
        get
        {
            return (renderer != null) ? renderer.enabled : false;
        }
        
        set
        {
            // Changes apply only on an actual toggle, so onToggleVisible fires once per change.
            if (visible != value)
            {
                if (renderer)
                {
                    renderer.enabled = value;
                    if (m_text) m_text.renderer.enabled = value;
                }
                // Hidden buttons ignore the mouse, and shown ones accept it again.
                ignoreMouse = !value;
                if (onToggleVisible != null) onToggleVisible(this);
            }
        }
    }
    
    void OnDrawGizmos()
    {
        // Editor gizmo that draws the Autoalign box as a blue rectangle around the label, only
        // when both limits are set.
        if (m_alignWidth>0 && m_alignHeight>0 && m_text!=null) 
        {                				
			Vector3 p1 = new Vector3(-m_alignWidth/2, m_alignHeight/2);			
			Vector3 p2 = new Vector3(m_alignWidth/2, m_alignHeight/2);            
			Vector3 p3 = new Vector3(-m_alignWidth/2, -m_alignHeight/2);            
			Vector3 p4 = new Vector3(m_alignWidth/2, -m_alignHeight/2);						
			// The corners move 10 units along local negative z before the label's transform puts
			// them into world space.
			float offzset = 10;			
			p1.z -=offzset;
			p2.z -=offzset;
			p3.z -=offzset;
			p4.z -=offzset;						
			p1 = m_text.transform.TransformPoint(p1);
            p2 = m_text.transform.TransformPoint(p2);
            p3 = m_text.transform.TransformPoint(p3);
            p4 = m_text.transform.TransformPoint(p4);    		
            Gizmos.color = Color.blue;        
            Gizmos.DrawLine(p1,p2);        
			Gizmos.DrawLine(p2,p4);
			Gizmos.DrawLine(p4,p3);			
			Gizmos.DrawLine(p3,p1);
        }
    }
    
    public static TextButton Create(string name, Shader shader, Texture texture, Transform parent = null) 
    {		
        GameObject go_txtBtn = new GameObject(name);
        go_txtBtn.transform.parent = parent;
        TextButton txtBtn = go_txtBtn.AddComponent<TextButton>();
		txtBtn.Init(shader,texture);
        txtBtn.rowsCount = 4;
        txtBtn.HotSpotToCenter();
        txtBtn.Resize();
        
        MeshCollider mc = go_txtBtn.GetComponent<MeshCollider>();
        mc.enabled = false;
        mc.enabled = true;

        // text mesh

        GameObject go_txt = new GameObject("name");
        go_txt.transform.parent = go_txtBtn.transform;
        go_txt.transform.localPosition = new Vector3(0, 0, -1);

        TextMesh tm = go_txt.AddComponent<TextMesh>();
        tm.text = "name";
        tm.font = (Font)Resources.Load("gui/font/psicopatologia");
        tm.anchor = TextAnchor.MiddleCenter;
        tm.alignment = TextAlignment.Center;
        tm.characterSize = 15;
        
        txtBtn.m_text = tm;

        MeshRenderer mr = go_txt.GetComponent<MeshRenderer>();
        mr.castShadows = true;
        mr.receiveShadows = true;
        // The label renders with the font's material, tinted opaque white.
        mr.material = tm.font.material;
        mr.material.color = new Color32(255, 255, 255, 255);
        return txtBtn;
    }
	
	public static TextButton Create(string name, Shader shader, Texture texture,Vector2 iSize) 
    {
        GameObject go_txtBtn = new GameObject(name);
        TextButton txtBtn = go_txtBtn.AddComponent<TextButton>();
		txtBtn.Init(shader,texture);
        txtBtn.rowsCount = 4;
        txtBtn.hotSpot = iSize/2;
		txtBtn.width = iSize.x;
		txtBtn.height = iSize.y;
        txtBtn.Resize();        
        MeshCollider mc = go_txtBtn.GetComponent<MeshCollider>();
        mc.enabled = false;
        mc.enabled = true;
        GameObject go_txt = new GameObject("name");
        go_txt.transform.parent = go_txtBtn.transform;
        go_txt.transform.localPosition = new Vector3(0, 0, -1);
        TextMesh tm = go_txt.AddComponent<TextMesh>();
        tm.text = "name";
        tm.font = (Font)Resources.Load("gui/font/psicopatologia");
        tm.anchor = TextAnchor.MiddleCenter;
        tm.alignment = TextAlignment.Center;
        tm.characterSize = 15;		
        txtBtn.m_text = tm;
        MeshRenderer mr = go_txt.GetComponent<MeshRenderer>();        
		mr.castShadows = true;
        mr.receiveShadows = true;
        mr.material = tm.font.material;
        mr.material.color = new Color32(255, 255, 255, 255);		
		return txtBtn;
    }
    
    public override GameElement CloneElement()
    {
        return Clone();
    }
    
    public TextButton Clone()
    {
        // clone button
        GameObject go_txtBtn = new GameObject(this.name+"(clone)");
        go_txtBtn.transform.parent = this.transform.parent;
        go_txtBtn.transform.localPosition = transform.localPosition;
        go_txtBtn.transform.localScale = transform.localScale;
        go_txtBtn.transform.localRotation = transform.localRotation;
        
        TextButton txtBtn = go_txtBtn.AddComponent<TextButton>();
		txtBtn.Init(material.shader,texture);
        txtBtn.material.color = material.color;
        txtBtn.width = width;
        txtBtn.height = height;
        txtBtn.hotSpot = hotSpot;
        txtBtn.framesCount = framesCount;        
        txtBtn.rowsCount = rowsCount;
        txtBtn.frame = frame;
        txtBtn.FPS = FPS;
        txtBtn.gameObject.layer = this.gameObject.layer;
        txtBtn.autoPlayType = this.autoPlayType;
        txtBtn.enabled = this.enabled;
        // Resize runs after the size and frame settings are copied and before visibility, which
        // the visible setter applies to the renderer.
        txtBtn.Resize();
        txtBtn.visible = this.visible;
        txtBtn.m_defaultColor = m_defaultColor;
        txtBtn.m_overColor = m_overColor;
        txtBtn.m_pressedColor = m_pressedColor;
        txtBtn.m_disableColor = m_disableColor;
		
        // clone text
        
        GameObject go_txt = new GameObject(m_text.name);
        go_txt.transform.parent = txtBtn.transform;
        go_txt.transform.localPosition = m_text.transform.localPosition;
        go_txt.transform.localScale = m_text.transform.localScale;
        go_txt.transform.localRotation = m_text.transform.localRotation;

        txtBtn.m_text = go_txt.AddComponent<TextMesh>();
        txtBtn.m_text.text = this.m_text.text;
        txtBtn.m_text.font = this.m_text.font;
        txtBtn.m_text.fontSize = this.m_text.fontSize;
        txtBtn.m_text.characterSize = this.m_text.characterSize;
        txtBtn.m_text.anchor = this.m_text.anchor;
        txtBtn.m_text.alignment = this.m_text.alignment;
        txtBtn.m_text.characterSize = this.m_text.characterSize;
        
        MeshRenderer mr = go_txt.GetComponent<MeshRenderer>();
        mr.castShadows = this.m_text.renderer.castShadows;
        mr.receiveShadows = this.m_text.renderer.receiveShadows;
        // The font material is shared, and reading mr.material then gives this renderer its own
        // copy for the color.
        mr.sharedMaterial = m_text.font.material;
        mr.material.color = m_text.renderer.material.color;
        mr.enabled = m_text.renderer.enabled;
        
        return txtBtn;
    }
}

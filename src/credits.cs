/*
 * Shows a scrolling credits screen. Start builds one child object that holds the logos and every
 * entry of the "credits" localization table, stacked downward from a running y cursor, and keeps
 * that cursor as the column's total height. DoUpdate then moves the child upward each frame and
 * returns to the main menu once the column has scrolled past a limit derived from that height.
 * Escape or the close button leaves early.
 */
using System;
using UnityEngine;

public class credits : Screen
{
[SerializeField] private Font MainFont;

[SerializeField] private Texture Logo2;
[SerializeField] private Texture m_gameLogoTextureCE;

[SerializeField] private Texture m_gameLogoTexture;

[SerializeField] private Button m_btnClose;

    [SerializeField] private float ScrollSpeed=30;
    [SerializeField] private Vector2 Size = new Vector2(1920f,1080f);
    private GameObject m_ScrolledObject;
    /// <summary>
    /// Running y cursor for stacking, always zero or negative. After Start it holds the column's
    /// lowest point and is used as the scroll length.
    /// </summary>
    private float m_MaxPositionY;
    public override void Start()
    {
        base.Start();
        AudioSystem.PlayMusic("sand_man_4");
        // Delayed by half a second, and each panel is hidden only if it exists.
        AddTimer(0.5f, (timer) =>
        {
            if(IngamePanel.instance!=null)
            { IngamePanel.Hide(); }
            if(InventoryPanel.instance!=null)
            { InventoryPanel.Hide(); }
        });
        m_btnClose.onMouseClick += a =>
        {
            App.LoadLevel("main_menu");
        };
        
        
       // Every logo and text line is parented here, so moving this one object scrolls them all.
       m_ScrolledObject = new GameObject("ScrolledArea");
       m_ScrolledObject.transform.parent = gameObject.transform;
       m_ScrolledObject.transform.localPosition = new Vector3(960f, 100f, -200f);
       m_ScrolledObject.AddComponent<GameElement>();
       m_MaxPositionY = 0f;

        if(Logo2!=null)
       {
       Sprite Image = Sprite.Create("Logo2", null, Logo2);
       Image.HotSpotToCenter();
       Image.AttachTo(m_ScrolledObject);
       Image.transform.localPosition = new Vector3(0f, m_MaxPositionY, 0f);
       // Moves the cursor below the logo's rendered height plus a 10-unit gap.
       m_MaxPositionY -= Image.renderer.bounds.size.y + 10f;
       }

       if (App.COLLECTORS_EDITION && m_gameLogoTextureCE != null)
           m_gameLogoTexture = m_gameLogoTextureCE;

       if (m_gameLogoTexture != null)
       {
           Sprite Image2 = Sprite.Create("Logo3", null, m_gameLogoTexture);
           Image2.HotSpotToCenter();
           Image2.AttachTo(m_ScrolledObject);
           // Placed 225 units above the cursor. Only half its height is subtracted afterwards.
           Image2.transform.localPosition = new Vector3(0f, m_MaxPositionY + 225f, -100f);
           
           var text = LocalizedText.Create("premium_edition", "common");
           text.AttachTo(Image2);
           TextMesh tm = text.GetComponent<TextMesh>();
           tm.font = MainFont;
           tm.lineSpacing = 1;
           tm.characterSize = 10;
           tm.renderer.sharedMaterial = MainFont.material;
           tm.AlignWords(500);
           tm.alignment = TextAlignment.Center;
           tm.anchor = TextAnchor.UpperCenter;
           tm.renderer.material.color = new Color32(223, 182, 108, 255);
           tm.transform.localPosition = new Vector3(0, 18, -10);
           
           m_MaxPositionY -= Image2.renderer.bounds.size.y / 2 + 10f;
       }
       

       m_MaxPositionY -= 25f;
        var Entries = Localization.TableKeys("credits");
        foreach(string Entry in Entries)
        {
        LocalizedText LocText = LocalizedText.Create(Entry, "credits");
        LocText.AttachTo(m_ScrolledObject);
        LocText.transform.localScale = new Vector3(15f, 15f, 1f);
        TextMesh Text = LocText.GetComponent<TextMesh>();
        Text.font = MainFont;
        Text.lineSpacing = 1f;
        Text.renderer.sharedMaterial = MainFont.material;
        Text.AlignWords(367f);
        Text.alignment = TextAlignment.Center;
        Text.anchor = TextAnchor.UpperCenter;
        // Keys containing "title" become yellow headings with 20 extra units of space above them.
        if(Entry.Contains("title"))
        {
            Text.renderer.material.color = Color.yellow;
            m_MaxPositionY -= 20f;
        }
        Text.transform.localPosition = new Vector3(0f, m_MaxPositionY, 0f);
        m_MaxPositionY -= Text.renderer.bounds.size.y + 10f;
       }
        // Hidden while built and shown after the same half-second delay used for the panels.
        m_ScrolledObject.SetActive(false);

        AddTimer(0.5f, t =>
            {
                m_ScrolledObject.SetActive(true);
            }
            );
    }


    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            App.LoadLevel("main_menu");
        }

        if (m_ScrolledObject != null)
            m_ScrolledObject.transform.localPosition += new Vector3(0f, timeDelta * ScrollSpeed, 0f);
        // Exit threshold example: with a cursor of -3000 and Size.y 1080, the limit is |-3000 -
        // 1404| = 4404. Starting from y 100 at 30 units per second, that takes about 143 seconds.
        if (m_ScrolledObject.transform.localPosition.y > Mathf.Abs(m_MaxPositionY - Size.y*1.3f))
        {
            App.LoadLevel("main_menu");
        }
    }

}

/*
 * Room scene linking back to "29_main_desk" and zooming into the compass and the table.
 * ValidateLayers runs at Start and after every zoom closes. It maps flags set by those zooms onto
 * which sprites are shown: glass cut, crystal taken, flask, paper, capsule, door and letter steps.
 * Once "30_table_kapsula_otprav" is set, the cage animation raises a button to find, and holding
 * the "30_button" tool completes the scene on the map. Hovering the lever plays its animation and
 * horn sound, and the lever comes back three seconds after the animation ends.
 */
using UnityEngine;

public class Scene_30_deskhouse : QuestScene 
{
    public const string GS_DESKHOUSE_BUTTON_PLAYED = "30_deskhouse_button_played_ok";

    [SerializeField]
    private ActiveZone m_zonePortalBack;

    [SerializeField]
    private ActiveZone m_zoneZoomCompass;

    [SerializeField]
    private ActiveZone m_zoneZoomTable;

    [SerializeField]
    private ActiveZone m_zoneFindButton;

    [SerializeField]
    private ActiveZone m_zoneRichag;

    [SerializeField]
    private Sprite m_layerCompasGlass;

    [SerializeField]
    private Sprite m_layerCompassGlassCutted;

    [SerializeField]
    private Sprite m_layerCristall;

    [SerializeField]
    private Sprite m_arm1082;

    [SerializeField]
    private Sprite m_cork1;

    [SerializeField]
    private Sprite m_cork2;

    [SerializeField]
    private Sprite m_glass1;

    [SerializeField]
    private Sprite m_glass2;

    [SerializeField]
    private Sprite m_glass3;

    [SerializeField]
    private Sprite m_paper;

    [SerializeField]
    private Sprite m_mailDoor;

    [SerializeField]
    private CompositionSequence m_kletka2;

    [SerializeField]
    private CompositionSequence m_Anim_Richag1;

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "29_main_desk";

        // The back portal uses a move-down cursor.
        CreateLevelLink(m_zonePortalBack, "29_main_desk", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomCompass, "30_zoom_compass");
        CreateZoomLink(m_zoneZoomTable, "30_zoom_table");

        m_layerCompassGlassCutted.Hide();
        m_cork1.Hide();
        m_glass1.Hide();
        m_glass3.Hide();
        m_paper.Hide();
        m_mailDoor.Hide();
        m_Anim_Richag1.Stop();       
        m_kletka2.Stop();
        m_zoneFindButton.Hide();


        Debug.Log("startLoc30");
    }

    public override void Start()
    {
        base.Start();

        AudioSystem.StopMusic();

        AudioSystem.PlayInternoise("30/30_internoise");

        // This fires on mouse enter, not on click; hiding the zone prevents retriggering while the
        // animation and the three-second timer run.
        m_zoneRichag.onMouseEnter += delegate(MouseResponder enter)
        {
            m_zoneRichag.Hide();
            m_Anim_Richag1.Play();
			PlaySound("30/30_gudok", false);
            // Plain assignment replaces any earlier finish handler, so repeated hovers do not pile
            // up timers.
            m_Anim_Richag1.onFinish = delegate(CompositionSequence fin)
            {
                AddTimer(3, delegate(Timer timer)
                {
                    m_zoneRichag.Show();
                });
            };
        };


        AddFindToolTask("30_button", m_arm1082.gameObject, m_zoneFindButton, delegate(Task task)
        {
            Debug.Log("button_finded");
        });


      

        // Applies saved state on entry, since flags may have been set before this scene loaded.
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        // Stops the ambient noise started in Start.
        AudioSystem.StopInternoise();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Re-reads the flags each time a zoom closes, so changes made inside the zoom appear in
        // the room.
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has(Scene_30_zoom_compass.GS_COMPASS_GLASS_CUTED) == true)
        {
            m_layerCompasGlass.Hide();
            m_layerCompassGlassCutted.Show();
        }

        if (GameState.Has(Scene_30_zoom_compass.GS_COMPASS_CRISTAL_FIND) == true)
        {
            m_layerCristall.Hide();
        }


        // The played flag is set only when the cage animation finishes, so the raise plays once
        // after the capsule is sent; the button zone appears at that finish.
        if ((GameState.Has("30_table_kapsula_otprav")==true)&&(GameState.Has(GS_DESKHOUSE_BUTTON_PLAYED)==false))
        {     
        
            m_kletka2.Play();
            AudioSystem.PlaySound("30/30_podnimaetsya_knopka");
            m_kletka2.onFinish += delegate(CompositionSequence kletkaok)
            {
                GameState.SetIfNot(GS_DESKHOUSE_BUTTON_PLAYED);               
                m_zoneFindButton.Show();
            };

        }

        if (GameState.Has(GS_DESKHOUSE_BUTTON_PLAYED)==true)
        {
            
            // After the raise, the cage is rewound instead of played, as in the restore branches
            // of the zoom scenes.
            m_kletka2.Rewind();
           
        }


        // The button stays findable until the tool is in the inventory.
        if ((GameState.Has(GS_DESKHOUSE_BUTTON_PLAYED)) && (Tools.Have("30_button")==false))
        {
            m_zoneFindButton.Show();
        }

        // Later checks override earlier ones: the paper shown at "30_table_paper_ok" is hidden
        // again at "30_table_paper_ready", and "30_table_letter_on_tube" hides the glass, cork and
        // door sprites shown above.
        if (GameState.Has("30_table_kolba_kley_ok") == true)
        {
            m_glass2.Hide();
            m_glass1.Show();
        }

        if (GameState.Has("30_table_paper_ok") == true)
        {
            m_paper.Show();
        }
        
        if (GameState.Has("30_table_kapsula_ready") == true)
        {
            m_cork1.Show();
            m_cork2.Hide();
        }

        if (GameState.Has("30_table_paper_ready") == true)
        {
            m_paper.Hide();
        }

        if (GameState.Has("30_table_door_open") == true)
        {
            m_mailDoor.Show();
        }

        if (GameState.Has("30_table_letter_on_tube") == true)
        {
            m_glass1.Hide();
            m_cork1.Hide();
            m_mailDoor.Hide();
        }

        if (Tools.Have("30_button") == true)
        {
            // Completion depends only on holding the button tool.
            Map.CompleteScene("30_deskhouse");
        }
    }
}

/*
 * Plays out the table puzzle. Placing the "28_map" tool shows the map and symbols and enables the
 * glass zone. Clicking the glass plays a closing animation, then a hieroglyph animation, and then
 * grants the "29_hierogrif_code" tool that the code lock scene consumes. The garden knife is a
 * separate find. ValidateLayers closes the view once both the knife and the code flags are set.
 */
using UnityEngine;

public class Scene_29_zoom_table : ZoomSceneWide
{
    public const string GS_TABLE_GARDEN_KNIFE_FINDED = "29_table_garden_knife_finds";
    public const string GS_TABLE_HIEROGRIF_CODE = "29_table_hierogrif_code_finds";
    public const string GS_DESK_TABLE_MAP_OK = "29_table_map_ok";
    public const string GS_DESK_GLASS_MAP_OK = "29_table_map_glass_ok";

    [SerializeField]
    private ActiveZone m_zoneUseGlass;

    [SerializeField]
    private ActiveZone m_zoneUseMap;

    [SerializeField]
    private ActiveZone m_zoneGardenKnife;

    [SerializeField]
    private ActiveZone m_zoneTipGlass;


    [SerializeField]
    private Sprite m_layerMap;

    [SerializeField]
    private Sprite m_layerSymbols;

    [SerializeField]
    private Sprite m_layerGardenKnife;

    [SerializeField]
    private CompositionSequence m_Close2;

    [SerializeField]
    private CompositionSequence m_Ieroglifi1;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc29_zoom_table");

        m_layerMap.Hide();
        m_layerSymbols.Hide();
        m_Close2.Stop();
        m_Ieroglifi1.StopAndHide();

        // The glass zone is hidden until the map is placed.
        m_zoneUseGlass.Hide();
    }

    public override void Start()
    {
        base.Start();


        ShowTipOnClick(m_zoneTipGlass, "29_zoom_table_glass_click");
        ShowTipOnClick(m_zoneUseMap, "29_zoom_table_map_place_click");





        AddApplyToolTask("28_map", m_zoneUseMap, delegate(Task task)
            {
                GameState.SetIfNot(GS_DESK_TABLE_MAP_OK);
                

                m_zoneUseMap.Hide();
                m_zoneTipGlass.Hide();
                // Map placement is the only step that shows the glass zone, which enforces the
                // order map then glass.
                m_zoneUseGlass.Show();
                m_layerMap.Show();
                m_layerSymbols.Show();


                if (!task.complete)
                    AudioSystem.PlaySound("29/29_insert_map");
            });


        AddTriggerTask(m_zoneUseGlass, delegate(Task task)
        {
            m_zoneUseGlass.Hide();
            GameState.SetIfNot(GS_DESK_GLASS_MAP_OK);
            if (!task.complete)
            {

                m_Close2.Play();
                AudioSystem.PlaySound("29/29_close_glass");

                // The handlers are chained so the hieroglyphs start only when the glass finishes
                // closing, and the tool is granted only when the hieroglyphs finish.
                m_Close2.onFinish += delegate(CompositionSequence glass_close)
                {


                    m_Ieroglifi1.ShowAndPlay();

                    AudioSystem.PlaySound("29/29_write");

                    m_Ieroglifi1.onFinish += delegate(CompositionSequence hierogriph)
                    {

                        ToolFoundScreen.Show(Tools.Add("29_hierogrif_code"));
                        // The code flag is set only at the end of the chain, while
                        // GS_DESK_GLASS_MAP_OK is set when the glass is first clicked.
                        GameState.SetIfNot(GS_TABLE_HIEROGRIF_CODE);
                        InventoryPanel.Reload();
                        ValidateLayers();
                    };

                };
            }
            else
            {
                // Restoring rewinds both sequences instead of playing them.
                m_Close2.Rewind();
                m_Ieroglifi1.Rewind();
                // This guard grants the code here only if the flag is missing, for example when
                // the glass flag was set but the animation chain never reached its end; otherwise
                // the tool is not added twice.
                if (!GameState.Has(GS_TABLE_HIEROGRIF_CODE))
                {
                    ToolFoundScreen.Show(Tools.Add("29_hierogrif_code"));
                    GameState.SetIfNot(GS_TABLE_HIEROGRIF_CODE);
                    InventoryPanel.Reload();
                }
                ValidateLayers();
            }


        },Cursor.Type.HandAnimated);



        // Passes the knife sprite's object with the zone; the callback sets the knife flag and
        // rechecks whether the view can close.
        AddFindToolTask("29_garden_knife", m_layerGardenKnife.gameObject, m_zoneGardenKnife, delegate(Task task)
                            {
                                GameState.SetIfNot(GS_TABLE_GARDEN_KNIFE_FINDED);
                                ValidateLayers();
                            });


    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // This is called from both the knife and code callbacks, so whichever item is obtained
        // last closes the view.
        if ((GameState.Has(GS_TABLE_GARDEN_KNIFE_FINDED)) && (GameState.Has(GS_TABLE_HIEROGRIF_CODE)))
            Disable();
    }
}

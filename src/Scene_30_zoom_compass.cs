/*
 * Compass puzzle in three steps. The glass cutter cuts the glass and, after the animation, reveals
 * the knife zone. The garden knife replaces the four holder sprites with the handle animation and
 * then reveals the crystal. Taking the crystal sets its flag and closes the view.
 * Scene_30_deskhouse reads the glass and crystal flags to update its layers. The knife is shared
 * with the palm scene: ValidateLayers sets its tool state to 0 once both scenes have recorded a
 * knife use.
 */
using UnityEngine;

public class Scene_30_zoom_compass : ZoomSceneTall
{
    public const string GS_COMPASS_GLASS_CUTED = "30_compass_glass_cuted";
    public const string GS_COMPASS_CRISTAL_FIND = "30_compass_cristall_find";
    public const string GS_COMPASS_KNIFE_USED = "30_compass_knife_used";



    [SerializeField]
    private CompositionSequence m_animGlassCutting;

    [SerializeField]
    private CompositionSequence m_animHandleAction;

    [SerializeField]
    private GameContainer m_layerCrystal;

    [SerializeField]
    private Sprite m_holder1;

    [SerializeField]
    private Sprite m_holder2;

    [SerializeField]
    private Sprite m_holder3;

    [SerializeField]
    private Sprite m_holder4;

    [SerializeField]
    private ActiveZone m_zoneApplyGlassCutter;

    [SerializeField]
    private ActiveZone m_zoneApplyKnife;

    [SerializeField]
    private ActiveZone m_zoneFindCrystal;

    public override void Awake()
    {
        base.Awake();
        // Stop, not StopAndHide, leaves the glass sequence visible while the handle sequence
        // starts hidden.
        m_animGlassCutting.Stop();
        m_animHandleAction.StopAndHide();



        // Knife and crystal zones start hidden and are revealed one after the other.
        m_zoneApplyKnife.Hide();
        m_zoneFindCrystal.Hide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneApplyGlassCutter, "30_zoom_compass_glass_click");

        AddApplyToolTask("29_glass_cutter", m_zoneApplyGlassCutter, delegate(Task task)
            {
                GameState.SetIfNot(GS_COMPASS_GLASS_CUTED);


                if (!task.complete)
                {
                    m_zoneApplyGlassCutter.Hide();
                    m_animGlassCutting.Play();

                    AudioSystem.PlaySound("30/30_glass_cut");

                    // On first use the knife zone appears only when the cut animation ends; the
                    // restore branch shows it immediately.
                    m_animGlassCutting.onFinish += delegate(CompositionSequence finish)
                    {
                        m_zoneApplyKnife.Show();
                    };
                }
                else
                {
                    m_zoneApplyGlassCutter.Hide();
                    m_animGlassCutting.Rewind();
                    m_zoneApplyKnife.Show();
                }
            });





        ShowTipOnClick(m_zoneApplyKnife, "30_zoom_compass_crystal_click");

        AddApplyToolTask("29_garden_knife", m_zoneApplyKnife, delegate(Task task)
            {
                if (InventoryPanel.instance != null)
                    InventoryPanel.instance.DropActiveTool();

                // The flag is set before ValidateLayers so the shared-knife check sees this use.
                GameState.SetIfNot(GS_COMPASS_KNIFE_USED);
                ValidateLayers();
                if (!task.complete)
                {


                    // The four holder sprites are hidden because the handle sequence shows them
                    // bent.
                    m_zoneApplyKnife.Hide();
                    m_holder1.Hide();
                    m_holder2.Hide();
                    m_holder3.Hide();
                    m_holder4.Hide();
                    m_animHandleAction.ShowAndPlay();

                    AudioSystem.PlaySound("30/30_otgib_usk");

                    m_animHandleAction.onFinish += delegate(CompositionSequence finish)
                    {
                      
                        // The crystal zone appears only after the handle animation finishes.
                        m_zoneFindCrystal.Show();
                    };

                }
                else
                {
                    m_zoneApplyKnife.Hide();
                    m_holder1.Hide();
                    m_holder2.Hide();
                    m_holder3.Hide();
                    m_holder4.Hide();
                    m_animHandleAction.Show();
                    m_animHandleAction.Rewind();
                    m_zoneFindCrystal.Show();

                }


            }, true);



        AddFindToolTask("30_crystal", m_layerCrystal.gameObject,m_zoneFindCrystal, delegate(Task task)
            {
                // Scene_30_deskhouse checks this flag to hide its crystal sprite.
                GameState.SetIfNot(GS_COMPASS_CRISTAL_FIND);
                Disable();
            });

    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // "29_palm_knife_used" is the value of Scene_29_zoom_palm.GS_KNEFE_PALM_USED, so this
        // mirrors the palm scene's check.
        if ((GameState.Has("29_palm_knife_used"))&&(GameState.Has(GS_COMPASS_KNIFE_USED)))
        {
            Tools.Get("29_garden_knife").state = 0;
            InventoryPanel.Reload();
        }
    }
    
   
 

}

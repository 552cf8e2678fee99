/*
 * A tent scene that reflects progress in four zooms (boots, bag, table, hand) by hiding layers for
 * items that are already gone. Awake links back to 37_career_bottom and to each zoom. Start begins
 * the music, the termite animations and the leg hover. ValidateLayers checks GameState flags and
 * tool ownership, and OnZoomClose re-runs it after any zoom closes, so changes made inside a zoom
 * appear straight away.
 */
using System.Collections.Generic;
using UnityEngine;

public class scene_39_tent : QuestScene
{

    [SerializeField]
    private ActiveZone m_zonePortalBack;

    [SerializeField]
    private ActiveZone m_zoneZoomBoots;

    [SerializeField]
    private ActiveZone m_zoneZoomBag;

    [SerializeField]
    private ActiveZone m_zoneZoomHand;

    [SerializeField]
    private ActiveZone m_zoneZoomTable;

    [SerializeField]
    private ActiveZone m_zoneZlodeyLegs;

    [SerializeField]
    private Sprite m_layerLaces;

    [SerializeField]
    private Sprite m_layerBagCover;

    [SerializeField]
    private Sprite m_layerBagCoverOpen;

    [SerializeField]
    private Sprite m_layerRope;

    [SerializeField]
    private Sprite m_layerLinza;

    [SerializeField]
    private Sprite m_layerMedalion;

    [SerializeField]
    private CompositionSequence m_termit16;

    [SerializeField]
    private CompositionSequence m_termit27;

    [SerializeField]
    private CompositionSequence m_anim_NogaIdle3;

    [SerializeField]
    private CompositionSequence m_anim_NogaMove2;

    [SerializeField]
    private DreamscopeRegion m_dreamscopeRegionDream;

    /// <summary>
    /// Passed to PlayMusic together with "track02".
    /// </summary>
    private List<string> randomMusic = new List<string>
    {
        "track01",
        "track101",
        "track103",
        "track104",
        "track105"
    };

    public override void Awake()
    {
        base.Awake();
		m_returnLocationID = "37_career_bottom";
        CreateLevelLink(m_zonePortalBack, "37_career_bottom", Cursor.Type.MoveDown);
        Debug.Log("startLoc39");
        m_termit16.Stop();
        m_termit27.Stop();
        CreateZoomLink(m_zoneZoomBoots, "39_zoom_boots");
        CreateZoomLink(m_zoneZoomBag, "39_zoom_bag");
        CreateZoomLink(m_zoneZoomTable, "39_zoom_table");
        CreateZoomLink(m_zoneZoomHand, "39_zoom_hand");
        m_layerBagCoverOpen.Hide();
    }

    public override void Start()
    {
        base.Start();
        AudioSystem.PlayMusic("track02", randomMusic);
        PlayRandomAnimation(m_termit16, new Vector2(4f, 12f));
        PlayRandomAnimation(m_termit27, new Vector2(4f, 12f));
        // Swaps the idle leg animation for the move animation. The zone is hidden so hovering
        // cannot restart it, and the zone and idle loop come back when the animation finishes.
        m_zoneZlodeyLegs.onMouseEnter += delegate(MouseResponder enter)
        {
            m_zoneZlodeyLegs.Hide();
            m_anim_NogaIdle3.StopAndHide();
            m_anim_NogaMove2.ShowAndPlay();
            m_anim_NogaMove2.onFinish = delegate(CompositionSequence fin)
            {
                m_anim_NogaMove2.StopAndHide();
                m_anim_NogaIdle3.ShowAndPlay();
                m_zoneZlodeyLegs.Show();
            };
        };
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // Each check only hides layers and never shows them again, and each runs independently of
        // the others.
        if (GameState.Has("39_zoom_boots_disabled"))
        {
            m_layerLaces.Hide();
        }
        if (GameState.Has("39_zoom_bag_knife_used"))
        {
            // The rope layer goes away on the knife flag from the bag zoom, not on the rope-cut
            // constant.
            m_layerRope.Hide();
        }
        if (GameState.Has("39_zoom_bag_open"))
        {
            m_layerBagCover.Hide();
            m_layerBagCoverOpen.Show();
        }
        if (GameState.Has("39_zoom_bag_lence_off"))
        {
            m_layerLinza.Hide();
        }
        // The medallion is tied to owning the amulet tool, which the hand zoom adds, rather than
        // to a flag.
        if (Tools.Have("39_transformation_amilet"))
        {
            m_layerMedalion.Hide();
        }
        Dreamscope.ShowChargedIfNeeded(this);
    }
}

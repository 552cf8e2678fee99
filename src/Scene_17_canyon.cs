/*
 * Sets up the canyon scene. On load it unlocks chapter_06, completes chapter_05 and links to
 * 18_entrance_tower and the toolbox zoom, and Start offers the tongs as a tool to find. The axe
 * layer is hidden once 20_pick is held; that tool is taken in the toolbox zoom and takes effect
 * here when the zoom closes and ValidateLayers runs.
 */
using UnityEngine;

public class Scene_17_canyon : QuestScene
{
    #region Game State keys

    public const string GS_ZTM_PLAYED = "17_ztm_played";
	#endregion
    [SerializeField] private ActiveZone m_zoneEntranceTower;
    [SerializeField] private ActiveZone m_zoneTongs;
    [SerializeField] private ActiveZone[] m_zonesPiecesIron;
    [SerializeField] private ActiveZone m_zoneZoomToolbox;
    [SerializeField] private ActiveZone m_zonePirateBase;
    [SerializeField] private Sprite m_layerTongs;
    [SerializeField] private Sprite m_layerAxe;
    [SerializeField] private Sprite m_blackSquare;

	public override void Awake()
    {
        base.Awake();
        // These chapter calls run on every load, not just the first.
        Map.UnlockChapter("chapter_06");

		Map.CompleteChapter("chapter_05");

        m_blackSquare.Hide();
        CreateLevelLink(m_zoneEntranceTower, "18_entrance_tower");
        if (GameState.Has(GS_ZTM_PLAYED))
        {
            m_blackSquare.Hide();
        }
    }

    public override void Start()
    {
        base.Start();
        // Music gives way to this scene's internoise, which OnLeave stops.
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("17/17_internoise");
        CreateZoomLink(m_zoneZoomToolbox, "17_zoom_toolbox");

		AddFindToolTask("17_tongs", m_layerTongs.gameObject, m_zoneTongs);
        ShowTipOnClick(this.m_zonePirateBase, new string[] { "17_pirate_base_tip" });
	}

	public override void OnLeave()
	{
		base.OnLeave();
        AudioSystem.StopInternoise();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
		base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
		if(Tools.Have("20_pick")) m_layerAxe.Hide();
	}
}

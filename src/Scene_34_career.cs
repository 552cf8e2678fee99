/*
 * Sets up a quest scene with links up to 35_cage and back to 33_house_indoor, two tools to find
 * and two tips. ValidateLayers runs in Start and after every zoom closes. A rope ladder flag set
 * elsewhere then shows the ladder, and holding both found tools marks the scene complete.
 */
using UnityEngine;

public class Scene_34_career : QuestScene
{
	// links
	[SerializeField] private ActiveZone m_zonePortal35Cage;
	[SerializeField] private ActiveZone m_zonePortalBack;	
	[SerializeField] private ActiveZone m_zoneFindHammer;
	[SerializeField] private ActiveZone m_zoneFindSlingshot;
	[SerializeField] private ActiveZone m_zoneMagicMashineTip;
	[SerializeField] private ActiveZone m_zoneAltharTip;
	[SerializeField] private GameContainer m_layerHammer;
	[SerializeField] private Sprite m_layerSlingshot;
	[SerializeField] private GameContainer m_layerRopeLadder;

	// ################################################
	// scene methods
		
	// awake
	public override void Awake()
	{
		base.Awake();
		
		m_returnLocationID = "33_house_indoor";

		CreateLevelLink(m_zonePortal35Cage, "35_cage", Cursor.Type.MoveUp);
		CreateLevelLink(m_zonePortalBack, "33_house_indoor", Cursor.Type.MoveDown);

		Debug.Log("startLoc34");

		m_layerRopeLadder.Hide();
	}

	// start
	public override void Start()
	{
		base.Start();

		// Replaces the music with this scene's ambient loop, which OnLeave stops.
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("34/34_internoise");

		AddFindToolTask("34_hammer", m_layerHammer.gameObject, m_zoneFindHammer, delegate(Task task)
		{
		});

		AddFindToolTask("35_slingshot", m_layerSlingshot.gameObject, m_zoneFindSlingshot, delegate(Task task)
		{
		});

		ValidateLayers();

		ShowTipOnClick(m_zoneMagicMashineTip, "34_magic_mashine_tip");
		ShowTipOnClick(m_zoneAltharTip, "34_althar_tip");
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

		if(GameState.Has("36_rope_ladder_installed"))
		{
			m_layerRopeLadder.Show();
		}

		// Completion depends only on holding both tools, not on any flag of this scene.
		if(Tools.Have("34_hammer") && Tools.Have("35_slingshot"))
			Map.CompleteScene("34_career");
	}
}

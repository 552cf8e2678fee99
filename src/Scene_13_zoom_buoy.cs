/*
 * A round zoom over the buoy: finding the 13_skull tool sets GS_SKULL_UP, which the pier reads to
 * hide its buoy zoom, and then disables this zoom.
 */
using UnityEngine;

public class Scene_13_zoom_buoy : ZoomSceneRound {
	public const string GS_SKULL_UP = "13_zoom_buoy_skull_up";

	[SerializeField] private ActiveZone m_zoneSkull;
	[SerializeField] private GameContainer m_layerSkull;


	public override void Awake(){
		base.Awake();
		m_returnLocationID = "13_pier";
	}


	public override void Start(){
		base.Start();

		AddFindToolTask("13_skull", m_layerSkull.gameObject, m_zoneSkull, task => {
				GameState.SetIfNot(GS_SKULL_UP);
				Disable();
		});
	}
}

/*
 * Zoomed grille view: applying the skull item to its zone shows the skull layer, sets the skull
 * flag and closes the zoom after one second. The insert sound plays only when task.complete is
 * false.
 */
using UnityEngine;

public class Scene_13_zoom_grille : ZoomSceneRound
{

	public const string GS_SKULL_INPUT = "13_zoom_grille_skull_input";
	[SerializeField] private ActiveZone m_zoneApplySkull;
	[SerializeField] private Sprite m_layerSkull;
	public override void Awake ()
	{
		base.Awake ();
		m_returnLocationID = "13_pier";
		m_layerSkull.Hide ();
	}

	public override void Start ()
	{
		base.Start ();
		ShowTipOnClick (m_zoneApplySkull, "13_zoom_grille_skull_place_click");

		AddApplyToolTask("13_skull",m_zoneApplySkull,(task)=>{
			if(!task.complete){
				AudioSystem.PlaySound("13/13_insert_scull");
			}
			m_layerSkull.Show();
			GameState.SetIfNot(GS_SKULL_INPUT);
			AddTimer(1f, (timer)=>{
				Disable();
			});
		});
	}
}

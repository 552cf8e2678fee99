/*
 * A door-lock zoom. Finding the 28_clamp#1 tool reveals the card slot, and applying 28_perfocard
 * sets GS_DOOR_LOCK_PERFOCARD_USED and disables the zoom. The location scene reacts to that flag
 * by opening its door when the zoom closes.
 */
using UnityEngine;

public class Scene_28_zoom_door_lock : ZoomSceneRound	// zoom view
{
	[SerializeField] private ActiveZone m_zoneFindClamp3;
	[SerializeField] private ActiveZone m_zoneUsedPerfocard;
	
	[SerializeField] private Sprite m_layerClamp3;
	
	[SerializeField] private CompositionSequence m_Card1;

	public const string GS_CLAMP_3_DOOR_LOCK_FIND = "28_door_lock_clamp_3_find";
	public const string GS_DOOR_LOCK_PERFOCARD_USED = "28_door_lock_perfocard_used";

	public override void Awake()
	{
		base.Awake();
		
		Debug.Log ("startLoc28_zoom_door");
		m_zoneUsedPerfocard.Hide();
		m_Card1.Stop();
	}
	
	public override void Start()
	{	
		base.Start ();
		
		ShowTipOnClick(m_zoneUsedPerfocard, "28_lock_slot");
		
		AddApplyToolTask("28_perfocard", m_zoneUsedPerfocard, 
		                 delegate(Task task) {
			
			// A fresh insertion sets the flag only after the card animation ends. An already
			// complete task sets it at once and jumps the animation with Rewind(true).
			if(!task.complete) 
			{
				m_Card1.Play();
				AudioSystem.PlaySound("28/28_card_insert");
				m_Card1.onFinish += delegate(CompositionSequence cardused) {
					GameState.SetIfNot(GS_DOOR_LOCK_PERFOCARD_USED);
					Disable();
				};
			}
			else
			{
				GameState.SetIfNot(GS_DOOR_LOCK_PERFOCARD_USED);
				m_Card1.Rewind(true);
				Disable();
			}
		});
		
		AddFindToolTask("28_clamp#1", m_layerClamp3.gameObject, m_zoneFindClamp3,
		                delegate(Task task) {
			GameState.SetIfNot(GS_CLAMP_3_DOOR_LOCK_FIND);
			m_zoneUsedPerfocard.Show();
			ValidateLayers();
		});
		
		
		ValidateLayers();
	}
	
	public override void OnLeave()
	{
		base.OnLeave();
	}
	
	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}
}

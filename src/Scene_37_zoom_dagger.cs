/*
 * Zoom onto the dagger: applying the 01_amulet tool sets GS_DAGGER_OPENED and plays the opening
 * sequence, after which a pick-up zone appears. Clicking it adds 37_dagger to the inventory, or
 * reuses one already held, shows the found-tool screen and then disables the zoom. The parent
 * location reads the flag and the tool in its ValidateLayers when this zoom closes.
 */
using UnityEngine;

public class Scene_37_zoom_dagger : ZoomSceneTall {
	
	public const string GS_DAGGER_OPENED = "37_dagger_opened";
	
	[SerializeField]
	private ActiveZone m_zoneFindDagger;
	[SerializeField]
	private ActiveZone m_zoneUseAmulet;
	[SerializeField]
	private Sprite m_layerDagger;
	[SerializeField]
	
	private CompositionSequence m_Idle1;
	[SerializeField]
	private CompositionSequence m_Move2;

	public override void Awake () {
		base.Awake();
		Debug.Log("startLoc37_zoom_dagger");
		m_zoneFindDagger.Hide();
		m_Move2.StopAndHide();
	}
	public override void Start () {
		base.Start();
		ShowTipOnClick(m_zoneUseAmulet,"37_need_amulet");
		
		AudioSystem.PlaySound("37/37_atmo_hraniteli_loop", true);
		
		AddApplyToolTask("01_amulet",m_zoneUseAmulet,delegate(Task task) {
			// The flag is set before the complete check so both branches record the opened state.
			GameState.SetIfNot(GS_DAGGER_OPENED);
			m_zoneUseAmulet.Hide();
			if (task.complete == false)
			{
				m_Idle1.StopAndHide();
				m_Move2.ShowAndPlay();
				AudioSystem.PlaySound("37/37_instal_amulet_open_knife", false);
				AudioSystem.StopSound("37/37_atmo_hraniteli_loop");
				m_Move2.onFinish += delegate(CompositionSequence fin) {
				AudioSystem.StopSound("37/37_instal_amulet_open_knife");
				m_zoneFindDagger.Show();
				};
			}
			else
			{
				m_Idle1.StopAndHide();
				m_Move2.Show();
				m_Move2.Rewind(false);
				m_Move2.Rewind(true);
				m_zoneFindDagger.Show();
			}
		},false);
		
		AddTriggerTask(m_zoneFindDagger,delegate(Task task) {
			m_zoneFindDagger.Hide();
			m_layerDagger.Hide();
	
			// Tools.Get is used when the dagger is already held, so a second 37_dagger is not
			// added.
			Tool tool = (Tools.Have("37_dagger")) ? Tools.Get("37_dagger") :Tools.Add("37_dagger");
			
			ToolFoundScreen.Show(tool,delegate(ToolFoundScreen finish) {
				InventoryPanel.Reload();
				Disable();
			});
		},Cursor.Type.HandAnimated);
		
		
	}
	
	public override void OnLeave () {
		base.OnLeave();
		AudioSystem.StopSound("37/37_atmo_hraniteli_loop");
	}
	
	public override void ValidateLayers () {
		base.ValidateLayers();
	}
}

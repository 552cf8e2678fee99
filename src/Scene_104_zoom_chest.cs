/*
 * Zoomed chest that waits for one tool to be applied to a zone. Applying it clears a mini-quest
 * flag, hides the zone and plays a sequence with sound. When the sequence finishes, it records
 * GS_PERFOCARD_USED and disables the zoom.
 */
using UnityEngine;

public class Scene_104_zoom_chest : ZoomSceneWide
{
	public const string GS_PERFOCARD_USED = "104_zoom_chestoil_quarter_find";

	[SerializeField] ActiveZone   m_zoneUsedPerfocard;
	[SerializeField] CompositionSequence  m_Karta1;

	public override void Awake()
	{
		base.Awake();
		Debug.Log("startLoc104_zoom_chest");

		// The card sequence stays hidden until the tool is applied.
		m_Karta1.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneUsedPerfocard, "104_chest_need_perfocard");

		AddApplyToolTask("105_perfocard", m_zoneUsedPerfocard, (Task task) => {
			GameState.Set("mq_104_need_to_use_perfocard", false);
			m_zoneUsedPerfocard.Hide();
			m_Karta1.ShowAndPlay();
			AudioSystem.PlaySound("104/104_trafaret");
			// The flag is set and the zoom closed only when the sequence finishes, not at the
			// moment the tool is applied.
			m_Karta1.onFinish += (CompositionSequence fin) => {
				GameState.SetIfNot(GS_PERFOCARD_USED);
				Disable();
			};


		}, false);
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

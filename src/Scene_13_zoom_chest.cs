/*
 * Zoomed chest view: applying the key item to the keyhole zone opens the chest, and three find
 * zones (decoder, grease, jug) appear. Once all three finds have run, the zoom closes itself after
 * two seconds. The key task's callback branches on task.complete. When it is false, the callback
 * plays the key animation and reveals the cover and the find zones only after that animation's
 * onFinish fires. Otherwise it shows the opened cover and the zones at once. Each find callback
 * sets its own GameState flag and raises the shared m_toolFindIndex counter.
 */
using UnityEngine;

public class Scene_13_zoom_chest : ZoomSceneRound {

	public const string GREASE_OK = "13_chest_grease_ok";
	public const string JUG_OK = "13_chest_jug_ok";
	public const string CHEST_OPEN = "13_chest_opened";
	public const string GS_CODE_ONE_PART_OK = "13_chest_code_part_one_ok";

	[SerializeField] private ActiveZone m_zoneGrease;
	[SerializeField] private ActiveZone m_zoneJug;
	[SerializeField] private ActiveZone m_zoneApplyKey;
	[SerializeField] private ActiveZone m_zoneFindDecoder;

	[SerializeField] private GameContainer m_layerGrease;
	[SerializeField] private GameContainer m_layerJug;
	[SerializeField] private Sprite m_layerDecoder_A;

	[SerializeField] private CompositionSequence m_coverOpening2;
	[SerializeField] private CompositionSequence m_keyAction3;

	/// <summary>
	/// Counts find callbacks that have run in this scene instance. The three find tasks share it,
	/// and whichever callback brings it to 3 schedules Disable.
	/// </summary>
	private int m_toolFindIndex;

	public override void Awake ()
	{
		base.Awake ();
		m_returnLocationID = "13_pier";
		m_zoneGrease.Hide ();
		m_zoneJug.Hide ();
		m_zoneFindDecoder.Hide ();
		m_coverOpening2.StopAndHide ();
		m_keyAction3.Stop ();
	}

	public override void Start ()
	{
		base.Start ();

		ShowTipOnClick (m_zoneApplyKey, "13_zoom_chest_keyhole_click");

		AddApplyToolTask ("14_chest_key", m_zoneApplyKey, (task) => {
			if (!task.complete) {
				
				GameState.SetIfNot(CHEST_OPEN);
				m_keyAction3.Play();
				AudioSystem.PlaySound ("13/13_chest");
				m_zoneApplyKey.Hide ();
				m_keyAction3.onFinish += (finish) => { m_keyAction3.Hide();
				m_coverOpening2.ShowAndPlay();
			
				m_zoneGrease.Show ();
				m_zoneJug.Show ();
				m_zoneFindDecoder.Show ();
			};
			} else {
				GameState.SetIfNot(CHEST_OPEN);
				Debug.Log ("chest opened");
				m_zoneApplyKey.Hide ();
				m_coverOpening2.Show ();
				m_keyAction3.StopAndHide ();
				m_zoneGrease.Show ();
				m_zoneJug.Show ();
				m_zoneFindDecoder.Show ();

				m_coverOpening2.Rewind (true);
			}
		});

		AddFindToolTask("16_decoder#1", m_layerDecoder_A.gameObject, m_zoneFindDecoder, (task)=>{
			GameState.SetIfNot(GS_CODE_ONE_PART_OK);
			m_toolFindIndex++;
			Debug.Log (m_toolFindIndex);
			// Example: decoder, then jug, then grease gives 1, 2, 3, so the grease callback is the
			// one that schedules the 2 second timer.
			if (m_toolFindIndex == 3) {
				AddTimer (2f, (timer)=>{
					Disable();
				});
			}
		});
		AddFindToolTask ("13_grease", m_layerGrease.gameObject, m_zoneGrease, (task) => {
			GameState.SetIfNot (GREASE_OK);
			m_toolFindIndex++;
			Debug.Log (m_toolFindIndex);
			if (m_toolFindIndex == 3) {
				AddTimer (2f, (timer)=>{
					Disable();
				});
			}
		});
		AddFindToolTask ("13_jug", m_layerJug.gameObject, m_zoneJug, (task) => {
			GameState.SetIfNot (JUG_OK);
			m_toolFindIndex++;
			Debug.Log (m_toolFindIndex);
			if (m_toolFindIndex == 3) {
				AddTimer (2f, (timer)=>{
					Disable();
				});
			}
		});

		ValidateLayers ();
	}

	public override void ValidateLayers ()
	{
		base.ValidateLayers ();
	}
}

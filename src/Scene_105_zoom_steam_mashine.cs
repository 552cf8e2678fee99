/*
 * Zoomed steam machine with a decoy lever and a real lever. Before the glued card is applied,
 * clicking the decoy zone shows a tip and plays the m_Par2 sequence; the zone is hidden until that
 * sequence ends. Applying the glued card shows the card props, stops m_Par2 and swaps the decoy
 * for the real lever. The real lever plays m_Par3 and then reveals a find zone. Finding the card
 * there sets a mini-quest flag and disables the zoom.
 */
using UnityEngine;

public class Scene_105_zoom_steam_mashine : ZoomSceneTall
{
	[SerializeField] Sprite   m_glue10;
	[SerializeField] Sprite   m_key3;
	[SerializeField] Sprite   m_wood4;
	[SerializeField] Sprite   m_woodShadow5;
	[SerializeField] ActiveZone    m_zoneUsedGluedCard;
	[SerializeField] CompositionSequence      m_Par2;
	[SerializeField] ActiveZone    m_zoneLever;
	[SerializeField] CompositionSequence      m_Par3;
	[SerializeField] ActiveZone    m_zoneLeverFake;
	[SerializeField] ActiveZone    m_zoneCardFind;

	public override void Awake()
	{
		base.Awake();
		Debug.Log("startLoc105_zoom_steam_mashine");
		m_zoneLever.Hide();
		m_zoneCardFind.Hide();
		// m_Par2 is stopped but not hidden, unlike m_Par3, which stays hidden until the glued card
		// is applied.
		m_Par2.Stop();
		m_Par3.StopAndHide();
		m_glue10.Hide();
		m_key3.Hide();
		m_wood4.Hide();
		m_woodShadow5.Hide();
	}

	public override void Start()
	{
		base.Start();

		m_zoneLeverFake.onMouseClick += (MouseResponder click) => {
			
			Debug.Log("click without card");
			// Hiding the decoy zone while m_Par2 plays blocks a second click until the onFinish
			// handler shows it again.
			m_zoneLeverFake.Hide();
			ShowTip("105_steam_tip");
			m_Par2.Play();
			AudioSystem.PlaySound("105/105_cleaner_on_off");
			m_Par2.onFinish += (CompositionSequence finish) => {
				m_zoneLeverFake.Show();
			};


		};

		ShowTipOnClick(m_zoneUsedGluedCard, "105_steam_place_tip");

		AddApplyToolTask("103_glued_perfocard", m_zoneUsedGluedCard, (Task task) => {
			m_zoneUsedGluedCard.Hide();
			AudioSystem.PlaySound("105/105_put_stencil");
			m_glue10.Show();
			m_key3.Show();
			m_wood4.Show();
			m_woodShadow5.Show();
			m_Par3.Show();
			// m_Par2 and the decoy zone are removed here so only the real lever can be used from
			// now on.
			m_Par2.StopAndHide();
			m_zoneLever.Show();
			m_zoneLeverFake.Hide();

		}, false);


		AddTriggerTask(m_zoneLever, (Task task) => {
			m_zoneLever.Hide();
			// A first pull reveals the find zone only after m_Par3 finishes. A completed task
			// shows m_Par3, sets it with the two Rewind calls instead of playing it, and shows the
			// find zone at once.
			if(!task.complete)
			{
				m_Par3.Play();
				AudioSystem.PlaySound("105/105_cleaner_on_off");
				m_Par3.onFinish += (CompositionSequence fin) => {
					m_zoneCardFind.Show();
				};
			}
			else
			{
				m_Par3.Show();
				m_Par3.Rewind(false);
				m_Par3.Rewind(true);
				m_zoneCardFind.Show();
			}
		}, Cursor.Type.HandAnimated);

		// The card to find is drawn by m_key3, which is shown only after the glued card is
		// applied.
		AddFindToolTask("105_perfocard", m_key3.gameObject, m_zoneCardFind, (Task task) => {
			GameState.Set ("mq_104_need_to_use_perfocard", true);
			Disable();
		});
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

/*
 * Opens the motor housing behind the fan. Applying the wrench removes the screws and exposes two
 * clamp zones. Each clamp plays a front and a rear sequence, then sets its flag and reruns
 * ValidateLayers, which reveals the motor zone only when both flags exist. Taking the motor raises
 * the motor mini-quest flag and reveals clamp #5. Taking that clamp sets its flag, completes the
 * venting scene on the map and closes the zoom.
 */
using UnityEngine;

public class Scene_23_zoom_propeller : ZoomSceneWide
{
	public const string GS_SKOBA_1_OPENED = "23_skoba_1_opened";

	public const string GS_SKOBA_2_OPENED = "23_skoba_2_opened";

	public const string GS_CLAMP_5_FINDED = "23_clamp_5_finded";

	[SerializeField]
	private ActiveZone m_zoneFindClamp5;

	[SerializeField]
	private ActiveZone m_zoneUseWrench;

	[SerializeField]
	private ActiveZone m_zoneFindMotor;

	[SerializeField]
	private ActiveZone m_zoneOpenSkobez1;

	[SerializeField]
	private ActiveZone m_zoneOpenSkobez2;

	[SerializeField]
	private Sprite m_belt9;

	[SerializeField]
	private Sprite m_motor6;

	[SerializeField]
	private CompositionSequence m_wurupi1;

	[SerializeField]
	private CompositionSequence m_skoba1PeredDvigkom2;

	[SerializeField]
	private CompositionSequence m_skoba1ZaDvigkom8;

	[SerializeField]
	private CompositionSequence m_skoba2PeredDvigkom3;

	[SerializeField]
	private CompositionSequence m_skoba2ZaDvigkom7;

	public override void Awake()
	{
		base.Awake();
		Debug.Log("startLoc23_zoom_propeller");
		m_zoneFindMotor.Hide();
		m_zoneFindClamp5.Hide();
		m_zoneOpenSkobez1.Hide();
		m_zoneOpenSkobez2.Hide();
		// All sequences start stopped so nothing animates before its trigger.
		m_wurupi1.Stop();
		m_skoba1PeredDvigkom2.Stop();
		m_skoba1ZaDvigkom8.Stop();
		m_skoba2PeredDvigkom3.Stop();
		m_skoba2ZaDvigkom7.Stop();
	}

	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneUseWrench, new string[]
		{
			"23_vint_tip"
		});
		AddApplyToolTask("24_wrench", m_zoneUseWrench, delegate(Task task)
		{
			m_zoneUseWrench.Hide();
			// When the task is already complete, the screws are hidden and both clamp zones shown
			// at once, without the animation or sound.
			if (!task.complete)
			{
				m_wurupi1.Play();
				AudioSystem.PlaySound("23/23_vint_dvig", false);
				this.m_wurupi1.onFinish += delegate(CompositionSequence finish)
				{
					m_zoneOpenSkobez1.Show();
					m_zoneOpenSkobez2.Show();
					m_wurupi1.StopAndHide();
				};
			}
			else
			{
				m_wurupi1.StopAndHide();
				m_zoneOpenSkobez1.Show();
				m_zoneOpenSkobez2.Show();
			}
		}, false);
		AddTriggerTask(m_zoneOpenSkobez1, delegate(Task task)
		{
			m_zoneOpenSkobez1.Hide();
			if (!task.complete)
			{
				m_skoba1PeredDvigkom2.Play();
				m_skoba1ZaDvigkom8.Play();
				AudioSystem.PlaySound("23/23_zashelka_open", false);
				// The flag waits only on the rear sequence's finish; the front one plays alongside
				// it.
				this.m_skoba1ZaDvigkom8.onFinish += delegate(CompositionSequence fin1)
				{
					GameState.SetIfNot("23_skoba_1_opened");
					Debug.Log("скоба 1 открыта");
					ValidateLayers();
					Debug.Log("скоба 1 открыта - проверка");
				};
			}
			else
			{
				// Once the task is complete, both sequences are rewound and the flag and check are
				// applied with no sound.
				this.m_skoba1PeredDvigkom2.Rewind(false);
				this.m_skoba1PeredDvigkom2.Rewind(true);
				this.m_skoba1ZaDvigkom8.Rewind(false);
				this.m_skoba1ZaDvigkom8.Rewind(true);
				GameState.SetIfNot("23_skoba_1_opened");
				Debug.Log("скоба 1 открыта");
				ValidateLayers();
				Debug.Log("скоба 1 открыта - проверка");
			}
		}, null);
		AddTriggerTask(m_zoneOpenSkobez2, delegate(Task task)
		{
			m_zoneOpenSkobez2.Hide();
			if (!task.complete)
			{
				m_skoba2PeredDvigkom3.Play();
				m_skoba2ZaDvigkom7.Play();
				AudioSystem.PlaySound("23/23_zashelka_open", false);
				this.m_skoba2ZaDvigkom7.onFinish += delegate(CompositionSequence fin2)
				{
					GameState.SetIfNot("23_skoba_2_opened");
					Debug.Log("скоба 2 открыта");
					ValidateLayers();
					Debug.Log("скоба 2 открыта - проверка");
				};
			}
			else
			{
				this.m_skoba2PeredDvigkom3.Rewind(false);
				this.m_skoba2PeredDvigkom3.Rewind(true);
				this.m_skoba2ZaDvigkom7.Rewind(false);
				this.m_skoba2ZaDvigkom7.Rewind(true);
				GameState.SetIfNot("23_skoba_2_opened");
				Debug.Log("скоба 2 открыта");
				ValidateLayers();
				Debug.Log("скоба 2 открыта - проверка");
			}
		}, null);
		// This zone is shown only from the motor task's callback, so clamp #5 can be taken only
		// after the motor.
		AddFindToolTask("28_clamp#5", m_belt9.gameObject, m_zoneFindClamp5, delegate(Task task)
		{
			GameState.SetIfNot("23_clamp_5_finded");
			// Scene_23_venting uses this clamp flag and the motor tool to decide whether its
			// propeller zoom stays available.
			Map.CompleteScene("23_venting");
			Disable();
		});
		AddFindToolTask("23_motor", m_motor6.gameObject, m_zoneFindMotor, delegate(Task task)
		{
			GameState.Set("mq_26_need_apply_motor", true);
			m_zoneFindClamp5.Show();
		});
	}

	public override void OnLeave()
	{
		base.OnLeave();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// Whichever clamp finishes second reveals the motor zone; the first leaves it hidden.
		if (GameState.Has("23_skoba_1_opened") && GameState.Has("23_skoba_2_opened"))
		{
			Debug.Log("бечка становится");
			m_zoneFindMotor.Show();
		}
	}
}

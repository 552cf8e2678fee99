/*
 * Runs a boiler close-up where a handle tool is applied, a valve is turned to stop the steam, and
 * a lens is then picked up. Applying the handle plays the inserting animation, and only after it
 * ends does the valve zone appear. Clicking the valve plays the rotation and fades the steam; when
 * the rotation ends, the valve flag is stored and ValidateLayers runs. ValidateLayers swaps the
 * lens tip for the lens zone once the valve flag exists, and disables the scene once both the
 * valve and lens flags are stored.
 */
using UnityEngine;

public class Scene_21_zoom_boiler : ZoomSceneTall
{
	public const string GS_VALVE_CLICK = "21_zoom_boiler_valve_click";
	public const string GS_LENS_FIND = "21_zoom_boiler_lens_find";
	public const string GS_RUCHKA_INSERT = "21_zoom_boiler_ruchka_insert";
    [SerializeField]
	private CompositionSequence m_animationHandleInserting;

    [SerializeField]
	private CompositionSequence m_animationHandleRotation;

    [SerializeField]
	private CompositionSequence m_animationSteam;

    [SerializeField]
	private ActiveZone m_zoneApplyHandle;

    [SerializeField]
	private ActiveZone m_zoneClickValve;

    [SerializeField]
	private ActiveZone m_zoneLens;

    [SerializeField]
	private ActiveZone m_zoneLenceTip;

    [SerializeField]
	private Sprite m_layerLens;
    /// <summary>
    /// Hides the valve and lens zones so they appear only through the handle task or
    /// ValidateLayers.
    /// </summary>
    public override void Awake ()
	{
		base.Awake ();
		m_returnLocationID = "21_mountain_road";
		m_animationHandleInserting.Stop();
		m_animationHandleRotation.StopAndHide();
		m_zoneClickValve.Hide();
		m_zoneLens.Hide();
	}
	public override void Start ()
	{
		base.Start ();

		ShowTipOnClick(m_zoneApplyHandle, "21_zoom_boiler_need_handle");
		ShowTipOnClick(m_zoneLenceTip, "21_zoom_boiler_lence");

		AudioSystem.PlaySound("21/21_steam_1_idle_zoom", true);
		// The flag is set on both branches, so it is stored whether the handle is applied now or
		// restored as already complete.
		AddApplyToolTask ("22_handle", m_zoneApplyHandle, task => {
            GameState.SetIfNot(GS_RUCHKA_INSERT);
			if (!task.complete)
			{
				m_zoneApplyHandle.Hide ();
				m_animationHandleInserting.Play ();
            	AudioSystem.PlaySound("21/21_insert_handle", false);
				m_animationHandleInserting.onFinish += finish => {
					m_zoneClickValve.Show ();
				};
			} else {
				m_zoneApplyHandle.Hide ();
				m_animationHandleInserting.Rewind(true);
				m_zoneClickValve.Show ();
			}
		}, false);
		AddTriggerTask (m_zoneClickValve, task => {
			if (!task.complete) {
				m_animationHandleInserting.StopAndHide ();
				m_animationHandleRotation.ShowAndPlay ();
            	AudioSystem.PlaySound("21/21_ventil", false);
				// The steam fade and the stop of its looping idle sound are staggered on two
				// timers, 1.1 and 1.3, both started at the click.
				AddTimer (1.1f, timer => {
					m_animationSteam.FadeOutAndHide ();
				});
				AddTimer (1.3f, timer => {
                	AudioSystem.StopSound("21/21_steam_1_idle_zoom");
				});
				m_animationHandleRotation.onFinish += finish => {
					Debug.Log ("steam_stop_1");
					m_zoneClickValve.Hide ();
					GameState.SetIfNot (GS_VALVE_CLICK);
					ValidateLayers ();
				};
			} else
			{
				m_animationHandleInserting.StopAndHide ();
				m_animationHandleRotation.Show ();
				m_animationHandleRotation.Rewind (false);
				m_animationHandleRotation.Rewind (true);
				m_animationSteam.StopAndHide ();
				Debug.Log ("steam_stop_2");
                AudioSystem.StopSound("21/21_steam_1_idle_zoom");
				m_zoneClickValve.Hide ();
				GameState.SetIfNot (GS_VALVE_CLICK);
				ValidateLayers ();
			}
		}, Cursor.Type.HandAnimated);
		AddFindToolTask("21_lens", m_layerLens.gameObject, m_zoneLens, task => {
			GameState.SetIfNot(GS_LENS_FIND);
			ValidateLayers();
		});
	}

	public override void OnLeave ()
	{
		base.OnLeave ();
        AudioSystem.StopSound("21/21_steam_1_idle_zoom");
	}

	public override void ValidateLayers ()
	{
		base.ValidateLayers ();
		m_zoneLens.visible = GameState.Has(GS_VALVE_CLICK);
		m_zoneLenceTip.visible = !GameState.Has(GS_VALVE_CLICK);
		if (GameState.Has(GS_LENS_FIND) && GameState.Has(GS_VALVE_CLICK))
		{
			Disable();
		}
	}
}

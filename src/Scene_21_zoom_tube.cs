/*
 * Runs a tube close-up where a lamb bolt tool stops a steam leak, after which a batten can be
 * found. On start it swaps the location's idle steam loop for a zoomed loop, which OnLeave stops
 * again. Applying the bolt sets GS_LAMB_BOLT_APPLY, whose string the entrance scene's
 * ValidateLayers reads to start its own steam. After the bolt animation, the steam fades and the
 * batten zone replaces its tip. The scene disables itself once both the batten and bolt flags are
 * set.
 */
using UnityEngine;

public class Scene_21_zoom_tube : ZoomSceneRound
{
	public const string GS_BATTEN_FIND = "21_zoom_tube_batten_find";
	public const string GS_LAMB_BOLT_APPLY = "21_zoom_tube_lamb_bolt_apply";
    [SerializeField]
	private CompositionSequence m_animBoltAction;

    [SerializeField]
	private CompositionSequence m_animSteam;

    [SerializeField]
	private ActiveZone m_zoneBatten;

    [SerializeField]
	private ActiveZone m_zoneApplyLambBolt;

    [SerializeField]
	private ActiveZone m_zoneBattenTip;

    [SerializeField]
	private Sprite m_layerBatten;
    public override void Awake ()
	{
		base.Awake ();
		m_animBoltAction.StopAndHide();
		m_zoneBatten.Hide();
		m_returnLocationID = "21_mountain_road";
	}
	public override void Start ()
	{
		base.Start ();

        AudioSystem.StopSound("21/21_steam_2_idle");
        AudioSystem.PlaySound("21/21_steam_2_idle_zoom", true);

		ShowTipOnClick(m_zoneBattenTip, "21_zoom_tube_batten");
		ShowTipOnClick(m_zoneApplyLambBolt, "21_zoom_tube_lamb_bolt");
		AddFindToolTask ("21_batten", m_layerBatten.gameObject, m_zoneBatten, task => {
			GameState.SetIfNot(GS_BATTEN_FIND);
			ValidateLayers();
		});
		AddApplyToolTask ("22_lamb_bolt", m_zoneApplyLambBolt, task => {
			if (!task.complete)
			{
				GameState.SetIfNot(GS_LAMB_BOLT_APPLY);
				m_zoneApplyLambBolt.Hide ();
				m_animBoltAction.ShowAndPlay();
				AudioSystem.PlaySound("21/21_lamb_bolt", false);
				m_animBoltAction.onFinish += finish => {
					m_animSteam.FadeOutAndHide();

                    AudioSystem.StopSound("21/21_steam_2_idle_zoom");

					m_zoneBatten.Show();
					m_zoneBattenTip.Hide();
					ValidateLayers();
				};
			} else
			{
				GameState.SetIfNot(GS_LAMB_BOLT_APPLY);
				m_zoneApplyLambBolt.Hide ();
				m_animBoltAction.Show();
				m_animBoltAction.Rewind(true);
				m_animSteam.FadeOutAndHide();
                
                AudioSystem.StopSound("21/21_steam_2_idle_zoom");

				m_zoneBatten.Show();
				m_zoneBattenTip.Hide();
				ValidateLayers();
			}
		}, false);
	}

	public override void OnLeave ()
	{
		base.OnLeave ();
        AudioSystem.StopSound("21/21_steam_2_idle_zoom");
	}

	public override void ValidateLayers ()
	{
		base.ValidateLayers ();
		if (GameState.Has(GS_BATTEN_FIND) && GameState.Has(GS_LAMB_BOLT_APPLY))
		{
			Disable();
		}
	}
}

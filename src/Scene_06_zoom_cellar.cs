/*
 * Runs the dark cellar close-up. Applying the lightbulb sets 06_zoom_cellar_lightbulb_used, which
 * makes the channel show its cellar lights. It also fades out the dark background and reveals the
 * gaff, and taking the gaff disables this zoom. The scroll zone opens a postcard.
 */
using UnityEngine;

public class Scene_06_zoom_cellar : ZoomSceneTall
{
	[SerializeField]
	private Sprite m_backgroundDark;

	[SerializeField]
	private GameContainer m_layerGaff;

	[SerializeField]
	private GameContainer m_layerLamp;

	[SerializeField]
	private ActiveZone m_zoneGaff;

	[SerializeField]
	private ActiveZone m_zoneLightBulb;

    [SerializeField]
    private ActiveZone m_zoneScroll;

	public override void Awake()
	{
		base.Awake();

		// The gaff cannot be picked until the lightbulb has lit the cellar.
		m_zoneGaff.Hide();
	}

	public override void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneLightBulb, "06_zoom_cellar_click");

        m_zoneScroll.onMouseClick += delegate (MouseResponder click){
            ShowPostCard("post_06_1");
        };
        

		AddApplyToolTask("06_lightbulb", m_zoneLightBulb, delegate(Task task)
		{
			m_zoneLightBulb.Hide();
			GameState.SetIfNot("06_zoom_cellar_lightbulb_used");
			m_backgroundDark.FadeOutAndHide();

			if (!task.complete)
			{
				AudioSystem.PlaySound("06/06_lamp_insert");
				m_zoneGaff.Show();
			}
			else
			{
				m_zoneGaff.Show();
			}
		}, false);

		AddFindToolTask("06_gaff", m_layerGaff.gameObject, m_zoneGaff, delegate(Task task)
		{
			// Disables this zoom once the gaff has been taken.
			Disable();
		});
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);


	}
}

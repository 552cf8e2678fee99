/*
 * Zoomed switch drawn with three sprites. A first click steps from down to middle to up on timers,
 * then sets the switch flag and disables the zoom. A task that is already complete jumps straight
 * to the up sprite.
 */
using UnityEngine;

public class Scene_104_zoom_scales : ZoomSceneRound
{
	public const string GS_RUBILNIK_104_ON = "104_rubilnik_on";
	[SerializeField] ActiveZone   m_zoneClick;
	[SerializeField] Sprite       m_layerDown;
	[SerializeField] Sprite       m_layerMiddle;
	[SerializeField] Sprite       m_layerUp;

	public override void Awake()
	{
		base.Awake();
		m_layerMiddle.Hide();
		m_layerUp.Hide();
		Debug.Log("startLoc104_zoom_scales");
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneClick, (Task task) => {
			// First activation: the middle sprite shows at once, the up sprite 0.2 s later, and
			// the flag and Disable follow 0.5 s after that, about 0.7 s in all.
			if(!task.complete)
			{
				AudioSystem.PlaySound("104/104_rubilnik");
				m_layerDown.Hide();
				m_layerMiddle.Show();
				AddTimer(0.2f, (Timer timer) => {
					m_layerMiddle.Hide();
					m_layerUp.Show();
					AddTimer(0.5f, (Timer timer2) => {
						GameState.SetIfNot(GS_RUBILNIK_104_ON);
						Disable();
					});
				});
			}
			else
			{
				// Replay of a completed task sets the final picture without sound or timers, so
				// the flag and Disable happen in the same frame.
				m_layerDown.Hide();
				m_layerMiddle.Hide();
				m_layerUp.Show();
				GameState.SetIfNot(GS_RUBILNIK_104_ON);
				Disable();
			}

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

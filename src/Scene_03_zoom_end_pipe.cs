/*
 * Zoom where the corkscrew pulls a cork from the end pipe. m_anim plays to 1.6 seconds and reveals
 * the cork zone, and picking it plays the rest before the found-tool screen adds "03_cork".
 * Complete tasks rewind to the same points without sound.
 */
using UnityEngine;

public class Scene_03_zoom_end_pipe : ZoomSceneRound
{
	[SerializeField]
	private CompositionSequence m_anim;

	[SerializeField]
	private ActiveZone m_zoneApplyCorkscrew;

	[SerializeField]
	private ActiveZone m_zoneFindCork;

	[SerializeField]
	private CompositionElement m_layerCork;

	public override void Awake()
	{
		base.Awake();
		m_anim.Stop();
		m_zoneFindCork.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		// The water sound stops on entry while the cork is not held; the catacomb's ValidateLayers
		// starts it again.
		if(!Tools.Have("03_cork"))
		{
			AudioSystem.StopSound("03/03_water_falling");
		}
		ShowTipOnClick(m_zoneApplyCorkscrew, new string[] { "03_zoom_end_click_cork" });
		AddApplyToolTask("02_corkscrew", m_zoneApplyCorkscrew, delegate(Task task) {
			m_zoneApplyCorkscrew.Hide();
			if(!task.complete)
			{
				AudioSystem.PlaySound("03/03_corkscrew");
				m_anim.Play();
			// 1.6 seconds matches the PlayFrom point used when picking the cork, so the two halves
			// of m_anim join there.
			AddTimer(1.6f,delegate {
				m_zoneFindCork.Show();
				m_anim.Stop();
			});
			}
			else
			{
				m_anim.Rewind();
				m_anim.Rewind(false);
				m_anim.Rewind(1.6f);
				m_zoneFindCork.Show();
			}

		},false);
		AddTriggerTask(m_zoneFindCork, delegate(Task task) {
			if(!task.complete)
			{
				AudioSystem.PlaySound("03/03_cork_picked");
				m_anim.PlayFrom(1.6f);
				m_anim.onFinish += delegate(CompositionSequence finish) {
					// Once the screen closes, the inventory reloads with the new tool and the zoom
					// is disabled.
					ToolFoundScreen.Show(Tools.Add("03_cork"), delegate(ToolFoundScreen f) {
						InventoryPanel.Reload(true);
						Disable();
					});
				};
			}
			else
			{
				m_anim.Rewind();
				ToolFoundScreen.Show(Tools.Add("03_cork"), delegate(ToolFoundScreen f) {
					InventoryPanel.Reload(true);
					Disable();
				});
			}
			}, Cursor.Type.HandAnimated);
	}
}

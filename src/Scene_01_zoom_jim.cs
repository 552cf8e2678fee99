/*
 * Runs a two-step cover puzzle. Applying "01_nail" opens the cover and reveals the crystal slot,
 * and applying "02_crystal" closes the cover and switches the robot assistant to Deactivation. A
 * separate find task collects dial piece "01_dial#3". The scene disables itself only once both
 * "01_Zoom_Jim_disk_found" and "01_Zoom_Jim_crystal_applied" are set, and each callback checks the
 * other's flag, so the disk and the crystal can be finished in either order. Animations and sounds
 * play only when task.complete is false; otherwise the end pose is set directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_01_zoom_jim : ZoomSceneWide
{
	[SerializeField] private GameContainer 		m_disk3;	// Диск №3
	[SerializeField] private Sprite 			m_nailShadow;// Гвоздь в разрезе
	[SerializeField] private ActiveZone			m_zoneApplyNail; 			// Установить гвоздь
	[SerializeField] private ActiveZone			m_zoneApplyCrystal; 		// Установить бриллиант
	[SerializeField] private ActiveZone			m_zoneFindDisk; 			// Найти диск
	[SerializeField] private ActiveZone			m_zoneCoverClick; 			// Щелчок по крышке
	[SerializeField] private CompositionSequence 	m_animOpen; 				// Анимация открывания
	[SerializeField] private CompositionSequence 	m_animClose; 				// Анимация закрывания

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "01_princess_room";
		
		// The crystal slot stays hidden until the nail callback shows it, so the crystal cannot be
		// applied before the cover is open.
		m_zoneApplyCrystal.Hide();
		m_animClose.StopAndHide();
		m_animOpen.Stop();
	}
	public override void Start()
	{
		base.Start();

		if(IngamePanel.instance != null)
		{
			IngamePanel.instance.AddGoal(1,2,false);
		}

		ShowTipOnClick(m_zoneCoverClick, "01_zoom_jim_click_on_the_cover");
		ShowTipOnClick(m_zoneApplyNail, "01_zoom_jim_click_on_the_cover");
		
		AddApplyToolTask("01_nail", m_zoneApplyNail, delegate(Task task)
		{
			m_zoneApplyNail.Hide();
			GameState.Set("01_Zoom_Jim_Apply_Nail");
			if(!task.complete)
			{
				m_animOpen.Play();
				AudioSystem.PlaySound("01/01_nail_open_cover", false);
				m_animOpen.onFinish += delegate(CompositionSequence finish)
				{
					m_nailShadow.Hide();
					m_zoneCoverClick.Hide();
					m_zoneApplyCrystal.Show();
				};
			}
			else
			{
				m_nailShadow.Hide();
				m_animOpen.Rewind(false);
				m_animOpen.Rewind(true);
				m_zoneApplyCrystal.Show();
			}
			
		},false);
		
		AddFindToolTask("01_dial#3", m_disk3.gameObject, m_zoneFindDisk, delegate(Task task)
		{
			if (!task.complete)
			{
				// Диск №3
				GameState.Set("tutor_move_flag_3");
				// Same check as in the "01_dial#1" pickup: the flag is set only when the brush is
				// held and the dial reports exactly 4 pieces.
				if(Tools.Have("01_brush_powder") && Tools.Have("01_dial") && Tools.Get("01_dial").piecesFound == 4)
				{
					GameState.Set("mq_02_zoom_book_need_apply_powder_brush", true);
				}
			}
			GameState.SetIfNot("01_Zoom_Jim_disk_found");
			if(GameState.Has("01_Zoom_Jim_crystal_applied"))
			{
				Disable();
			}
		});
		ShowTipOnClick(m_zoneApplyCrystal, "01_zoom_jim_click_into_place_for_a_creistal");

		AddApplyToolTask("02_crystal", m_zoneApplyCrystal, delegate(Task task)
		{
			m_zoneApplyCrystal.Hide();
			// Clears the flag set by the nail callback, so the nail flag and the crystal flag are
			// not left set together.
			GameState.Remove("01_Zoom_Jim_Apply_Nail");
			if(!task.complete)
			{
				GameState.SetIfNot("01_Zoom_Jim_crystal_applied");
				m_animOpen.Hide();
				m_animClose.ShowAndPlay();
				AudioSystem.PlaySound("01/01_cristall_closed_cover", false);
				m_animClose.onFinish += delegate(CompositionSequence finish)
				{
					m_zoneCoverClick.Hide();
					RobotAssistant.SetState(RobotAssistant.State.Deactivation);
					if(GameState.Has("01_Zoom_Jim_disk_found"))
					{
						Disable();
					}
				};
			}
			else
			{
				GameState.SetIfNot("01_Zoom_Jim_crystal_applied");
				m_animOpen.Hide();
				m_animClose.Show();
				m_animClose.Rewind(true);
				m_zoneCoverClick.Hide();
				RobotAssistant.SetState(RobotAssistant.State.Deactivation);
				if(GameState.Has("01_Zoom_Jim_disk_found"))
				{
					Disable();
				}
				m_animClose.Rewind(true);
			}
		},false);
	}
}

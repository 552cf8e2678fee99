/*
 * Runs the board puzzle. Clicking the nail area plays a tree animation, applying "02_pliers" pulls
 * the nail and hands out "01_nail" and "01_tree", a frame rotation then reveals a board to click,
 * and the board's fall sets GS_BOARD_OPEN. ValidateLayers turns that flag into what is visible:
 * the key pickup zone and the eleven secret paper zones, all hidden in Awake, are shown only once
 * the flag exists. Each paper zone opens the postcard named "secret_paper_N" for its own number.
 * The find task for "01_ho_key" has an empty callback, so the key pickup has no scene-specific
 * effect here.
 */
using UnityEngine;

public class Scene_01_zoom_map : QuestScene
{
	public const string 			GS_BOARD_OPEN = "01_board_open";				// Доска открыта

	[SerializeField] private Sprite m_layerKey;			// ключ убрался
	[SerializeField] private ActiveZone			m_zoneBack; 				// Выход назад
	[SerializeField] private ActiveZone			m_zoneNail; 				// Зона применения плоскогубцев
	[SerializeField] private ActiveZone			m_zoneClikToFall; 			// Щелчок по гвоздю
	[SerializeField] private ActiveZone			m_zoneFindKey; 				// Найти ключ Хо

	[SerializeField] private ActiveZone			m_zoneSecretPaper1; 		// Секретный листб 1				
	[SerializeField] private ActiveZone			m_zoneSecretPaper2; 		// Секретный листб 2	
	[SerializeField] private ActiveZone			m_zoneSecretPaper3; 		// Секретный листб 3	
	[SerializeField] private ActiveZone			m_zoneSecretPaper4; 		// Секретный листб 4	
	[SerializeField] private ActiveZone			m_zoneSecretPaper5; 		// Секретный листб 5	
	[SerializeField] private ActiveZone			m_zoneSecretPaper6; 		// Секретный листб 6	
	[SerializeField] private ActiveZone			m_zoneSecretPaper7; 		// Секретный листб 7	
	[SerializeField] private ActiveZone			m_zoneSecretPaper8; 		// Секретный листб 8	
	[SerializeField] private ActiveZone			m_zoneSecretPaper9; 		// Секретный листб 9	
	[SerializeField] private ActiveZone			m_zoneSecretPaper10; 		// Секретный листб 10	
	[SerializeField] private ActiveZone			m_zoneSecretPaper11; 		// Секретный листб 11	

	[SerializeField] private CompositionSequence 	m_animActuonNail; 			// Анимация забирания гвоздя
	[SerializeField] private CompositionSequence 	m_animctionTree; 			// Анимация зеленого дерева
	[SerializeField] private CompositionSequence 	m_anim_rotate6; 			// анимация вращения рамки
	[SerializeField] private CompositionSequence 	m_anim_padenie5; 			// анимация рухнувшей доски

	public override void Awake()
	{
		base.Awake();
		
		// Awake hides every part that belongs to a later step; ValidateLayers shows the board-open
		// parts again whenever GS_BOARD_OPEN already exists.
		m_animActuonNail.StopAndHide();
		m_animctionTree.Stop();
		m_zoneClikToFall.Hide();
		m_zoneFindKey.Hide();
		
		m_zoneSecretPaper1.Hide();
		m_zoneSecretPaper2.Hide();
		m_zoneSecretPaper3.Hide();
		m_zoneSecretPaper4.Hide();
		m_zoneSecretPaper5.Hide();
		m_zoneSecretPaper6.Hide();
		m_zoneSecretPaper7.Hide();
		m_zoneSecretPaper8.Hide();
		m_zoneSecretPaper9.Hide();
		m_zoneSecretPaper10.Hide();
		m_zoneSecretPaper11.Hide();

		m_anim_rotate6.Stop();
		m_anim_padenie5.StopAndHide();
		CreateLevelLink(m_zoneBack, "01_princess_room", Cursor.Type.MoveDown);
		m_returnLocationID = "01_princess_room";
	}

	public override void Start()
	{
		base.Start();
		
		ShowTipOnClick(m_zoneNail, "01_zoom_map_click_tree");
		// This flag is reset to false on every Start, whatever value was stored before.
		GameState.Set("mq_01_zoom_map_need_apply_pliers",false);
		// The nail zone carries both this click handler and the pliers task. A plain click hides
		// the zone while the tree animation plays, and the finish handler shows the zone again and
		// stops and rewinds the sequence so it can play again on the next click.
		m_zoneNail.onMouseClick += (click) =>
		{
			m_animctionTree.Play();
			m_zoneNail.Hide();
			m_animctionTree.onFinish += (finishtree)=>
			{
				m_zoneNail.Show();
				m_animctionTree.Stop();
				m_animctionTree.Rewind(false);

			};
		};
		AddApplyToolTask("02_pliers", m_zoneNail, delegate(Task task)
		{
			m_zoneNail.Hide();
			
			if(!task.complete)
			{
				m_animctionTree.StopAndHide();
				m_animActuonNail.ShowAndPlay();
				AudioSystem.PlaySound("01/01_gvosd", false);
				
				m_animActuonNail.onFinish += delegate(CompositionSequence finish)
				{
					// The two found screens are chained: "01_tree" is added only from the close
					// callback of the "01_nail" screen. The frame rotation starts only after the
					// second screen closes, and only if "01_nail" is held.
					ToolFoundScreen.Show(Tools.Add("01_nail"),delegate(ToolFoundScreen tfs)
					{
						InventoryPanel.Reload(true);
						ToolFoundScreen.Show(Tools.Add("01_tree"),delegate(ToolFoundScreen tfs2)
						{
							InventoryPanel.Reload(true);
							
							if(Tools.Have("01_nail"))		
							{
								m_anim_rotate6.Play();
								AudioSystem.PlaySound("01/01_picture_first", false);
								// Plain assignment replaces any earlier onFinish handler on this
								// sequence instead of adding to it; the board fall below uses the
								// same form.
								m_anim_rotate6.onFinish = delegate(CompositionSequence fin_rotate)
								{
									m_anim_rotate6.StopAndHide();
									AudioSystem.StopSound("01/01_picture_first");
									m_anim_padenie5.Show();
									m_zoneClikToFall.Show();
								};
							}
						});
					});
					
				};
			}
			else
			{
				// When task.complete is already true, the nail animation jumps to its end and each
				// of the two tools not yet held is added with its own found screen. The fallen
				// board and its click zone are then shown without playing the rotation.
				m_animctionTree.StopAndHide();	
				m_animActuonNail.Rewind(true);
				
				if(!Tools.Have("01_nail"))
				{
					ToolFoundScreen.Show(Tools.Add("01_nail"),delegate(ToolFoundScreen tfs)
						{
							InventoryPanel.Reload(true);
						});
				}
				
				if(!Tools.Have("01_tree"))
				{
					ToolFoundScreen.Show(Tools.Add("01_tree"),delegate(ToolFoundScreen tfs)
						{
							InventoryPanel.Reload(true);
						});
				}
				
				m_anim_rotate6.StopAndHide();
				m_anim_padenie5.Show();
				m_zoneClikToFall.Show();
			}
			
		},false);
		
		// When animating, GS_BOARD_OPEN is set in the fall's finish handler; when complete, it is
		// set at once. In both cases ValidateLayers runs right after, so the key zone and the
		// papers appear together.
		AddTriggerTask(m_zoneClikToFall, delegate(Task task)
		{
			m_zoneClikToFall.Hide();
			if(!task.complete)
			{
				m_anim_padenie5.Play();
				AudioSystem.PlaySound("01/01_picture_second", false);
				m_anim_padenie5.onFinish = delegate(CompositionSequence fin_padenie)
				{
					AudioSystem.StopSound("01/01_picture_second");
					GameState.SetIfNot(GS_BOARD_OPEN);
					ValidateLayers();
					Debug.Log("show_secret_board");
				};
			}
			else
			{
				m_anim_padenie5.Rewind(true);
				GameState.SetIfNot(GS_BOARD_OPEN);
				ValidateLayers();	
			}
		});
		
		AddFindToolTask("01_ho_key", m_layerKey.gameObject, m_zoneFindKey, delegate (Task task)
		{
		});
		
		m_zoneSecretPaper1.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_1", null);	
		};
		
		m_zoneSecretPaper2.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_2", null);	
		};
		m_zoneSecretPaper3.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_3", null);	
		};
		
		m_zoneSecretPaper4.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_4", null);	
		};
		
		m_zoneSecretPaper5.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_5", null);	
		};

		m_zoneSecretPaper6.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_6", null);	
		};

		m_zoneSecretPaper7.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_7", null);	
		};

		m_zoneSecretPaper8.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_8", null);	
		};

		m_zoneSecretPaper9.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_9", null);	
		};

		m_zoneSecretPaper10.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_10", null);	
		};
		

		
		m_zoneSecretPaper11.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("secret_paper_11", null);	
		};
	}
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		
		// Only the open state is handled here; when the flag is absent nothing changes, so the
		// hidden state from Awake stays.
		if (GameState.Has(GS_BOARD_OPEN))
		{
			m_zoneFindKey.Show();
			m_zoneClikToFall.Hide();
			
			m_zoneSecretPaper1.Show();
			m_zoneSecretPaper2.Show();
			m_zoneSecretPaper3.Show();
			m_zoneSecretPaper4.Show();
			m_zoneSecretPaper5.Show();
			m_zoneSecretPaper6.Show();
			m_zoneSecretPaper7.Show();
			m_zoneSecretPaper8.Show();
			m_zoneSecretPaper9.Show();
			m_zoneSecretPaper10.Show();
			m_zoneSecretPaper11.Show();
		}
		
	}
}

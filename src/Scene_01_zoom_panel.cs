/*
 * Drives a three-step panel. A trigger on the sun slides the sun layer along a curve and sets
 * GS_PANEL_STATE2. Applying "01_tree" sets GS_PANEL_TREE_INSTALL. A second sun trigger slides the
 * sun back, sets GS_PANEL_STATE3 and opens the cover to reveal the key. Each later step's zone is
 * hidden in Awake and shown only by the previous step's callback, which forces this order. Taking
 * the key gives "01_green_key" and disables the scene.
 */
using UnityEngine;

public class Scene_01_zoom_panel : ZoomSceneTall
{
	public const string 			GS_PANEL_STATE2	  		= "01_panel_state_2";				// Диск вверне - true = звезда найдена
	public const string 			GS_PANEL_TREE_INSTALL	= "01_panel_tree_instal";			// Зеленое дерево установленно - true = звезда найдена
	public const string 			GS_PANEL_STATE3	  		= "01_panel_state_3";				// Крышка открылась - true = звезда найдена

	[SerializeField] private Sprite m_layerSun;					// Диск вставленный в панель
	[SerializeField] private Sprite m_layerKey;					// ключ
	[SerializeField] private Sprite m_shKay;					// тень ключа
	[SerializeField] private ActiveZone 	m_zoneSun; 						// зона перемещения солнца
	[SerializeField] private ActiveZone 	m_zoneApplyTree; 				// зона установки дерева
	[SerializeField] private ActiveZone 	m_zoneTakeKey; 					// зона срабатывания команды toolfound
	[SerializeField] private ActiveZone 	m_zoneCloseSun; 				// зона перемещения солнца назад к выходу
	[SerializeField] private ActiveZone 	m_zoneTips; 					// зона подсказки
	
	[SerializeField]
	private CompositionSequence 			m_animOpen; 						// Анимация открывания
	[SerializeField]
	private CompositionSequence 			m_animTreeAction1;	 				// Анимация передения диска
	[SerializeField]
	private CompositionSequence 			m_animTreeAction2;						// Анимация установки диска

	public override void Awake()
	{
		base.Awake();

		// At start only the sun zone and the tips zone are active among the step zones.
		m_zoneApplyTree.Hide();
		m_zoneTakeKey.Hide();
		m_zoneCloseSun.Hide();

		m_animTreeAction2.StopAndHide();
		m_animTreeAction1.Stop();
		m_animOpen.Stop();
	}
	
	public override void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneTips, "01_zoom_panel_click_panel");
		
		AddTriggerTask(m_zoneSun, (Task task) =>
		{
			// The z of each curve point is the scene's z plus the layer's own z, so the sun keeps
			// its depth and only x and y change; the return move uses the same 0.15 duration.
			m_layerSun.RunAction(Actions.BezierTo.Create(0.15f, 
				new Vector3(1032.479f,655.9832f, transform.position.z + m_layerSun.z),
				new Vector3(944.7099f,689.7041f, transform.position.z + m_layerSun.z),
				new Vector3(979.7646f,689.1968f, transform.position.z + m_layerSun.z)
				));
			m_zoneSun.Hide();
			
			GameState.SetIfNot(GS_PANEL_STATE2);
			
			// Only the non-complete branch plays action1 and its sound; the complete branch makes
			// the same swap to action2 and shows the tree slot at once.
			if(!task.complete)
			{
				m_animTreeAction1.Play();
				AudioSystem.PlaySound("01/01_sun_move_1", false);
				m_animTreeAction1.onFinish += delegate(CompositionSequence finish)
				{
					m_animTreeAction1.Hide();
					m_animTreeAction2.Show();
					m_zoneApplyTree.Show();
				};
			}
			else
			{
					m_animTreeAction1.Hide();
					m_animTreeAction2.Show();
					m_zoneApplyTree.Show();
			}
				
		}, Cursor.Type.Hand);

		ShowTipOnClick(m_zoneApplyTree, "01_zoom_panel_click_into_slot");
		AddApplyToolTask("01_tree", m_zoneApplyTree, delegate(Task task)
		{
			GameState.SetIfNot(GS_PANEL_TREE_INSTALL);
			m_zoneApplyTree.Hide();

			if(!task.complete)
			{
				AudioSystem.PlaySound("01/01_tree_insert", false);
				m_animTreeAction2.Play();
				m_animTreeAction2.onFinish += delegate(CompositionSequence finish)
				{
					m_zoneCloseSun.Show();
				};
				// The close-sun zone is shown here right away as well as in the finish handler, so
				// it is available while action2 is still playing.
				m_zoneCloseSun.Show();
			}
			else
			{
				m_animTreeAction2.Rewind(true);
				m_zoneCloseSun.Show();
			}
			
		},false);

		AddTriggerTask(m_zoneCloseSun, delegate (Task task)
		{
			
			GameState.SetIfNot(GS_PANEL_STATE3);
			
			m_zoneCloseSun.Hide();
			// The tips zone is hidden once the cover step runs and is not shown again in this
			// scene.
			m_zoneTips.Hide();
			
			m_layerSun.RunAction(Actions.BezierTo.Create(0.15f, 
				new Vector3(965.0638f,681.5664f, transform.position.z + m_layerSun.z),
				new Vector3(1009.697f,673.8171f, transform.position.z + m_layerSun.z),
				new Vector3(986.8317f,678.4526f, transform.position.z + m_layerSun.z)
				));
			
			GameState.SetIfNot("01_zoom_panel_open_cover");
			
			if(!task.complete)
			{
				m_animOpen.Play();
				AudioSystem.PlaySound("01/01_sun_move_2", false);
				m_animOpen.onFinish += delegate(CompositionSequence finish)
				{
					m_zoneTakeKey.Show();
				};
			}
			else
			{
				m_animOpen.Rewind(false);
				m_animOpen.Rewind(true);
				m_zoneTakeKey.Show();
			}
		},Cursor.Type.HandAnimated);

		
		AddTriggerTask(m_zoneTakeKey, delegate(Task task)
		{
			m_zoneTakeKey.Hide();
			m_layerKey.Hide();
			m_shKay.Hide();
			// Reuses the held "01_green_key" when it is present instead of adding a second copy,
			// then shows it on the found screen.
			Tool tool = Tools.Have("01_green_key")? Tools.Get("01_green_key") : Tools.Add("01_green_key");
			ToolFoundScreen.Show( tool, delegate(ToolFoundScreen finish)
			{
				InventoryPanel.Reload(true);
			});
			// Disable runs right after the screen is shown, not from its close callback.
			Disable();
		},Cursor.Type.HandAnimated);
	}
}

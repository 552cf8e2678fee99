/*
 * Manages the tower entrance location, with links to the smithy, the tower, the canyon and the
 * smithy hidden-object minigame. Most task callbacks have two branches. The first-time branch
 * plays an animation and sound, and the task.complete branch restores the end state silently on a
 * revisit. Applying the pick reveals the coal zone, and then the scoop yields the "18_coal" tool.
 * ValidateLayers reads flags set in other scenes to show smoke and to open the smithy door. It
 * runs at the end of Start and again after the tower door opens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_18_entrance_tower : QuestScene
{
	public const string GS_PICK_HIT_1 					= "18_entrance_tower_pick_hit_1";
	public const string GS_PICK_HIT_2 					= "18_entrance_tower_pick_hit_2";
	public const string GS_PICK_HIT_3 					= "18_entrance_tower_pick_hit_3";
	public const string GS_COAL_FIND				    = "18_entrance_tower_coal_find";

	[SerializeField]ActiveZone m_zoneCoal;
	[SerializeField]ActiveZone m_zoneKerosene;
	[SerializeField]ActiveZone m_zoneLevelSmithy;
	[SerializeField]ActiveZone m_zoneLevelTower;
	[SerializeField]ActiveZone m_zonePickOne;
	/// <summary>
	/// Parallel to m_layersPiecesIron: zone i hides layer i when clicked.
	/// </summary>
	[SerializeField]ActiveZone[] m_zonesPiecesIron;
	[SerializeField]ActiveZone m_zonePortalBack;
	[SerializeField]ActiveZone m_zoneSmityDoor;
	[SerializeField]ActiveZone m_zoneTowerDoor;
	[SerializeField]ActiveZone m_zoneYasherka;

	[SerializeField]Sprite m_layerCoal;
	[SerializeField]Sprite m_layerKerosene;
	[SerializeField]GameContainer[] m_layersPiecesIron;
	[SerializeField]Sprite[] m_layersCoal;
	
	[SerializeField]Sprite m_smokeDarkIdle00299;
	[SerializeField]Sprite m_smokeDarkIdle002910;
	[SerializeField]Sprite m_smokeDarkIdle002911;
	[SerializeField]Sprite m_smokeDarkIdle002912;
	[SerializeField]Sprite m_layer_HO;
	

	
	[SerializeField]CompositionSequence m_BigDoor2;
	[SerializeField]CompositionSequence m_Coal1;
	[SerializeField]CompositionSequence m_SmallDoor3;
	[SerializeField]CompositionSequence m_YacherkaGo;
	[SerializeField]CompositionSequence m_YacherkaIdle;

	List<string> randomMusic = new List<string>
	{
		"track02",
		"track101",
		"track103",
		"track104",
		"track105"
	};
	
	public override void Awake()
	{
		base.Awake();
		
		m_returnLocationID = "17_canyon";



		// The smithy and tower links start hidden below and are shown only once their doors open.
		CreateLevelLink(m_zoneLevelSmithy, "19_smithy", null);
		CreateLevelLink(m_zoneLevelTower, "20_tower", null);
		CreateLevelLink(m_zonePortalBack, "17_canyon", Cursor.Type.MoveDown);
        // The smithy door opens the "18_ho" minigame until that minigame is solved; ValidateLayers
        // then swaps it for the level link.
        CreateMGLink(m_zoneSmityDoor, "18_ho", Cursor.Type.Zoom);

        // Coal, smoke and the inner zones start hidden; tasks and ValidateLayers reveal them
        // depending on progress.
        m_layerCoal.Hide();
        m_smokeDarkIdle002910.Hide();
        m_smokeDarkIdle002911.Hide();
        m_smokeDarkIdle002912.Hide();
        m_smokeDarkIdle00299.Hide();
 
        m_zoneCoal.Hide();
        m_zoneLevelSmithy.Hide();
        m_zoneLevelTower.Hide();

        m_BigDoor2.Stop();
        m_Coal1.Stop();
        m_SmallDoor3.Stop();
        m_YacherkaGo.StopAndHide();





	}
	
	public override void Start()
	{
		base.Start();

        AudioSystem.PlayInternoise("17/17_internoise");

		// Ties the smithy door's hint to the sandpaper flag that the minigame scene resets.
		GlobalHint.RegisterMiniQuestInfo(name, m_zoneSmityDoor.name, "mq_18_need_apply_sandpaper", true);
	
		AddFindToolTask("18_kerosene", 				                m_layerKerosene.gameObject, 							m_zoneKerosene);


		// Hiding the zone on the first hover means the walk animation starts only once per load.
		m_zoneYasherka.onMouseEnter += delegate(MouseResponder enter)
        {
            m_zoneYasherka.Hide();
            m_YacherkaIdle.StopAndHide();
            m_YacherkaGo.ShowAndPlay();
        };


		// The tower door shows the tower link in both branches; only the first opening plays the
		// animation and sound and revalidates.
		AddTriggerTask(m_zoneTowerDoor,delegate(Task task) {
			Debug.Log("door opened");
			if (task.complete == false)
			{
				Debug.Log("door opened2");
				m_BigDoor2.Play();
                AudioSystem.PlaySound("18/18_open_door_tower");
				m_zoneTowerDoor.Hide();
                m_zoneLevelTower.Show();
                ValidateLayers();
			}
			else
			{
                m_zoneLevelTower.Show();
				m_zoneTowerDoor.Hide();
				m_BigDoor2.Rewind(true);
			}

		}, Cursor.Type.HandAnimated);

		for (int i = 0; i < m_zonesPiecesIron.Length; i++)
		{
			// A per-iteration copy, so each handler indexes its own zone and layer.
			int count = i;
			AddTriggerTask(m_zonesPiecesIron[count], delegate(Task task)
			{
				if (!task.complete)
				{
					m_layersPiecesIron[count].Hide();
					// The first piece creates the tool with a count of 1; later pieces add one,
					// e.g. a tool already at 2 becomes 3.
					if (!Tools.Have("17_pieces_iron"))
					{
						ToolFoundScreen.Show(Tools.Add("17_pieces_iron"), null);
						m_inputBlocker.Hide();
                        Tool tool = Tools.Get("17_pieces_iron");
                        tool.piecesFound = 1;
					}
					else
					{
						Tool tool2 = Tools.Get("17_pieces_iron");
						ToolFoundScreen.Show(tool2, null);
						tool2.piecesFound++;
						m_inputBlocker.Hide();
					}
					InventoryPanel.Reload(true);
					m_zonesPiecesIron[count].Hide();
				}
				else
				{
					m_layersPiecesIron[count].Hide();
					m_zonesPiecesIron[count].Hide();
				}
			}, Cursor.Type.HandAnimated);
		}

		ShowTipOnClick(m_zonePickOne, "18_coal_no_axe");
		// Using the pick reveals the coal zone, which the scoop task below needs.
		AddApplyToolTask("20_pick", m_zonePickOne, delegate(Task task)
		{
			if (!task.complete)
			{
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
				m_zonePickOne.Hide();

                m_Coal1.Play();
                AudioSystem.PlaySound("18/18_rubim_ugol");
				m_layerCoal.Show();
				m_zoneCoal.Show();
			}
			else
			{
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
				m_zonePickOne.Hide();

				// On a revisit the coal animation is rewound to its end and the coal layers are
				// shown directly.
				m_Coal1.Rewind(true);
				m_layerCoal.Show();
				m_zoneCoal.Show();
				foreach (var item in m_layersCoal)
				{
                    item.Show();
				}
			}
		}, true);

		ShowTipOnClick(m_zoneCoal, "18_coal_no_scoop");
		AddApplyToolTask("20_scoop", m_zoneCoal, delegate(Task task)
		{
			// Set in both branches; the smithy registers this flag for its horn zoom hint.
			GameState.SetIfNot("mq_19_need_to_apply_horn", true);
			if (!task.complete)
			{
				// The inventory reloads only after the found-tool screen closes.
				ToolFoundScreen.Show(Tools.Add("18_coal"), delegate(ToolFoundScreen tfs)
				{
					InventoryPanel.Reload(true);
				});
				foreach (var item in m_layersCoal)
				{
                    item.Hide();
				}
				m_zoneCoal.Hide();
			}
			else
			{
				foreach (var item in m_layersCoal)
				{
                    item.Hide();
				}
				m_zoneCoal.Hide();
			}
		});

		ValidateLayers();
	}
	
	public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The horn fire flag is set in the smithy's horn zoom; here it turns on the smoke sprites.
        if (GameState.Has("19_zoom_horn_is_on_fire"))
        {
            m_smokeDarkIdle002910.Show();
            m_smokeDarkIdle002911.Show();
            m_smokeDarkIdle002912.Show();
            m_smokeDarkIdle00299.Show();
        }

        // Once the minigame is solved, the door zone gives way to the smithy level link.
        if (GameState.Has("18_ho_part_solved"))
        {
            m_zoneSmityDoor.Hide();
			m_zoneLevelSmithy.Show();
			// SetIfNot's result picks the branch: the animated opening with sound when it reports
			// setting the flag, otherwise a silent rewind to the open state.
			if (GameState.SetIfNot("18_door_smithy_opened"))
			{
                Debug.Log("door opened2");
                m_SmallDoor3.Play();
                AudioSystem.PlaySound("18/18_open_door_blacksmith");
                m_layer_HO.Hide();
			}
			else
			{
				m_SmallDoor3.Rewind(true);
                m_layer_HO.Hide();
			}
        }
    }

}

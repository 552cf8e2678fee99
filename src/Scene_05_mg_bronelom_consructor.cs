/*
 * Runs a drag-and-drop assembly minigame. The player first applies three inventory tools (head,
 * parts, crystal) to their zones, which reveals the draggable items and swaps the inventory panel
 * for the minigame panel. The items are then dragged onto their target positions, and a welding
 * trigger plays two chained animations. Placement and welding progress live in GameState flags,
 * and Start restores each placed item from "05_mg_item_" + index. Each placement and the welding
 * finish call Complit, which awards the head tool only once IsWin sees both welding flags and
 * every item at its end position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_05_mg_bronelom_consructor : MinigameScene
{
	[SerializeField]
	private CompositionSequence m_animEyesIdl;
	[SerializeField]
	private CompositionSequence m_animWelding_1;
	[SerializeField]
	private CompositionSequence m_animWeldingMachine_1;
	[SerializeField]
	private CompositionSequence m_animWelding_2;
	[SerializeField]
	private CompositionSequence m_animWeldingMachine_2;
	[SerializeField]
	private List<Sprite> m_items;
	[SerializeField]
	private GameContainer m_head;
	[SerializeField]
	private Sprite m_abrasive;
	[SerializeField]
	private Sprite m_layerPostcardScheme;
	[SerializeField]
	private Sprite m_layerSchemeBig;
	[SerializeField]
	private ActiveZone m_zoneApplyPartJim;
	[SerializeField]
	private ActiveZone m_zoneApplyHead;
	[SerializeField]
	private ActiveZone m_zoneWalding_2;
	[SerializeField]
	private ActiveZone m_zoneFindAbrasive;
	[SerializeField]
	private ActiveZone m_zoneBlocker;
	[SerializeField]
	private ActiveZone m_zoneApplyCrystal;
	[SerializeField]
	private ActiveZone m_zonePostcard;

	/// <summary>
	/// Set once by OnSkip; it makes the welding trigger jump to final frames instead of playing the
	/// animations.
	/// </summary>
	private bool m_isSkip = false;
	/// <summary>
	/// Kept so OnSkip can mark the welding trigger complete.
	/// </summary>
	private TriggerTask m_waldingTask;

	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "05_workshop";
		m_layerSchemeBig.Hide();
	}

	public override void Start()
	{
		base.Start();
		// Dragging stays blocked until head, parts and crystal have all been applied. Each of
		// those three callbacks checks the other two flags, so whichever finishes last enables
		// play.
		readyToPlay = false;

		GameState.Set("mq_05_mg_need_to_apply_crystal", false);

		GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyCrystal.name, "mq_05_mg_need_to_apply_crystal");
		m_animEyesIdl.StopAndHide();

		m_animWelding_1.StopAndHide();
		m_animWeldingMachine_1.Stop();
		m_animWeldingMachine_2.StopAndHide();
		m_animWelding_2.StopAndHide();
		m_head.Hide();

		m_zoneWalding_2.Hide();
		// The enlarged scheme opens only when no tool is held, so clicking here with a tool does
		// nothing.
		m_zonePostcard.onMouseClick += (click)=>{
			if(GenericPanel<InventoryPanel>.instance.activeTool == null)
				ShowPostCard(m_layerSchemeBig);
		};
		GenericPanel<InventoryPanel>.Show();
        if (IngamePanel.instance != null)
            IngamePanel.instance.ShowGadgets();     
        
		GenericPanel<MinigamePanel>.Hide();
		AddFindToolTask("05_abrasive", m_abrasive.gameObject, m_zoneFindAbrasive, (findTask) =>
		{
			m_zoneFindAbrasive.Hide();
			GameState.SetIfNot("05_mg_bronelom_ambrasive_picked");
			m_zoneBlocker.Hide();
		});

		// Every item and its shadow start hidden until the apply tasks reveal them; the saved flag
		// restores whether each item is already placed.
		for (int i = 0; i < m_items.Count; i++)
		{
			if (i != m_items.Count)
			{
				m_items[i].Hide();
				m_items[i].GetComponent<mg_05_item>().Shadow.Hide();
			}

			m_items[i].GetComponent<mg_05_item>().IsEndPos = (bool)GameState.Get("05_mg_item_" + i, false);
		}

		AddApplyToolTask("04_part_jim", m_zoneApplyPartJim, (task) =>
		{
			// The put-out sound plays only when task.complete is false.
			if (task.complete == false) {
				AudioSystem.PlaySound ("05/05_details_put_out");
			}

			m_zoneApplyPartJim.Hide();
			GameState.SetIfNot("05_mg_bronelom_parts_apply", true);

			// Reveals all items except the last, which this callback leaves hidden.
			for (int j = 0; j < m_items.Count; j++)
			{
				if (j != m_items.Count - 1)
				{
					m_items[j].Show();
					m_items[j].GetComponent<mg_05_item>().Shadow.Show();
				}
			}

			if (GameState.Has("05_mg_bronelom_head_apply") && GameState.Has("05_mg_bronelom_crystal_apply"))
			{
				GenericPanel<InventoryPanel>.Hide();
                if (IngamePanel.instance != null)
                    IngamePanel.instance.HideGadgets();
				GenericPanel<MinigamePanel>.Show();
				readyToPlay = true;
			}
		}, false);
		AddApplyToolTask("04_crystal", m_zoneApplyCrystal, (task) =>
		{
			if (task.complete == false) {
				AudioSystem.PlaySound ("05/05_cristall_put_out");
			}

			m_zoneApplyCrystal.Hide();
			GameState.SetIfNot("05_mg_bronelom_crystal_apply", true);

			// Item 3 and its shadow are revealed by the crystal task rather than the parts task.
			m_items[3].Show();
			m_items[3].GetComponent<mg_05_item>().Shadow.Show();

			if (GameState.Has("05_mg_bronelom_head_apply") && GameState.Has("05_mg_bronelom_parts_apply"))
			{
				GenericPanel<InventoryPanel>.Hide();
                if (IngamePanel.instance != null)
                    IngamePanel.instance.HideGadgets();
				GenericPanel<MinigamePanel>.Show();
				readyToPlay = true;
			}

		}, false);

		ShowTipOnClick(m_zoneApplyHead, "05_mg_constructor_click");

		// Clicking the parts zone without the parts tool shows a tip; the crystal zone below
		// reuses the same tip key.
		m_zoneApplyPartJim.onMouseClick += (click)=>{
			if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "04_part_jim")
			{
				return;
			}
			ShowTip("05_mg_constructor_apply_head");
		};
		m_zoneApplyCrystal.onMouseClick += (click)=>{
			if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "04_crystal")
			{
				return;
			}
			ShowTip("05_mg_constructor_apply_head");
		};
		AddApplyToolTask("04_broken_jim", m_zoneApplyHead, (task) =>
		{
			if (task.complete == false) {
				AudioSystem.PlaySound ("05/05_head_put_out");
			}

			m_zoneApplyHead.Hide();
			m_head.Show();
			GameState.SetIfNot("05_mg_bronelom_head_apply", true);

			if (GameState.Has("05_mg_bronelom_parts_apply") && GameState.Has("05_mg_bronelom_crystal_apply"))
			{
				GenericPanel<InventoryPanel>.Hide();
                if (IngamePanel.instance != null)
                    IngamePanel.instance.HideGadgets();
				GenericPanel<MinigamePanel>.Show();
				readyToPlay = true;
			}

		}, false);

		// The welding zone is hidden in Start; when triggered, it sets both welding flags before
		// any animation runs.
		m_waldingTask = AddTriggerTask(m_zoneWalding_2, (task) =>
		{
			m_zoneWalding_2.Hide();
			GameState.SetIfNot("05_mg_welding_1_complite", true);
			GameState.SetIfNot("05_mg_welding_2_complite", true);


			// On the live path the animations play and Complit waits for them. When the task is
			// already complete or skipped, the else branch shows final frames and calls Complit at
			// once.
			if (!task.complete && !m_isSkip)
			{
				// Skip and hint are hidden while welding plays. The second onFinish restores them,
				// and the skip button returns only if the profile's showSkip option is on.
				if (GenericPanel<MinigamePanel>.instance != null)
					GenericPanel<MinigamePanel>.instance.btnSkip.Hide();
                if (IngamePanel.instance != null)
                    IngamePanel.instance.btnHint.Hide();
				m_animWeldingMachine_1.Play();
				m_animWelding_1.ShowAndPlay();

				AudioSystem.PlaySound ("05/05_welding");
				// Chaining through onFinish makes the second machine animation start only after
				// the first one ends.
				m_animWeldingMachine_1.onFinish += (finish) =>
				{
					m_animWeldingMachine_1.Hide();
					m_animWeldingMachine_2.Show();
					m_animWeldingMachine_2.Rewind();
					m_animWeldingMachine_2.Play();
					m_animWelding_2.ShowAndPlay();

					AudioSystem.PlaySound ("05/05_welding");
					m_animWeldingMachine_2.onFinish += (finish2) =>
					{
						m_animWeldingMachine_2.Rewind();
						if (GenericPanel<MinigamePanel>.instance != null && Profiles.current.options.showSkip)
							GenericPanel<MinigamePanel>.instance.btnSkip.Show();
                        if (IngamePanel.instance != null)
                            IngamePanel.instance.btnHint.Show();
						Complit();
					};
				};
			}
			else
			{
				// Shows both welding sprites and the second machine rewound instead of playing
				// them, and hides the first machine.
				m_animWelding_1.Show();
				m_animWelding_1.Rewind(true);

				m_animWeldingMachine_1.Hide();

				m_animWeldingMachine_2.Show();
				m_animWeldingMachine_2.Rewind();

				m_animWelding_2.Show();
				m_animWelding_2.Rewind(true);

				m_animWeldingMachine_2.Show();
				m_animWeldingMachine_2.Rewind();
				Complit();

			}
		}, Cursor.Type.HandAnimated);

		// Index 0 is wired as the cap and the last index as the crystal; the items in between use
		// the plain drop rules.
		for (int i = 0; i < m_items.Count; i++)
		{
			if (i == 0)
			{
				Move(m_items[i], i, false, true);
			}
			else if (i == m_items.Count - 1)
			{
				Move(m_items[i], i, true, false);
			}
			else
			{
				Move(m_items[i], i);
			}
		}

	}
	/// <summary>
	/// Each apply zone gets depth -550 while its matching tool is held and returns to its resting
	/// depth otherwise. The head zone rests at -501, the other two at -500.
	/// </summary>
	public override void DoUpdate(float timeDelta) 
	{
		base.DoUpdate(timeDelta);

		if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "04_broken_jim")
		{
			m_zoneApplyHead.z = -550;
		}
		else
		{
			m_zoneApplyHead.z = -501;
		}
		if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "04_part_jim")
		{
			m_zoneApplyPartJim.z = -550;
		}
		else
		{
			m_zoneApplyPartJim.z = -500;
		}
		if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "04_crystal")
		{
			m_zoneApplyCrystal.z = -550;
		}
		else
		{
			m_zoneApplyCrystal.z = -500;
		}
	}

	/// <summary>
	/// An item not yet placed gets a drag handler; a placed one is snapped to EndPos and shown in
	/// its finished state.
	/// </summary>
	private void Move(Sprite item, int index, bool isCristal = false, bool isCap = false)
	{
		mg_05_item i = item.GetComponent<mg_05_item>();
		Debug.Log(index + " " + i.IsEndPos);
		if (i.IsEndPos == false)
		{
			item.onMouseDown += (clik) =>
			{
				i.Shadow.Hide();
				App.DragItem(item, (vector) =>
				{
					if (!isCristal)
					{
						
						// A drop counts when it lands within 125 units of EndPos. An item released
						// 100 units away is placed; at 130 it slides back to StartPos over 0.2 s
						// and its shadow reappears.
						if (Vector2.Distance(item.pos, i.EndPos) < 125)
						{
							Debug.Log("index = " + index);
							switch(index)
							{
							case 0:
								AudioSystem.PlaySound ("05/05_ho_cap");
								break;
							case 1:
								AudioSystem.PlaySound ("05/05_ho_eye");
								break;
							case 2:
								AudioSystem.PlaySound ("05/05_ho_reshetka");
								break;
							}
							MoveItem(item, i, index, isCap);
						}
						else
						{
							item.RunAction(Actions.LocalMoveTo.Create(0.2f, i.StartPos));
							i.Shadow.Show();
						}
					}
					else
					{
						// The crystal is accepted only while item 0 is more than 25 units from its
						// own end position. Once the cap sits there, the crystal always snaps
						// back.
						if (Vector2.Distance(item.pos, i.EndPos) < 125 && Vector2.Distance(m_items[0].pos, m_items[0].GetComponent<mg_05_item>().EndPos) > 25)
						{
							AudioSystem.PlaySound ("05/05_ho_crystall");
							MoveCristal(item, i, index);
						}
						else
						{
							item.RunAction(Actions.LocalMoveTo.Create(0.2f, i.StartPos));
							i.Shadow.Show();
						}
					}
					// The drag callback returns true on every path, whether the drop placed the
					// item or not.
					return true;
				}
				,
				(vector) =>
				{
					

				});
			};
		}
		else
		{
			// A restored crystal gets the same -70 rotation that MoveCristal animates.
			if (isCristal)
			{
				item.transform.Rotate(0, 0, -70);
			}
			item.pos = i.EndPos;
			if (i.Masck != null)
			{
				i.Masck.Show();
				item.Hide();
			}
			i.Shadow.Hide();
			if (i.NerxtAction != null)
				i.NerxtAction.Show();
		} 

	}

	/// <summary>
	/// Welding both flags set is not enough; every item must also report IsEndPos.
	/// </summary>
	public bool IsWin()
	{
		if (GameState.Has("05_mg_welding_2_complite") && GameState.Has("05_mg_welding_1_complite"))
		{
			for (int i = 0; i < m_items.Count; i++)
			{
                if (!m_items[i].GetComponent<mg_05_item>().IsEndPos)
					return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Does nothing until IsWin is true, so it is safe to call after every placement.
	/// </summary>
	public void Complit()
	{
		if (IsWin())
		{
			// The tool check awards the head only once. If it is already owned, only the
			// completion flag and goal are updated.
			if (!Tools.Have("05_head_bronelom"))
			{
                AudioSystem.StopMusic();
                if (IngamePanel.instance != null)
                    IngamePanel.instance.CompleteGoal(2, 3);

                GenericPanel<InventoryPanel>.Show();
                if (IngamePanel.instance != null)
                    IngamePanel.instance.ShowGadgets();     
                
				GenericPanel<MinigamePanel>.Hide();
				// The 0.01 s timer defers the tool screen by one short tick. The nested 0.2 s
				// timer then hides the head, items, masks and animations behind it.
				AddTimer(0.01f, (timer) =>
				{
					ToolFoundScreen.Show(Tools.Add("05_head_bronelom"), (tfs) =>
					{
                        AudioSystem.StopMusic();
                        Debug.Log("music_stop");
						InventoryPanel.Reload(true);
                        if (IngamePanel.instance != null)
                            IngamePanel.instance.CompleteGoal(2, 4);
						GameState.Set("mq_04_zoom_cs_need_apply_head", true);

                        GameState.SetIfNot("scene_05_zoom_jim_constructor_compite", true);
                    });
					AddTimer(0.2f, (t) =>
					{
						m_head.Hide();
						foreach (Sprite itm in m_items)
						{
							if (itm.GetComponent<mg_05_item>().Masck != null)
							{
								itm.GetComponent<mg_05_item>().Masck.Hide();
							}
							if (itm.GetComponent<mg_05_item>().Shadow != null)
							{
								itm.GetComponent<mg_05_item>().Shadow.Hide();
							}
							itm.Hide();
						}
						m_animEyesIdl.StopAndHide();
						m_animWelding_1.StopAndHide();
						m_animWelding_2.StopAndHide();
					});
				});
			}
			else
			{
                GameState.SetIfNot("scene_05_zoom_jim_constructor_compite", true);
                if (IngamePanel.instance != null)
                    IngamePanel.instance.CompleteGoal(2, 4);
            }
		}
	}
		

	/// <summary>
	/// Tweens the item to EndPos over 0.2 s, then finalizes it in the callback.
	/// </summary>
	public void MoveItem(Sprite item, mg_05_item i, int index, bool isCap = false)	
	{
		item.RunAction(Actions.Sequence.Create(Actions.LocalMoveTo.Create(0.2f, i.EndPos),
			Actions.CallFunc.Create(() =>
			{
				
				// Non-cap items finalize right away. The cap finalizes only if the last item is
				// already placed; otherwise it stays at EndPos with its drag handler still
				// attached and can be dragged off again.
				if (!isCap )
				{
					i.IsEndPos = true;
					item.onMouseDown = null;
					if (i.Masck != null)
					{
						i.Masck.Show();
						item.Hide();
					}
					if (i.NerxtAction != null)
						i.NerxtAction.Show();

					GameState.Set("05_mg_item_"+index, true);
					Complit();
				}
				else if (m_items[m_items.Count-1].GetComponent<mg_05_item>().IsEndPos)
				{
					i.IsEndPos = true;
					item.onMouseDown = null;
					if (i.Masck != null)
					{
						i.Masck.Show();
						item.Hide();
					}
					GameState.Set("05_mg_item_"+index, true);
					Complit();
				}
              
			})));
	}

	/// <summary>
	/// The crystal rises to 200 units above EndPos, rotates to -70, then descends onto EndPos, each
	/// step taking 0.2 s.
	/// </summary>
	public void MoveCristal(Sprite item, mg_05_item i, int index)	
	{
		item.RunAction(Actions.Sequence.Create(
			(Actions.LocalMoveTo.Create(0.2f, i.EndPos + new Vector3(0, 200, 0))),
			(Actions.LocalRotateTo.Create(0.2f, -70)),
			(Actions.LocalMoveTo.Create(0.2f, i.EndPos)),
			Actions.CallFunc.Create(() =>
				{
				Debug.Log("000");
					i.IsEndPos = true;
					item.onMouseDown = null;  
					GameState.Set("05_mg_item_"+index, true);

					if (i.Masck != null)
					{
						item.Hide();
						i.Masck.Show();
					}
                        Complit();
                    })));
	}

	/// <summary>
	/// Skipping clears return-to-parent and runs only once, guarded by m_isSkip.
	/// </summary>
	public override void OnSkip()
	{
		m_needReturnToParentLocationOnComplete = false;

		if (!m_isSkip)
		{
			m_isSkip = true;
			int i = 0;
			// Together with m_isSkip, this sends the welding trigger down its final-frame branch.
			m_waldingTask.complete = true;

			foreach (Sprite item in m_items)
			{
				mg_05_item its = item.GetComponent<mg_05_item>();
				// isCap is left false, so the cap finalizes even if the crystal isn't placed. Each
				// item saves its flag and calls Complit.
				MoveItem(item, its, i);
				i++;
			}

			GameState.SetIfNot(name + "_complete", true);

		}
	}

	/// <summary>
	/// After completion the hint points at the "portal_back" zone instead of the default candidate.
	/// </summary>
	public override Vector2? GlobalHintCandidate()
	{
		if (GameState.Has("scene_05_zoom_jim_constructor_compite"))
		{
			return GameObject.Find("portal_back").GetComponent<ActiveZone>().globalPos;
		}
		else
			return base.GlobalHintCandidate();
	}
}

/*
 * Dragon table minigame. Once the machete is found, the dragon parts zone appears. Applying the
 * blowtorch-parts item reveals the pieces, swaps the inventory panel for the minigame panel and
 * starts the drag puzzle. MG_DragonStart restores each piece's placed and ready flags from
 * GameState and wires it through Move. Dropping a ready piece near its end position runs MoveItem,
 * which saves progress, marks dependent pieces ready and calls Complit. When every piece is
 * placed, Complit adds the blowtorch tool and loads the pier.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Scene_13_zoom_dragon : MinigameScene
{

	public const string GS_DRAGON_PART_PUT = "13_zoom_dragon_detail_put";
	public const string GS_DRAGON_PICKED = "13_zoom_dragon_picked";

	[SerializeField] List<Sprite> m_items;
	[SerializeField] private GameContainer m_head;
	[SerializeField] private Sprite m_peper;
	[SerializeField] private Sprite m_paperBig;
	[SerializeField] private Sprite m_item1;
	[SerializeField] private Sprite m_paperDragonComplete;

	[SerializeField] private Sprite m_layerMachete;

	[SerializeField] private ActiveZone m_zoneDragonParts;
	[SerializeField] private ActiveZone m_zoneFindMachete;

	/// <summary>
	/// Set by the first OnSkip so a repeated skip does not run MoveItem over the pieces again.
	/// </summary>
	private bool m_isSkip;

	public override void Awake ()
	{
		base.Awake ();
		m_peper.Hide ();
		m_paperBig.Hide ();
		m_item1.Hide ();
		m_paperDragonComplete.Hide ();
		m_zoneDragonParts.Hide ();

		foreach (var item in m_items) {
			item.Hide ();
			item.GetComponent<mg_13_item> ().Shadow.Hide ();
		}
		m_returnLocationID = "13_pier";
	}

	public override void Start ()
	{
		base.Start ();
		AudioSystem.StopMusic ();
		AudioSystem.PlayInternoise ("13/13_internoise");
		readyToPlay = false;
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		m_returnPortal.transform.position += new Vector3 (0f, -70f, 0f);

		ShowTipOnClick (m_zoneDragonParts, "13_dragon_table");

		AddFindToolTask ("14_machete", m_layerMachete.gameObject, m_zoneFindMachete, (task) => {
			m_zoneDragonParts.Show ();
		});

		AddApplyToolTask("13_blowtorch_parts", m_zoneDragonParts, (task) => {
			if (IngamePanel.instance != null) {
				IngamePanel.instance.ShowGadgets();
			}
			if (!task.complete) {
				AudioSystem.PlaySound ("13/13_kladem3");
			}
			m_item1.Show ();
			foreach (var item in m_items) {
				item.Show ();
			}
			m_peper.Show ();
			m_paperDragonComplete.Show ();
			m_peper.onMouseClick += (click) => { 
				ShowPostCard (m_paperBig);
			};
			GameState.SetIfNot (GS_DRAGON_PART_PUT);
			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();
			if (IngamePanel.instance != null) {
				IngamePanel.instance.HideGadgets();
			}
			m_zoneDragonParts.Hide ();
			MG_DragonStart ();
		});

	}

	public void MG_DragonStart ()
	{
		for (int i = 0; i < m_items.Count; i++) {
			if (i != m_items.Count) {
				m_items [i].GetComponent<mg_13_item> ().Shadow.Hide ();
			}
			// Placed flags are stored per index under "13_mg_item_" + i, so the order of m_items
			// must match the keys MoveItem writes. Piece 0 never reads a stored ready flag and
			// keeps its serialized m_isRedy.
			m_items [i].GetComponent<mg_13_item> ().IsEndPos = (bool)GameState.Get ("13_mg_item_" + i, false);
			if (i > 0) {
				m_items [i].GetComponent<mg_13_item> ().IsRedy = (bool)GameState.Get ("13_mg_item_redy_" + i, false);
			}
		}

		for (int i = 0; i < m_items.Count; i++) {
			if (i == 0) {
				Move (m_items [i], i);
			} else if (i == m_items.Count - 1) {
				Move (m_items [i], i);
				
			} else {
				Move (m_items [i], i);
			}
		}
	}

	/// <summary>
	/// Unplaced pieces get a mouse-down handler that starts a drag. Placed pieces are snapped to
	/// their end position and rotation, and their mask and next action are shown. isCristal and
	/// isCap default to false and MG_DragonStart passes neither, so only the first drop branch runs
	/// from there.
	/// </summary>
	void Move (Sprite item,int index, bool isCristal = false, bool isCap = false)
	{
		var i = item.GetComponent<mg_13_item> ();

		if (!i.IsEndPos) {
			item.onMouseDown += (clik) => {
				AudioSystem.PlaySound ("13/mg/13_get_detail");
				i.Shadow.Hide ();
				item.Rotate (i.RotateEnd.z, 0.2f);

				Debug.Log (item.transform.position.z);
				App.DragItem (item, (v1) => {
					if (!isCristal) {
						// A drop counts only when the piece is ready and lies within 150 units of
						// EndPos. For example, a ready piece released 120 units away installs,
						// while one released 160 away slides back to StartPos over 0.2 s with its
						// start rotation and shadow.
						if (Vector2.Distance (item.pos, i.EndPos) < 150f && i.IsRedy) {
							AudioSystem.PlaySound ("13/mg/13_detail_install");
							MoveItem (item, i, index, isCap);
						} else {
							AudioSystem.PlaySound ("13/mg/13_put_detail");
							item.RunAction (Actions.LocalMoveTo.Create (0.2f, i.StartPos));
							item.Rotate (i.RotateStart.z, 0.2f);
							i.Shadow.Show ();
						}
					} else {
						if ( Vector2.Distance (item.pos, i.EndPos) < 150f) {
							AudioSystem.PlaySound ("13/mg/13_detail_install");
							MoveCristal(item, i, index);
						} else {
							AudioSystem.PlaySound ("13/mg/13_put_detail");
							item.RunAction (Actions.LocalMoveTo.Create (0.2f, i.StartPos));
							item.Rotate (i.RotateStart.z, 0.2f);
							i.Shadow.Show ();
						}
					}
					return true;
				}, (v2) => {
				});
			};
		} else {
			if(isCristal){
				item.transform.Rotate(0f, 0f, -70f);
			}
			i.Shadow.Hide ();
			item.pos = i.EndPos;
			item.Rotate (i.RotateEnd.z, 0.2f);
			if (i.Masck != null) {
				item.Hide ();
				i.Masck.Show ();
			}
			if (i.NerxtAction != null) {
				i.NerxtAction.Show ();
			}
		}
	}

	public bool IsWin ()
	{
		for (int i = 0; i < m_items.Count; i++) {
			if (!m_items [i].GetComponent<mg_13_item> ().IsEndPos) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Called after every placement, it does nothing until IsWin finds all pieces placed. It then
	/// hides them and shows the tool screen for the added blowtorch. After that screen closes, it
	/// reloads the inventory, sets the picked flag and loads the pier 0.3 s later.
	/// </summary>
	public void Complit ()
	{
		if (IsWin ()) {
			Debug.Log ("Win!!!!!");

			foreach (var item in m_items) {
				item.Hide ();
			}
			m_item1.Hide ();
			ToolFoundScreen.Show (Tools.Add ("13_blowtorch"), (tfs) => {
				InventoryPanel.Reload(true);
				GameState.SetIfNot(GS_DRAGON_PICKED);
				AddTimer (0.3f, (t)=>{App.LoadLevel("13_pier");});
			});
		}
	}

	/// <summary>
	/// Moves the piece to EndPos over 0.2 s, then commits it: marks it placed, drops its drag
	/// handler, saves it and unlocks dependents. The unlock tree is 0→1,4,9; 1→2,5,8; 2→3,7; 3→10;
	/// 5→6, so m_items needs at least 11 entries. With isCap, the piece is committed only if the
	/// last list piece is already placed.
	/// </summary>
	public void MoveItem (Sprite item, mg_13_item i, int index, bool isCap = false)
	{
		item.RunAction (Actions.Sequence.Create (
			Actions.LocalMoveTo.Create (0.2f, i.EndPos),
			Actions.CallFunc.Create (() => {
				if (!isCap) {
					i.IsEndPos = true;
					item.onMouseDown = null;
					if (i.Masck != null) {
						item.Hide ();
						i.Masck.Show ();
					}
					if (i.NerxtAction != null) {
						i.NerxtAction.Show ();
					}
				GameState.Set ("13_mg_item_" + index, true);
				if (index == 0) {
					GameState.Set ("13_mg_item_redy_" + 1, true);
					m_items [1].GetComponent<mg_13_item> ().IsRedy = true;
					GameState.Set ("13_mg_item_redy_" + 4, true);
					m_items [4].GetComponent<mg_13_item> ().IsRedy = true;
					GameState.Set ("13_mg_item_redy_" + 9, true);
					m_items [9].GetComponent<mg_13_item> ().IsRedy = true;
				}

				if (index == 1) {
					GameState.Set ("13_mg_item_redy_" + 2, true);
					m_items [2].GetComponent<mg_13_item> ().IsRedy = true;
					GameState.Set ("13_mg_item_redy_" + 5, true);
					m_items [5].GetComponent<mg_13_item> ().IsRedy = true;
					GameState.Set ("13_mg_item_redy_" + 8, true);
					m_items [8].GetComponent<mg_13_item> ().IsRedy = true;
				}

				if (index == 2) {
					GameState.Set ("13_mg_item_redy_" + 3, true);
					m_items [3].GetComponent<mg_13_item> ().IsRedy = true;
					GameState.Set ("13_mg_item_redy_" + 7, true);
					m_items [7].GetComponent<mg_13_item> ().IsRedy = true;
				}

				if (index == 3) {
					GameState.Set ("13_mg_item_redy_" + 10, true);
					m_items [10].GetComponent<mg_13_item> ().IsRedy = true;
				}

				if (index == 5) {
					GameState.Set ("13_mg_item_redy_" + 6, true);
					m_items [6].GetComponent<mg_13_item> ().IsRedy = true;
				}


				} else {
					if (m_items [m_items.Count - 1].GetComponent<mg_13_item> ().IsEndPos) {
						i.IsEndPos = true;
						item.onMouseDown = null;
						GameState.Set ("13_mg_item_" + index, true);
					}
				}
				Complit ();
			})));
	}

	/// <summary>
	/// Lifts the piece 200 units above EndPos, rotates it to -70, lowers it onto EndPos, then marks
	/// and saves it as placed without unlocking any other piece.
	/// </summary>
	public void MoveCristal (Sprite item, mg_13_item i, int index)
	{
		item.RunAction (Actions.Sequence.Create (
			Actions.LocalMoveTo.Create (0.2f, i.EndPos + new Vector3(0f,200f,0f)),
			Actions.LocalRotateTo.Create (0.2f, -70f),
			Actions.LocalMoveTo.Create (0.2f, i.EndPos),
			Actions.CallFunc.Create (() => {
				Debug.Log ("000");
				i.IsEndPos = true;
				item.onMouseDown = null;
				GameState.Set ("13_mg_item_" + index, true);
			
				Complit ();
			})));
	}

	/// <summary>
	/// Clears m_needReturnToParentLocationOnComplete, then commits every piece through MoveItem by
	/// list index. This also reaches Complit, and with it the tool screen and the level load.
	/// </summary>
	public override void OnSkip ()
	{
		m_needReturnToParentLocationOnComplete = false;
		if (!m_isSkip) {
			int i = 0;
			foreach (var item in m_items) {
				mg_13_item mgItem = item.GetComponent<mg_13_item> ();
				MoveItem (item,mgItem, i);
				i++;
			}
			GameState.SetIfNot (name + "_complete", true);
			m_isSkip = true;
		}
	}
}

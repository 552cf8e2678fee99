/*
 * Runs the hidden-object minigame reached from the catacomb. A paper layer blocks play until the
 * hot iron is applied. The player then clicks items from m_itemsTrue, each greying its text and
 * turning away, while any click on an m_itemsFalse item undoes all progress. The twelfth correct
 * click calls OnComplete, which sets "03_ho_part_solved", lifts the gate and shows m_zoneClick.
 * Clicking it turns the handle, sets "03_ho_lever_complete" and loads the catacomb, whose
 * ValidateLayers reacts to both flags.
 */
using UnityEngine;
using System.Collections.Generic;
using Actions;

public class Scene_03_zone_ho : MinigameScene
{
	[SerializeField]
	private ActiveZone m_zoneApplyHotIron;

	[SerializeField]
	private ActiveZone m_zoneClick;

	[SerializeField]
	private Sprite m_layerGate;

	[SerializeField]
	private Sprite m_handle;

	[SerializeField]
	private List<LocalizedText> m_texts;

	[SerializeField]
	private List<Sprite> m_itemsTrue;

	[SerializeField]
	private List<Sprite> m_itemsFalse;

	[SerializeField]
	private Sprite m_layerPaper;

	private Task m_aplyyIron;
	/// <summary>
	/// Holds the correct items clicked since the last reset, in click order; a wrong click rotates
	/// each back and empties the list.
	/// </summary>
	private List<Sprite> m_checkItem = new List<Sprite>();

	/// <summary>
	/// Counts correct clicks since the last reset; OnComplete runs when it reaches 12.
	/// </summary>
	private int curentIndex;
	public override void Awake()
	{
		base.Awake();
		HiddenObjectPanel.SetDescriptionGrid(4, 7);
		m_returnLocationID = "03_catacomb";
        m_zoneClick.cursor = Cursor.Type.HandAnimated;
		m_zoneClick.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		Debug.Log(name);
		AudioSystem.PlayInternoise("03/03_internoise");
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		if (IngamePanel.instance != null)
			IngamePanel.instance.ShowGadgets();
		// Play stays off until the hot-iron handler sets readyToPlay.
		readyToPlay = false;
		// Cleared on entry; the catacomb registers this same key against this minigame's zone.
		GameState.Set("mq_03_need_to_apply_hot_iron", false);
		foreach (Sprite item in m_itemsTrue)
		{
			// Copied for the closure so each handler refers to its own sprite.
			Sprite temp = item;
			temp.onMouseClick += delegate(MouseResponder click)
			{
				AudioSystem.PlaySound("03/03_item_turn");
				m_checkItem.Add(temp);
				// The text index equals the item's index in m_itemsTrue, so m_texts must list
				// texts in the same order and be at least as long.
				m_texts[m_itemsTrue.IndexOf(temp)].GetComponent<TextMesh>().renderer.material.color = Color.gray;
				curentIndex++;
				// ignoreMouse stops a second click on the same item from counting twice.
				temp.ignoreMouse = true;
				temp.RunAction(Sequence.Create(
					RotateBy.Create(0.5f,-45),
					CallFunc.Create(delegate {
					// Checked after the 0.5 second rotation, so completion waits for the last item
					// to turn.
					if (curentIndex == 12)
					{
						OnComplete();
					}
				})));
			};
		}
		foreach (Sprite item in m_itemsFalse)
		{
			Sprite temp = item;
			temp.onMouseClick += delegate(MouseResponder cklick)
			{
				// With nothing checked, a wrong click does nothing, not even a sound.
				if (m_checkItem.Count > 0)
				{
					AudioSystem.PlaySound("03/03_item_turn");
					foreach (Sprite checkedItem in m_checkItem)
					{
						Sprite checkedTemp = checkedItem;
						checkedTemp.RunAction(RotateTo.Create(0.3f, 0));
						checkedTemp.ignoreMouse = false;
					}
					for (int i = 0; i < m_texts.Count; i++)
					{
						m_texts[i].GetComponent<TextMesh>().renderer.material.color = Color.black;
					}
					curentIndex = 0;
					m_checkItem.Clear();
				}
			};
		}
		m_zoneApplyHotIron.onMouseClick += delegate(MouseResponder click)
		{
			// Clicking the paper with no tool selected shows a hint instead.
			if(GenericPanel<InventoryPanel>.instance.activeTool == null)
			{
				ShowTip("03_ho_click_for_list");
			}
		};
		// Burning the paper swaps the inventory panel for the minigame panel and enables play. On
		// the complete path the paper hides at once instead of fading over 2 seconds.
		m_aplyyIron = AddApplyToolTask("02_hot_iron", m_zoneApplyHotIron, delegate(Task task)
		{
			if(!task.complete)
			{
				AudioSystem.PlaySound("03/03_paper_burn");
				m_zoneApplyHotIron.Hide();
				GenericPanel<InventoryPanel>.Hide();
				if (IngamePanel.instance != null)
				IngamePanel.instance.HideGadgets();
				GenericPanel<MinigamePanel>.Show();
				readyToPlay = true;
				m_layerPaper.FadeOut(2f);
			}
			else
			{
				m_zoneApplyHotIron.Hide();
				GenericPanel<InventoryPanel>.Hide();
				if (IngamePanel.instance != null)
					IngamePanel.instance.HideGadgets();
				GenericPanel<MinigamePanel>.Show();
				readyToPlay = true;
				m_layerPaper.Hide();
			}
		}, false);
		// Reopening a solved minigame jumps straight to the gate-open state.
		if(GameState.Has("03_ho_part_solved"))
		{
			OnComplete();
		}
		
		// The final click returns to the inventory and turns the handle to 30. It then sets both
		// completion flags and loads "03_catacomb", where ValidateLayers sees
		// "03_ho_lever_complete".
		AddTriggerTask(m_zoneClick, delegate(Task click) {

				GenericPanel<MinigamePanel>.Hide();
				GenericPanel<InventoryPanel>.Show();
				if (IngamePanel.instance != null)
					IngamePanel.instance.ShowGadgets();
				AudioSystem.PlaySound("03/03_ho_lever");
				m_handle.RunAction(Sequence.Create(
					LocalRotateTo.Create(0.8f,30),
					CallFunc.Create(delegate{
						GameState.SetIfNot(name + "_complete", true);
						GameState.SetIfNot("03_ho_lever_complete", true);
						App.LoadLevel("03_catacomb");
					})));
			});
		
		ValidateLayers();
	}
	public override void OnComplete()
	{
		// The first solve moves the gate up to y 1200 over 0.8 seconds and shows m_zoneClick when
		// it arrives; if already solved, the gate is placed there at once.
		if (!GameState.Has("03_ho_part_solved"))
		{
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
			if (IngamePanel.instance != null)
				IngamePanel.instance.ShowGadgets();
			GameState.SetIfNot("03_ho_part_solved");
			AudioSystem.PlaySound("03/03_ho_gate");
			m_layerGate.RunAction(Sequence.Create(
				LocalMoveTo.Create(0.8f,new Vector3(m_layerGate.x,1200,m_layerGate.z)),
				CallFunc.Create(delegate {
				m_zoneClick.Show();
			})));
		}
		else
		{
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
			if (IngamePanel.instance != null)
			IngamePanel.instance.ShowGadgets();
			m_zoneClick.Show();
			m_layerGate.pos = new Vector2(m_layerGate.x,1200);
		}
	}
	public override void OnSkip ()
	{
		// Cleared before base.OnSkip. The skip then plays the same gate reveal as a first solve
		// and greys every text.
		m_needReturnToParentLocationOnComplete = false;
		base.OnSkip ();
		GenericPanel<MinigamePanel>.Hide();
		GenericPanel<InventoryPanel>.Show();
		if (IngamePanel.instance != null)
			IngamePanel.instance.ShowGadgets();
		foreach (LocalizedText item in m_texts)
		{
			item.GetComponent<TextMesh>().renderer.material.color = Color.grey;
		}
		GameState.SetIfNot("03_ho_part_solved");
		AudioSystem.PlaySound("03/03_ho_gate");
		m_layerGate.RunAction(Sequence.Create(
			LocalMoveTo.Create(0.8f,new Vector3(m_layerGate.x,1200,m_layerGate.z)),
			CallFunc.Create(delegate {
			m_zoneClick.Show();
		})));
	}
	public override void ValidateLayers()
	{
		base.ValidateLayers();
		// The solved state greys all texts so the list reads as finished.
		if (GameState.Has("03_ho_part_solved"))
		{
			foreach (LocalizedText item in m_texts)
			{
				item.GetComponent<TextMesh>().renderer.material.color = Color.gray;
			}
		}
	}
	public override void OnWrongTool (ApplyToolTask task)
	{
		// Only the hot-iron zone gives this tip.
		if(task.trigger == m_zoneApplyHotIron)
			ShowTip("03_ho_wrong_tool");
	}
}

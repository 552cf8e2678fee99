/*
 * A hidden-object minigame that becomes playable only after the 14_draft tool is applied to its
 * zone. Applying it reveals the paper layer, sets readyToPlay and calls Init, which registers one
 * trigger per item. Each found item moves to its matching slot in m_ok and increments a shared
 * counter. When the counter equals the item count, OnComplete sets the completion flag, grants the
 * blowtorch parts and then runs the base completion.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_13_ho : MinigameScene {
	public const string GS_13_HO_COMPLITE = "13_ho_complite";

	[SerializeField] private ActiveZone m_zoneApplyDraft;
	[SerializeField] private List<Sprite> m_items;
	[SerializeField] private List<Sprite> m_ok;
	[SerializeField] private GameContainer m_layerPeper;

	private int count;

	public override void Awake() {
		base.Awake();
		m_returnLocationID = "13_pier";
		// The game stays not ready until the draft is applied in Start.
		readyToPlay = false;
	}


	public override void Start(){
		base.Start();

		AudioSystem.PlayInternoise("13/13_internoise");
		AchievementsScreen.FindNewAchievementPart(5, 0f);
		GenericPanel<InventoryPanel>.Show();

		if(IngamePanel.instance != null){
			IngamePanel.instance.ShowGadgets();
		}

		GenericPanel<MinigamePanel>.Hide();
		m_layerPeper.Hide();

		for (int i = 0; i < m_ok.Count; i++){
			m_ok[i].Hide();
		}

		ShowTipOnClick(m_zoneApplyDraft, "13_ho_click");

		AddApplyToolTask("14_draft", m_zoneApplyDraft, task => {
			m_zoneApplyDraft.Hide();

			if(!task.complete){
				AudioSystem.PlaySound("13/13_insert_shemeHO", false);
			}
			m_layerPeper.Show();
			readyToPlay = true;
			Init();
		}, false);
	}


	private void Init() {
		if(IngamePanel.instance != null) IngamePanel.instance.HideGadgets();

		for(int i = 0; i < m_items.Count; i++) {
			// Items pair with slots by index, so m_ok needs at least as many entries as m_items;
			// iterator copies i so each lambda keeps its own index for the s_ child name.
			var item = m_items[i];
			var okemItem = m_ok[i];
			var iterator = i;

			AddTriggerTask(item, task => {
				if(!task.complete){
					AudioSystem.PlaySound("13/13_ho_found", false);

					item.RunAction(Actions.Sequence.Create(
					Actions.LocalMoveTo.Create(0.500f, new Vector3(
											okemItem.transform.position.x,
											okemItem.transform.position.y,
											item.transform.position.z)
											),

					Actions.CallFunc.Create(() => {
						item.Hide();
						okemItem.Show();

						if(item.GetComponentInChild<Sprite>("s_"+ iterator) != null){
							item.GetComponentInChild<Sprite>("s_"+ iterator).Hide();
						}

						// count is shared by all items: with 5 items, the fifth one found brings
						// it to 5 and triggers OnComplete.
						count ++;

						if(count == m_items.Count){
							OnComplete();
						}
					})));
				}
				else{
					item.Hide();
					okemItem.Show();

					if(item.GetComponentInChild<Sprite>("s_"+ iterator) != null){
						item.GetComponentInChild<Sprite>("s_"+ iterator).Hide();
					}

					count ++;
					if(count == m_items.Count){
						OnComplete();
					}
				}
			});
		}
	}


	public override void OnComplete() {
		if(IngamePanel.instance != null) IngamePanel.instance.ShowGadgets();
		GameState.SetIfNot(GS_13_HO_COMPLITE);

		ToolFoundScreen.Show(Tools.Add("13_blowtorch_parts"), finish => {
			InventoryPanel.Reload(true);

			base.OnComplete();
		});
	}

	public override Vector2? GlobalHintCandidate() {
		// Without the draft the minigame can't start, so the hint points back to the return
		// portal.
		if(!Tools.Have("14_draft")){
			return m_returnPortal.pos;
		}
		return base.GlobalHintCandidate();
	}
}

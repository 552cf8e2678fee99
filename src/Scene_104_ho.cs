/*
 * Runs a hidden-object scene in which seven items are applied through RegisterItem, which binds
 * each item id to its sprite list, apply zone and handler. A right use sets a 104_ho_*_used flag,
 * hides the zone and plays an animation and sound, and most handlers also reveal the next item to
 * collect. A wrong use shows the next wrong-use tip. ValidateLayers restores the same results from
 * the flags without sound, so progress survives re-entry. The weight step shows the canister zone,
 * and taking the canister sets 104_ho_complete and loads 104_berth.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



	public class Scene_104_ho : SymbolHOScene
	{

		[SerializeField] private ActiveZone m_zoneUseDragonsHead;
		[SerializeField] private ActiveZone m_zoneUseClip;
		[SerializeField] private ActiveZone m_zoneUseKnife;
		[SerializeField] private ActiveZone m_zoneUseLance;
		[SerializeField] private ActiveZone m_zoneUseAkrobat;
		[SerializeField] private ActiveZone m_zoneUseBalerina;
		[SerializeField] private ActiveZone m_zoneUseWeight;
		[SerializeField] private ActiveZone m_zoneFindCanister;
		[SerializeField] private ActiveZone m_zonePortalBack;
		/// <summary>
		/// Element 0 of the clip, balerina, akrobat and weight lists starts hidden in Awake and is
		/// shown by the preceding step, which is how the scene gates the order of collection.
		/// </summary>
		[SerializeField] private List<Sprite> m_hoDragonHeads;
		[SerializeField] private List<Sprite> m_hoKnife;
		[SerializeField] private List<Sprite> m_hoClip;
		[SerializeField] private List<Sprite> m_hoLance;
		[SerializeField] private List<Sprite> m_hoBalerina;
		[SerializeField] private List<Sprite> m_hoAkrobat;
		[SerializeField] private List<Sprite> m_hoWeight;
		[SerializeField] private Sprite m_knightKopie113;
		[SerializeField] private Sprite m_balerina1;
		[SerializeField] private CompositionSequence m_akrobat9;
		[SerializeField] private Sprite m_girka15;
		[SerializeField] private Sprite m_girka1Shadow6;
		[SerializeField] private Sprite m_tool9;
		[SerializeField] private Sprite m_skrepka12;
		[SerializeField] private Sprite m_nojDliaBumagi6;
		[SerializeField] private Sprite m_balerina212;
		[SerializeField] private CompositionSequence m_wtori3;
		[SerializeField] private CompositionSequence m_Konvert7;
		[SerializeField] private CompositionSequence m_OtkritieMolnii6;
		[SerializeField] private CompositionSequence m_DragonPadaet4;
		[SerializeField] private CompositionSequence m_akrobatPoyavlenie5;
		[SerializeField] private CompositionSequence m_AkrobatTolkaetWar1;
		[SerializeField] private CompositionSequence m_Vesi2;
		public override void Awake()
		{
			base.Awake();
			Debug.Log("start104HO");
			
			//
			// Return button
			//
			
			m_returnLocationID = "104_berth";
			
			//
			// Portal initialization
			//
			
			CreateLevelLink(m_zonePortalBack, "104_berth", Cursor.Type.MoveDown);
			
			//
			// Initial animations states
			//

			
			m_wtori3.Stop();
			m_Konvert7.Stop();
			m_OtkritieMolnii6.Stop();
			m_DragonPadaet4.Stop();
			m_akrobatPoyavlenie5.Stop();
			m_AkrobatTolkaetWar1.Stop();
			m_Vesi2.Stop();
			
			
			
			//
			// Zones and objects initial states
			//
			
			m_zoneFindCanister.Hide();
			
			m_hoBalerina[0].Hide();
			m_hoClip[0].Hide();
			m_hoWeight[0].Hide();
			m_knightKopie113.Hide();
			m_balerina1.Hide();
			m_akrobat9.Hide();
			m_girka15.Hide();
			m_girka1Shadow6.Hide();
			
			m_nojDliaBumagi6.Hide();
			
			// ignoreMouse stays true until the balerina sequence finishes or ValidateLayers finds
			// the balerina flag; both set it back to false together with showing the sprite.
			m_hoAkrobat[0].Hide();
			m_hoAkrobat[0].ignoreMouse = true;
			
		}
		
		public override void Start()
		{
			base.Start();

			// Progress is restored before the tasks and items are registered, unlike the berth,
			// which validates after registering.
			ValidateLayers();
			
			// Clears the berth's HO mini-quest flag as soon as this scene starts.
			GameState.Set("mq_104_need_solve_ho", false);
			
			//
			// Tips
			//
			
			ShowTipOnClick(m_zoneUseAkrobat, "104_ho_need_akrobat");
			ShowTipOnClick(m_zoneUseBalerina, "104_ho_need_balerina");
			ShowTipOnClick(m_zoneUseClip, "104_ho_need_clip");
			ShowTipOnClick(m_zoneUseDragonsHead, "104_ho_need_dragonheads");
			ShowTipOnClick(m_zoneUseKnife, "104_ho_need_knife");
			ShowTipOnClick(m_zoneUseLance, "104_ho_need_lance");
			ShowTipOnClick(m_zoneUseWeight, "104_ho_need_weight");
			
			//
			// Tasks registration
			//
			
			//взятие канистры
			
			AddTriggerTask(m_zoneFindCanister, delegate(Task task) {
				
				
				m_zoneFindCanister.Hide();
				
				m_tool9.Hide();
				// Reuses the canister tool if it is already held and otherwise adds it, then
				// increments piecesFound, so repeated pieces accumulate on one tool.
				Tool canister = Tools.Have("104_canister") ? Tools.Get("104_canister") : Tools.Add("104_canister");
				
				canister.piecesFound++;		
				
				GameState.Set("104_ho_complete");
				GameState.Set("mq_102_need_apply_canister", true);
				
				// The inventory reload and the return to the berth wait for the found screen's
				// callback.
				ToolFoundScreen.Show(canister, delegate(ToolFoundScreen finish){
					InventoryPanel.Reload(true);					
					App.LoadLevel("104_berth");
					
				});
				
			}, Cursor.Type.HandAnimated);
			
			RegisterItem("104_dragons", m_hoDragonHeads, m_zoneUseDragonsHead, UseDragonsHead);
			RegisterItem("104_knife", m_hoKnife, m_zoneUseKnife, UseKnife);
			RegisterItem("104_clip", m_hoClip, m_zoneUseClip, UseClip);
			RegisterItem("104_lance", m_hoLance, m_zoneUseLance, UseLance);
			RegisterItem("104_balerina", m_hoBalerina, m_zoneUseBalerina, UseBalerina);
			RegisterItem("104_akrobat", m_hoAkrobat, m_zoneUseAkrobat, UseAkrobat);
			RegisterItem("104_weight", m_hoWeight, m_zoneUseWeight, UseWeight);
			
			// Set only after every item is registered.
			readyToPlay = true;
			
		}
		
		
		
		void UseDragonsHead(bool rightUse, int index) {
			
			if(rightUse) {
				
				Debug.Log("head_collected");
				GameState.Set("104_ho_dragons_heads_used");
				m_zoneUseDragonsHead.Hide();
				m_wtori3.Play();
				AudioSystem.PlaySound("104/104_curtain_open");
			} else {
				// m_wrongTipInfo.GetNext supplies a new wrong-use tip on each wrong attempt; every
				// handler shares this branch.
				ShowTip(m_wrongTipInfo.GetNext());
			}
			
		}
		
		void UseKnife(bool rightUse, int index) {
			if(rightUse) {
				
				Debug.Log("knife_used");
				GameState.Set("104_ho_knife_used");
				m_zoneUseKnife.Hide();
				m_nojDliaBumagi6.Show();
				m_Konvert7.Play();
				AudioSystem.PlaySound("104/104_envelope");
				// The clip becomes visible only when the envelope sequence finishes, at the same
				// moment m_skrepka12 is hidden.
				m_Konvert7.onFinish += delegate(CompositionSequence fin) 
				{
					m_hoClip[0].Show();
					m_skrepka12.Hide();
				};
			} else {
				ShowTip(m_wrongTipInfo.GetNext());
			}
		}
		
		void UseClip(bool rightUse, int index) {
			
			if(rightUse) {
			
				Debug.Log("clip_used");
				GameState.Set("104_ho_clip_used");
				m_zoneUseClip.Hide();
				m_OtkritieMolnii6.Play();
				AudioSystem.PlaySound("104/104_zipper");
			} else {
				ShowTip(m_wrongTipInfo.GetNext());
			}
			
		}
		
		void UseLance(bool rightUse, int index) {
			
			if(rightUse) {
			
				Debug.Log("lance_used");
				GameState.Set("104_ho_lance_used");
				m_zoneUseLance.Hide();
				m_knightKopie113.Show();
				m_DragonPadaet4.Play();
				AudioSystem.PlaySound("104/104_kill_dragon");
				
				// The balerina is revealed on a 1-second timer rather than at the end of
				// m_DragonPadaet4.
				AddTimer(1.0f, delegate(Timer timer) {
					m_hoBalerina[0].Show();
					m_balerina212.Hide();
				});
				
			} else {
				ShowTip(m_wrongTipInfo.GetNext());
			}
			
		}
		
		void UseBalerina(bool rightUse, int index) {
			
			if(rightUse) {
			
				Debug.Log("balerina_used");
				GameState.Set("104_ho_balerina_used");
				m_zoneUseBalerina.Hide();
				m_balerina1.Show();
				m_akrobatPoyavlenie5.Play();
				AudioSystem.PlaySound("104/104_music_box");
				
				// The acrobat becomes both visible and clickable only when the appearance sequence
				// finishes.
				m_akrobatPoyavlenie5.onFinish += delegate(CompositionSequence finish) 
				{
					m_hoAkrobat[0].Show();
					m_hoAkrobat[0].ignoreMouse = false;
				};
			
			} else {
				ShowTip(m_wrongTipInfo.GetNext());
			}
			
		}
		
		void UseAkrobat(bool rightUse, int index) {
			
			if(rightUse) {
			
				Debug.Log("akrobat_used");
				GameState.Set("104_ho_akrobat_used");
				m_zoneUseAkrobat.Hide();
				m_akrobat9.Show();
				m_AkrobatTolkaetWar1.Play();
				AudioSystem.PlaySound("104/104_clown");
				// The weight is revealed immediately, without waiting for m_AkrobatTolkaetWar1 to
				// finish.
				m_hoWeight[0].Show();
			
			} else {
				ShowTip(m_wrongTipInfo.GetNext());
			}
			
		}
		
		void UseWeight(bool rightUse, int index) {
			
			if(rightUse) {
			
				Debug.Log("weight_used");
				GameState.Set("104_ho_weight_used");
				m_zoneUseWeight.Hide();
				m_girka15.Show();
				m_girka1Shadow6.Show();
				m_Vesi2.Play();
				AudioSystem.PlaySound("104/104_libra");
				// Showing this zone is the last step: the canister trigger task above completes
				// the scene.
				m_zoneFindCanister.Show();
			
			} else {
				ShowTip(m_wrongTipInfo.GetNext());
			}
			
		}



		public override void OnLeave()
		{
			base.OnLeave();
		}

		public override void OnZoomClose(ZoomScene zoom)
		{
			base.OnZoomClose(zoom);
			ValidateLayers();
			
		}

		/// <summary>
		/// Each block repeats the end state of one Use handler, without sound, for the flags
		/// already set, so the blocks can run in any combination.
		/// </summary>
		public override void ValidateLayers()
		{
			base.ValidateLayers();

			if(GameState.Has("104_ho_dragons_heads_used")){
				m_zoneUseDragonsHead.Hide();
				m_wtori3.Rewind();
			}

			if ( GameState.Has("104_ho_knife_used")){
				m_zoneUseKnife.Hide();
				m_Konvert7.Rewind(false);
				m_Konvert7.Rewind();
				m_hoClip[0].Show();
				m_skrepka12.Hide();

			}

			if(GameState.Has("104_ho_clip_used")){
				m_zoneUseClip.Hide();
				m_OtkritieMolnii6.Rewind(false);
				m_OtkritieMolnii6.Rewind();
				// The lance sprite is revealed here from the clip flag; UseClip itself does not
				// show it.
				m_hoLance[0].Show();
			}

			if(GameState.Has("104_ho_lance_used")){
				m_zoneUseLance.Hide();
				m_knightKopie113.Show();
				m_DragonPadaet4.Rewind(false);
				m_DragonPadaet4.Rewind();
				m_hoBalerina[0].Show();
				m_balerina212.Hide();
			}

			if(GameState.Has("104_ho_balerina_used")){
				m_zoneUseBalerina.Hide();
				m_balerina1.Show();
				m_akrobatPoyavlenie5.Rewind(false);
				m_akrobatPoyavlenie5.Rewind();
				m_hoAkrobat[0].Show();
				m_hoAkrobat[0].ignoreMouse = false;
			}

			if(GameState.Has("104_ho_akrobat_used")){
				m_zoneUseAkrobat.Hide();
				m_hoWeight[0].Show();
				m_akrobat9.Show();
				m_AkrobatTolkaetWar1.Rewind();
			}

			if(GameState.Has("104_ho_weight_used")){
				m_zoneUseWeight.Hide();
				m_girka15.Show();
				m_girka1Shadow6.Show();
				m_Vesi2.Rewind();
				m_zoneFindCanister.Show();
			}
			Debug.Log("acrobat is : " + m_hoAkrobat[0].visible);


		}
		
	}

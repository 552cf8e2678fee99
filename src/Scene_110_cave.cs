/*
 * Runs the cave location, where the player shuttles a mine wagon with levers, loads ore into it
 * and tips it onto a bridge to open the way up. Awake links the two exits and hides or stops every
 * progress-dependent zone and animation. Start then registers trigger tasks for the levers and the
 * ore chute. Each task callback has two branches: an unfinished task plays the animations and
 * sound, and a completed one jumps straight to the same end state. ViezdEmpty and OtyezdEmpty
 * register the two shuttle levers, and each one re-creates the other through RevertTask so the
 * wagon can go back and forth repeatedly. ValidateLayers reapplies state-driven visibility after
 * Start and whenever a zoom closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Scene_110_cave : QuestScene
{
	[SerializeField]
	private ActiveZone m_zonePortal111Wellspring;
	[SerializeField]
	private ActiveZone m_zonePortalBack;
	[SerializeField]
	private ActiveZone m_zoneZoomTube;
	[SerializeField]
	private ActiveZone m_zoneLeverVagonEmpty;
	[SerializeField]
	private ActiveZone m_zoneLeverVagonEmptyFirst;
	[SerializeField]
	private ActiveZone m_zoneLeverVagonFree;
	[SerializeField]
	private ActiveZone m_zoneLeverVagonFull;
	[SerializeField]
	private ActiveZone m_zoneRudaVagon;
	[SerializeField]
	private ActiveZone m_zoneRudaEmpty;
	[SerializeField]
	private ActiveZone m_zone_zoom_oblomki;
	[SerializeField]
	private ActiveZone m_zoneWayFindTip;
	[SerializeField]
	private GameContainer m_standWhole18;
	[SerializeField]
	private CompositionSequence m_wagon115;
	[SerializeField]
	private GameContainer m_chain121;
	[SerializeField]
	private GameContainer m_basketChain127;
	[SerializeField]
	private Sprite m_keyCrashed8;
	[SerializeField]
	private Sprite m_crashed19;
	[SerializeField]
	private Sprite m_crashed26;
	[SerializeField]
	private Sprite m_crashed37;
	[SerializeField]
	private Sprite m_layerOpenTube;
	[SerializeField]
	private CompositionSequence m_anim_korzina;
	[SerializeField]
	private CompositionSequence m_anim_LevelUp;
	[SerializeField]
	private CompositionSequence m_anim_LeverDown;
	[SerializeField]
	private CompositionSequence m_anim_NasipaemRduVagon;
	[SerializeField]
	private CompositionSequence m_anim_PodnimaetsyaMost;
	[SerializeField]
	private CompositionSequence m_anim_redLamp;
	[SerializeField]
	private CompositionSequence m_anim_sipetsyaRda;
	[SerializeField]
	private CompositionSequence m_anim_tubeLever;
	[SerializeField]
	private CompositionSequence m_anim_vagonetkaPustaya;
	[SerializeField]
	private CompositionSequence m_anim_vagonPustaya_first;
	[SerializeField]
	private CompositionSequence m_anim_viezdVagonetki;

	public const string GS_EMPTY_VAGON_ON_RAIL = "110_empty_vagon_on_rail";
	public const string GS_FULL_VAGON_ON_RAIN = "110_full_vagon_on_rail";
	public const string GS_VAGON_NOT_ON_RAIN = "110_vagon_not_on_rail";
	/// <summary>
	/// Set when the first lever run ends, in either branch of the first-lever task; Start reads it
	/// to decide whether the standing wagon m_standWhole18 is shown.
	/// </summary>
	public const string GS_VAGON_FIRST_PLAYED = "110_vagon_first_played";

    /// <summary>
    /// These are kept so RevertTask can unregister and re-create them later. They stay null until
    /// ViezdEmpty and OtyezdEmpty first run, and ViezdEmpty reads m_otyezdEmtyFirstTask to decide
    /// which lever zone to offer.
    /// </summary>
    TriggerTask m_viezdEmptyTask;
    TriggerTask m_otyezdEmtyFirstTask;
    TriggerTask m_otyezdEmtyTask;

    public override void Awake()
    {
        base.Awake();
		Debug.Log ("startLoc110");
        //Канализация к верхней пешере
        CreateLevelLink(
            m_zonePortal111Wellspring,
            "111_wellspring",
            Cursor.Type.MoveUp
        );
        //Канализация к 109 локации
        CreateLevelLink(
            m_zonePortalBack,
            "109_elevator",
            Cursor.Type.MoveDown
        );
		// The location the scene returns to is the same elevator location the back portal leads
		// to.
		m_returnLocationID = "109_elevator";
		// Every progress-dependent piece starts hidden or stopped here. Start's tasks and
		// ValidateLayers then show only what the current game state calls for.
		m_zoneLeverVagonEmpty.Hide ();
		m_zoneLeverVagonEmptyFirst.Hide ();
		m_zoneLeverVagonFull.Hide ();
		m_zonePortal111Wellspring.Hide ();
		m_zoneRudaEmpty.Hide ();
		m_zoneRudaVagon.Hide ();
		m_zone_zoom_oblomki.Hide ();
		// The lever and tube-lever sequences are only stopped and stay visible, because they are
		// replayed in place. The other animations are stopped and hidden.
		m_anim_LevelUp.Stop ();
		m_anim_LeverDown.StopAndHide ();
		m_anim_NasipaemRduVagon.StopAndHide ();
		m_anim_PodnimaetsyaMost.StopAndHide ();
		m_anim_redLamp.StopAndHide ();
		m_anim_sipetsyaRda.StopAndHide ();
		m_anim_tubeLever.Stop ();
		m_anim_vagonetkaPustaya.StopAndHide ();
		m_anim_vagonPustaya_first.StopAndHide ();
		m_anim_viezdVagonetki.StopAndHide ();
		m_wagon115.Hide ();
		m_chain121.Show ();
		m_basketChain127.Hide ();
		m_crashed19.Hide ();
		m_crashed26.Hide ();
		m_crashed37.Hide ();
		m_layerOpenTube.Hide ();
    }

    public override void Start()
    {
        base.Start();
        //Ссылка на зуум переделанного конца карьера
        CreateZoomLink(m_zoneZoomTube, "110_zoom_tube");
        //Ссылка на завал
        CreateZoomLink(m_zone_zoom_oblomki, "110_zoom_crush");
		//Tutorial SCC tip
		ShowTipOnClick(m_zoneWayFindTip, "110_way_find_tip");
		// музыка в подземелье
		AudioSystem.StopMusic ();
		// Stopped again in OnLeave, so the ambient loop lasts only while the player is in this
		// location.
		AudioSystem.PlayInternoise ("110/110_internoise");
		// The standing wagon appears only before the first lever run. Once GS_VAGON_FIRST_PLAYED
		// is set, the wagon is drawn by the shuttle animations instead.
		if(!GameState.Has(GS_VAGON_FIRST_PLAYED))m_standWhole18.Show ();
		// The first pull of the lever sends the wagon on its first turn. When it finishes, the
		// free lever and the debris zoom become available.
		m_otyezdEmtyFirstTask=AddTriggerTask (m_zoneLeverVagonEmptyFirst, task => {
			Debug.Log ("Надавили первый рычаг вагонетки");
			m_zoneLeverVagonEmptyFirst.Hide ();
			if (!task.complete) {
				m_anim_LevelUp.Play ();
				Debug.Log("Сразу ставим рычажок обратно вверх");
                // The lever is returned in two steps. The first onFinish stops the sequence and
                // plays it backwards. Then a second handler replaces the first, so the backward
                // run ends by rewinding and stopping instead of looping the return again.
                m_anim_LevelUp.onFinish = (fin) =>
                {
                    m_anim_LevelUp.Stop();
                    m_anim_LevelUp.Rewind(true);
                    m_anim_LevelUp.PlayBackwards();
                    m_anim_LevelUp.onFinish = (fin2) =>
                    {
                        m_anim_LevelUp.Rewind(false);
                        m_anim_LevelUp.Stop();
                    };
                };
				m_anim_viezdVagonetki.StopAndHide ();
				m_standWhole18.Hide ();
				m_anim_vagonPustaya_first.Show ();
				Debug.Log("Начинается первый разворт вагонетки");
				m_anim_vagonPustaya_first.Rewind (true);
				m_anim_vagonPustaya_first.Rewind (false);
				m_anim_vagonPustaya_first.Play ();
				AudioSystem.PlaySound("110/110_vagonetka_crash"); 
				Debug.Log("Заканчивается первый разворт вагонетки");
				// This handler runs only after the turn animation ends, so the free lever is not
				// clickable while the wagon is still moving.
				m_anim_vagonPustaya_first.onFinish=(fin)=>
					{
						Debug.Log("Закончился первый разворт вагонетки");
						m_zoneLeverVagonFree.Show ();
						m_anim_vagonPustaya_first.StopAndHide ();
						m_anim_vagonetkaPustaya.Show ();
						m_zone_zoom_oblomki.Show ();
						GameState.SetIfNot(GS_VAGON_FIRST_PLAYED);
					};
				// The null check is needed because m_viezdEmptyTask is assigned only when
				// ViezdEmpty runs. Reverting it here re-arms the free lever for the next trip.
				if (null != m_viezdEmptyTask) { RevertTask (m_viezdEmptyTask,()=>ViezdEmpty()); }
			} else {
				m_anim_vagonPustaya_first.Show ();
				Debug.Log("Первый разворт вагонетки конечная точка после переезжания");
				m_anim_vagonPustaya_first.Rewind (false);
				m_anim_vagonPustaya_first.Rewind (true);
				Debug.Log("Первый разворт вагонетки отмотка обрано после переезжания");
				m_zone_zoom_oblomki.Show ();
				m_standWhole18.Hide ();
				GameState.SetIfNot(GS_VAGON_FIRST_PLAYED);
				m_anim_vagonPustaya_first.StopAndHide ();
				m_anim_vagonetkaPustaya.Show ();
			}
		});
		// ViezdEmpty runs first, so at this point m_otyezdEmtyTask is still null, which the null
		// checks inside its callbacks allow for.
		ViezdEmpty ();
		OtyezdEmpty ();
		#region
		// The spill can be replayed any number of times. The zone is hidden while the animation
		// plays so clicks cannot overlap, and it is shown again in onFinish.
		m_zoneRudaEmpty.onMouseClick+= (click) =>
		{
			m_zoneRudaEmpty.Hide ();
			m_anim_tubeLever.Play ();
			m_anim_sipetsyaRda.ShowAndPlay ();
			AudioSystem.PlaySound ("110/110_coal fray");
			m_anim_sipetsyaRda.onFinish = (fin) => {
				m_anim_sipetsyaRda.StopAndHide();
				m_zoneRudaEmpty.Show ();
			};
		
		};
		#endregion
		#region
		// Loading ore into the wagon hides every lever and ore zone, so no other wagon action can
		// start mid-load. Once the load is done, only the full-wagon lever is offered.
		AddTriggerTask(m_zoneRudaVagon,task=>
		{
			m_zoneRudaVagon.Hide ();
			m_zoneRudaEmpty.Hide ();
			m_zoneLeverVagonEmpty.Hide ();
			m_zoneLeverVagonFree.Hide ();
			m_zoneLeverVagonEmptyFirst.Hide ();
			if (!task.complete) {
				m_anim_tubeLever.Play ();
				m_anim_NasipaemRduVagon.ShowAndPlay ();
				AudioSystem.PlaySound ("110/110_coal fray_load");
				m_anim_NasipaemRduVagon.onFinish = (fin) => {
					m_anim_NasipaemRduVagon.StopAndHide ();
					m_zoneLeverVagonFull.Show ();
					m_anim_viezdVagonetki.StopAndHide ();
					m_anim_vagonPustaya_first.StopAndHide ();
					m_anim_PodnimaetsyaMost.Show ();
					// Both rewinds leave the bridge animation visible at a fixed frame, ready for
					// the full-wagon lever to Play it.
					m_anim_PodnimaetsyaMost.Rewind (true);
					m_anim_PodnimaetsyaMost.Rewind (false);
					m_anim_NasipaemRduVagon.StopAndHide ();
					m_anim_korzina.StopAndHide ();
					// The crashed sprites are shown on a 0.1 second timer instead of at once, so
					// they appear after the surrounding hides have taken effect.
					AddTimer (0.1f, timer =>{
						m_crashed19.Show ();
						m_crashed26.Show ();
						m_crashed37.Show ();
					});
					Debug.Log ("Мост падать");
				};
			}
			else
			{
				m_anim_viezdVagonetki.StopAndHide ();
				m_anim_vagonPustaya_first.StopAndHide ();
				m_anim_PodnimaetsyaMost.Show ();
				m_anim_PodnimaetsyaMost.Rewind (true);
				m_anim_PodnimaetsyaMost.Rewind (false);
				m_anim_korzina.StopAndHide ();
				m_zoneLeverVagonFull.Show();
				AddTimer (0.1f, timer =>{
				m_crashed19.Show ();
				m_crashed26.Show ();
				m_crashed37.Show ();
				});
				Debug.Log ("Мост падать2");
			}
		});
		#endregion

			// The last lever tips the loaded wagon onto the bridge. The exit to the upper location
			// is shown only after the bridge animation ends, or at once when the task is already
			// complete.
			AddTriggerTask(m_zoneLeverVagonFull,task=>
			{
				Debug.Log("Выезд налегке боком на мост");
				// The crashed sprites are shown again here, so they are visible even if this
				// task's callback runs without the loading task's timer having fired.
				m_crashed19.Show ();
				m_crashed26.Show ();
				m_crashed37.Show ();
				m_zoneRudaEmpty.Hide();
				m_zoneRudaVagon.Hide();
				m_zoneLeverVagonFull.Hide();
				if(!task.complete){
				m_anim_korzina.StopAndHide();
				m_anim_NasipaemRduVagon.StopAndHide();
				m_anim_vagonetkaPustaya.StopAndHide();
				m_anim_PodnimaetsyaMost.Play();
				AudioSystem.PlaySound ("110/110_vagonetka_crash_3");
				m_anim_PodnimaetsyaMost.onFinish = (fin) => {
					m_zonePortal111Wellspring.Show ();
					m_zoneWayFindTip.Hide();
				};
			}
			else
			{
				m_anim_korzina.StopAndHide();
				m_anim_PodnimaetsyaMost.Rewind(false);
				m_anim_PodnimaetsyaMost.Rewind(true);
				//завершение выезда "опрокидывания" на мост
				m_anim_vagonetkaPustaya.StopAndHide();
				m_zonePortal111Wellspring.Show ();
				m_zoneWayFindTip.Hide();
			}
		});

    	// This runs at the end of Start because ValidateLayers reads m_viezdEmptyTask.complete,
    	// which needs the field that ViezdEmpty assigned.
    	ValidateLayers();
    }
			private void ViezdEmpty()
			{
					Debug.Log("Заезд назад полым");
					// The free lever sends the empty wagon back into the shaft. When the trip
					// ends, the empty lever task is re-created so the wagon can come out again.
					m_viezdEmptyTask= AddTriggerTask (m_zoneLeverVagonFree, task => {
					m_zoneRudaEmpty.Hide ();
					if (!task.complete) {
					Debug.Log ("Поднять рычаг для заезда полой вагонетки в колодец");
					m_zoneLeverVagonFree.Hide ();
					m_anim_LevelUp.Play ();
					AudioSystem.PlaySound ("110/110_vagonetka");
							Debug.Log("Сразу поставим рычажок обратно вверх");
                           m_anim_LevelUp.onFinish = (fin) =>
                            {
                                m_anim_LevelUp.Stop();
                                m_anim_LevelUp.Rewind(true);
                                m_anim_LevelUp.PlayBackwards();
                                m_anim_LevelUp.onFinish = (fin2) =>
                                {
                                    m_anim_LevelUp.Rewind(false);
                                    m_anim_LevelUp.Stop();
                                };
                            };
							m_anim_viezdVagonetki.ShowAndPlay ();	
						m_anim_viezdVagonetki.onFinish=(fin)=>
						{
							//заезд вагонеткой в колодец
							if(!m_otyezdEmtyFirstTask.complete){m_zoneLeverVagonEmptyFirst.Show ();Debug.Log("Вывесили кнопку первого отъезда для взятия руды");}
							else {
								m_zoneLeverVagonEmpty.Show ();
								Debug.Log("Вывесили кнопку выезда вагонетки из колодца");
								if(GameState.Has("110_tube_opened")){
									m_zoneRudaEmpty.Hide();
									m_zoneRudaVagon.Show();
									Debug.Log("Руда уменьшена");
								}
							}
							// Reverting OtyezdEmpty here clears its completed state, so pulling
							// the empty lever works again on the next cycle.
							if(null!=m_otyezdEmtyTask){RevertTask(m_otyezdEmtyTask,()=>OtyezdEmpty());}
							Debug.Log ("Уезжай налегке от моста");
						};
					} else {
						m_zoneLeverVagonFree.Hide ();
						m_anim_viezdVagonetki.Show ();
						m_anim_viezdVagonetki.Rewind (false);
						m_anim_viezdVagonetki.Rewind (true);
						if(!m_otyezdEmtyFirstTask.complete){m_zoneLeverVagonEmptyFirst.Show ();Debug.Log("Вывесили кнопку первого отъезда для взятия руды");}
						else {
							m_zoneLeverVagonEmpty.Show ();
							Debug.Log("Вывесили кнопку выезда вагонетки из колодца");
							if(GameState.Has("110_tube_opened")){
								m_zoneRudaEmpty.Hide();
								m_zoneRudaVagon.Show();
								Debug.Log("Руда уменьшена");
							}
						}
						if(GameState.Has("110_tube_opened")){
							m_zoneRudaEmpty.Hide();
							m_zoneRudaVagon.Show();
							Debug.Log("Руда уменьшена");
						}
						if(null!=m_otyezdEmtyTask){RevertTask(m_otyezdEmtyTask,()=>OtyezdEmpty());}
					}
				}, Cursor.Type.HandAnimated);
			}

			private void OtyezdEmpty()
			{
				// The empty lever brings the wagon out of the shaft. This is the mirror of
				// ViezdEmpty, and on finish it re-creates the free-lever task.
				m_otyezdEmtyTask=AddTriggerTask (m_zoneLeverVagonEmpty, task => {
					if (!task.complete) {
						Debug.Log ("Работа над вагонеткой. Выезд пустой из колодца");
						m_zoneLeverVagonEmpty.Hide ();
						m_anim_LevelUp.Play ();
						m_anim_LevelUp.onFinish = (fin) => {
							m_anim_LevelUp.Stop ();
							m_anim_LevelUp.Rewind (true);
							m_anim_LevelUp.PlayBackwards ();
							m_anim_LevelUp.onFinish = (fin2) => {
								m_anim_LevelUp.Rewind (false);
								m_anim_LevelUp.Stop ();
							};
						};
						m_anim_viezdVagonetki.StopAndHide ();
						m_wagon115.Show ();
						m_anim_vagonetkaPustaya.ShowAndPlay ();
						AudioSystem.PlaySound ("110/110_vagonetka_crash_2");
						m_anim_vagonetkaPustaya.onFinish = (fin) => {
							// With the wagon out of the shaft, ore would fall onto the ground, so
							// the spill zone replaces the loading zone.
							if (GameState.Has ("110_tube_opened")) {
								m_zoneRudaEmpty.Show ();
								m_zoneRudaVagon.Hide ();
							}
							m_zoneLeverVagonFree.Show ();
							if (null != m_viezdEmptyTask) {
								RevertTask (m_viezdEmptyTask, () => ViezdEmpty ());
							}
							Debug.Log ("Завершаем возврат тачки");
							m_zone_zoom_oblomki.Show ();
						};
					} else {
						m_zoneLeverVagonEmpty.Hide ();
						m_anim_viezdVagonetki.StopAndHide ();
						m_anim_vagonetkaPustaya.Show ();
						m_wagon115.Show ();
						m_anim_vagonetkaPustaya.Rewind (false);
						m_anim_vagonetkaPustaya.Rewind (true);
						m_zoneLeverVagonFree.Show ();
						if (null != m_viezdEmptyTask) {
							RevertTask (m_viezdEmptyTask, () => ViezdEmpty ());
						}
						if (GameState.Has ("110_tube_opened")) {
							m_zoneRudaEmpty.Show ();
							m_zoneRudaVagon.Hide ();
						}
					}
				}, Cursor.Type.HandAnimated);
			}		
    public override void OnLeave()
    {
        base.OnLeave();
		// This pairs with PlayInternoise in Start.
		AudioSystem.StopInternoise ();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // A zoom scene can open the tube or pick up the key, so layer visibility is recomputed
        // when it closes.
        ValidateLayers();
    }
	/// <summary>
	/// Turns a completed task back into a fresh one. It removes the task's saved state and its
	/// entry in activeTasks, clears the trigger's onMouseUp handler, then calls addTask, which
	/// registers a new task on the same zone.
	/// </summary>
	void RevertTask(TriggerTask task,Action addTask)	
	{
		GameState.Remove (task.name);
		activeTasks.Remove (task.trigger.name);
		// Without clearing this handler, the old callback would still fire alongside the one
		// addTask attaches to the same trigger.
		task.trigger.onMouseUp = null;
		addTask ();
	}

		public override void ValidateLayers()
		{
			base.ValidateLayers();
			// Once the tube is open, the ore zone depends on where the wagon is. A completed
			// m_viezdEmptyTask means the wagon is in the shaft, so the loading zone is shown;
			// otherwise the spill zone is.
			if(GameState.Has("110_tube_opened"))
			{
				if(m_viezdEmptyTask.complete){m_zoneRudaVagon.Show();}
				else {m_zoneRudaEmpty.Show ();}
			}
			if (Tools.Have ("110_key")) {
				m_keyCrashed8.Hide ();
			}
			if (GameState.Has ("110_tube_opened")) {
				m_layerOpenTube.Show ();
			}
		}
		/// <summary>
		/// Hints are checked in a fixed priority. First comes the debris zoom while the key is not
		/// yet owned. Next is the back portal while the key is held and the part in the previous
		/// location is unsolved; this choice also records the transition-hint flags. Last is the
		/// tube zoom when the pick is held and the tube is still closed.
		/// </summary>
		public override Vector2? GlobalHintCandidate() {
			if (m_zone_zoom_oblomki.visible && !Tools.Have("110_key")) {
				return this.m_zone_zoom_oblomki.globalPos;
			} else if(Tools.Have("110_key") && !GameState.Has("109_ho_part_solved")) {
				GameState.Set("is_transition_hinted", true);
				GameState.Set("is_portal_hinted",this.m_zonePortalBack.name);
				return this.m_zonePortalBack.globalPos;
			} else if(Tools.Have("109_mine_pick") && !GameState.Has("110_tube_opened")) {
				return this.m_zoneZoomTube.globalPos;
			}
			
			return base.GlobalHintCandidate();
		}
}

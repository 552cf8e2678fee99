/*
 * Runs the base entrance location, where a lever drives a wheeled machine out and back in one of
 * four variants chosen by two flags: whether steam is on and whether boards are applied. Each
 * variant has its own lever zone and its own pair of out and back animations; only the variant
 * with both steam and boards ends by opening the hatch to the venting location. m_pointer is
 * shared by all four lever triggers and holds the lever direction. ValidateLayers reads flags set
 * here and in other scenes, picks the lever zone and machine animation to show, and updates
 * binocular, airship and mini-quest state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_22_entrance_base : QuestScene
{
    public const string GS_BOARD_APPLY = "22_entrance_base_board_apply";
	public const string GS_HATCH_OPEN = "22_entrance_base_hatch_open";
	public const string GS_LEVER_ACTIVE = "22_entrance_base_lever_active";
	public const string GS_STEAM_IS_ACTIVE = "22_entrance_base_steam_active";
	[SerializeField]
    private CompositionSequence m_animationLever;
    [SerializeField]
    private CompositionSequence m_anim_smoke_IDLE8;
	[SerializeField]
	private CompositionSequence m_anim_door3;
	[SerializeField]
	private CompositionSequence m_anim_BLEdetNazad9;
	[SerializeField]
	private CompositionSequence m_anim_BLEdetNazadBezPara13;
	[SerializeField]
	private CompositionSequence m_anim_BLPodParomIdle10;
	[SerializeField]
	private CompositionSequence m_anim_BLPodezd11;
	[SerializeField]
	private CompositionSequence m_anim_BLPodezdBezPara12;
	[SerializeField]
	private CompositionSequence m_anim_SLEdetNazadBezPara15;
	[SerializeField]
	private CompositionSequence m_anim_SLPodezdBezPara14;
	[SerializeField]
	private CompositionSequence m_anim_SLPodezdSParom16;
	[SerializeField]
	private CompositionSequence m_anim_SLIdlePodParom17;
	[SerializeField]
	private ActiveZone m_zoneApplyBoards;
	[SerializeField]
	private ActiveZone m_zoneApplyBinocular;
	[SerializeField]
	private ActiveZone m_zoneLevelVenting;
	[SerializeField]
	private ActiveZone m_zoneLever;
	[SerializeField]
	private ActiveZone m_zoneLeverParBezDosok;
	[SerializeField]
	private ActiveZone m_zoneDoskiBezPara;
	[SerializeField]
	private ActiveZone m_zoneLeverSteramDoskiOk;
	[SerializeField]
	private ActiveZone m_zonePortalBack;
	[SerializeField]
	private ActiveZone m_zoomAirship;
	[SerializeField]
	private ActiveZone m_zoomLock;
	[SerializeField]
	private ActiveZone m_zoneZoomBinocular;
	[SerializeField]
	private ActiveZone m_zoneLeverTip;
	[SerializeField]
	private Sprite m_layerNotLense;
	[SerializeField]
	private Sprite m_binokl;
	[SerializeField]
	private Sprite m_layerHandleKotel;
	[SerializeField]
	private Sprite m_layerMagnette;
    

    [SerializeField]
    private Sprite m_mg12;
	/// <summary>
	/// Lever direction shared by all four lever zones: true before a forward move, false before a
	/// backward one. Each press flips it at once, not when the animation ends.
	/// </summary>
	private bool m_pointer = true;
    List<string> randomMusic = new List<string> {
    "track02", "track01", "track103", "track104", "track105" };
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "21_mountain_road";
		CreateLevelLink( m_zonePortalBack, "21_mountain_road", Cursor.Type.MoveDown );
		CreateLevelLink( m_zoneLevelVenting, "23_venting" );
		CreateZoomLink( m_zoomLock, "22_zoom_lock" );
		CreateZoomLink( m_zoneZoomBinocular, "22_zoom_binocular" );
		CreateFSZoomLink( m_zoomAirship, "22_zoom_airship", Cursor.Type.Zoom );
		m_zoomAirship.Hide();
		// The venting link shows only once the hatch flag is stored, so a return visit keeps it
		// open.
		m_zoneLevelVenting.visible = GameState.Has( GS_HATCH_OPEN );
        m_zoneLever.Hide();
		m_zoneLeverParBezDosok.Hide();
		m_zoneDoskiBezPara.Hide();
		m_zoneLeverSteramDoskiOk.Hide();
		m_zoneZoomBinocular.Hide();
		m_binokl.Hide();
		m_layerNotLense.Hide();
		m_animationLever.Stop();
        m_anim_smoke_IDLE8.StopAndHide();
		m_anim_door3.Stop();
		m_anim_BLEdetNazad9.StopAndHide();
		m_anim_BLEdetNazadBezPara13.StopAndHide();
		m_anim_BLPodParomIdle10.StopAndHide();
		m_anim_BLPodezd11.Stop();
		// Of m_anim_BLPodezd11, BLPodezdBezPara12, SLPodezdBezPara14, SLPodezdSParom16 and
		// SLIdlePodParom17, exactly one is left visible: with the hatch open only
		// SLIdlePodParom17, otherwise the one matching the steam and board flags. Example: steam
		// on, boards off, hatch closed shows only m_anim_BLPodezd11.
		m_anim_BLPodezd11.visible = GameState.Has ( GS_STEAM_IS_ACTIVE )
			&& !GameState.Has ( GS_BOARD_APPLY )
			&& !GameState.Has ( GS_HATCH_OPEN );
		m_anim_BLPodezdBezPara12.Stop();
		m_anim_BLPodezdBezPara12.visible = !GameState.Has ( GS_STEAM_IS_ACTIVE )
			&& !GameState.Has ( GS_BOARD_APPLY )
			&& !GameState.Has ( GS_HATCH_OPEN );
		m_anim_SLEdetNazadBezPara15.StopAndHide();
		m_anim_SLPodezdBezPara14.Stop();
		m_anim_SLPodezdBezPara14.visible = !GameState.Has ( GS_STEAM_IS_ACTIVE )
			&& GameState.Has ( GS_BOARD_APPLY )
			&& !GameState.Has ( GS_HATCH_OPEN );
		m_anim_SLPodezdSParom16.Stop();
		m_anim_SLPodezdSParom16.visible = GameState.Has ( GS_STEAM_IS_ACTIVE )
			&& GameState.Has ( GS_BOARD_APPLY )
		    && !GameState.Has ( GS_HATCH_OPEN );
		m_anim_SLIdlePodParom17.visible = GameState.Has ( GS_HATCH_OPEN );
	}
    public override void Start ()
	{
		base.Start();
        // The see-code mini-quest flag is reset to false on every start and raised again in
        // ValidateLayers only when the lens is used and the code is unseen.
        GameState.Set( "mq_22_need_to_see_code", false );
        GlobalHint.RegisterMiniQuestInfo( name, m_zoomAirship.name, "mq_22_need_to_see_code" );
        AudioSystem.StopMusic();

        AudioSystem.PlayInternoise("22/22_internoise");

        GlobalHint.RegisterMiniQuestInfo(name, m_zoomLock.name, "mq_22_need_to_solve_code");
		AddTrigger (m_zoneLever, task =>
		{
			// Forward press on the no-steam, no-board variant: the lever runs, then the machine
			// moves out; when it stops, the return animation is shown ready and the zone comes
			// back. The zone stays hidden while animating.
			if (m_pointer)
			{
				m_zoneLever.Hide();
				m_animationLever.Play();
                AudioSystem.PlaySound("22/22_lever", false);
				// Assigned with = so this handler replaces whatever an earlier lever press left on
				// the shared lever animation, unlike the += handlers on the machine animations.
				m_animationLever.onFinish = finish =>
				{
					m_anim_BLPodezdBezPara12.Play();
                    AudioSystem.PlaySound("22/22_move_wheel", false);
                    m_anim_BLPodezdBezPara12.onFinish += endanim =>
                    {
						m_zoneLever.Show();
						m_anim_BLPodezdBezPara12.StopAndHide();
						m_anim_BLEdetNazadBezPara13.Show();
						Debug.Log ( m_pointer );
					};
				};
				Debug.Log ("Lever move right");
				// The board zone is hidden while the machine is out, and reshown on the way back
				// only if boards are still missing.
				m_zoneApplyBoards.Hide();
			} else
				{
					Debug.Log ("Lever move left");
					m_zoneLever.Hide();
					m_animationLever.PlayBackwards ();
                    AudioSystem.PlaySound("22/22_lever", false);
                    m_animationLever.onFinish = finish =>
					{
						m_anim_BLEdetNazadBezPara13.Play();
                        AudioSystem.PlaySound("22/22_move_wheel", false);
                        Debug.Log ("Урновая стрелка вернулась");
                        m_anim_BLEdetNazadBezPara13.onFinish += endanim =>
						{
							m_anim_BLEdetNazadBezPara13.StopAndHide();
							// Both sequences are rewound so the next forward press starts the out
							// animation from its beginning.
							m_anim_BLEdetNazadBezPara13.Rewind(false); 
							m_anim_BLPodezdBezPara12.Rewind (false); 
							m_anim_BLPodezdBezPara12.Show ();
							m_zoneLever.Show();
							Debug.Log ( m_pointer );
						};
					};
					if ( !GameState.Has( GS_BOARD_APPLY ) )
					{
						m_zoneApplyBoards.Show();
					}
				}
			// Flipped on the click itself: starting true, the first press sets it false and the
			// second, backward press sets it true again.
			m_pointer = !m_pointer;
		});
		// Steam-on, no-board variant: out uses m_anim_BLPodezd11, then shows and plays
		// m_anim_BLPodParomIdle10; back uses m_anim_BLEdetNazad9, then restores m_anim_BLPodezd11
		// at its start.
		AddTrigger (m_zoneLeverParBezDosok, task =>
		{
					if (m_pointer)
					{
						Debug.Log ( "Урн День c пара мостами" );
						m_zoneLeverParBezDosok.Hide();
						m_animationLever.Play();
                        AudioSystem.PlaySound("22/22_lever", false);
                        m_animationLever.onFinish = finish =>
						{
							m_anim_BLPodezd11.Play ();
                            AudioSystem.PlaySound("22/22_move_wheel", false);
                            Debug.Log ("Урн День c пара дымом");
                            m_anim_BLPodezd11.onFinish += endanimation =>
							{
   								Debug.Log ("Урн День c пара дымом Конец");
   								m_anim_BLPodezd11.StopAndHide();
   								m_anim_BLPodezd11.Rewind (false);
                                Debug.Log ("Урн День c пара Свет");
                                m_anim_BLPodParomIdle10.ShowAndPlay ();
								m_zoneLeverParBezDosok.Show();
							};
						};
						m_zoneApplyBoards.Hide();
					}
				else
					{
						Debug.Log ("Урн День c пара без дыма возвращ");
						m_zoneLeverParBezDosok.Hide();
						m_animationLever.PlayBackwards ();
                        AudioSystem.PlaySound("22/22_lever", false);
                        m_animationLever.onFinish = finish =>
						{
							m_anim_BLPodParomIdle10.StopAndHide ();
							m_anim_BLPodezd11.StopAndHide ();
                            Debug.Log ( "Урн День c пара НЕТ ОСТАНОВКА" );
							m_anim_BLEdetNazad9.Rewind(false);
							m_anim_BLEdetNazad9.ShowAndPlay();
                            AudioSystem.PlaySound("22/22_move_wheel", false);
                            Debug.Log ("Урн День c пара МОСТЫ");
							m_anim_BLEdetNazad9.onFinish += endanim =>
							{
								m_anim_BLEdetNazad9.StopAndHide();
								m_anim_BLEdetNazad9.Rewind(false);
								m_anim_BLPodezd11.Rewind(false);
								m_anim_BLPodezd11.Show();
								m_zoneLeverParBezDosok.Show();
							};
						};
						if ( !GameState.Has( GS_BOARD_APPLY ) )
						{
							m_zoneApplyBoards.Show();
						}
					}
				// ValidateLayers runs before m_pointer is flipped, so on a forward press its
				// steam-without-boards block can show this zone again. The Hide after it keeps the
				// zone hidden until the animation's finish handler shows it.
				ValidateLayers();
				m_zoneLeverParBezDosok.Hide();
				m_pointer = !m_pointer;
				});
		AddTrigger (m_zoneDoskiBezPara, task =>
		{
			// Boards, no-steam variant: same pattern as m_zoneLever, with m_anim_SLPodezdBezPara14
			// going out and m_anim_SLEdetNazadBezPara15 coming back.
			Debug.Log ( "Урнза БЕЗ ПАР СЛЕВА" );
			if (m_pointer)
			{
				m_zoneDoskiBezPara.Hide();
				m_animationLever.Play();
                AudioSystem.PlaySound("22/22_lever", false);
				m_animationLever.onFinish = finish =>
				{
					m_anim_SLPodezdBezPara14.Play();
                    AudioSystem.PlaySound("22/22_move_wheel", false);
                    m_anim_SLPodezdBezPara14.onFinish += endanim =>
                    {
						m_zoneDoskiBezPara.Show();
						m_anim_SLPodezdBezPara14.StopAndHide();
						m_anim_SLEdetNazadBezPara15.Show();
						Debug.Log ( m_pointer );
					};
				};
				Debug.Log ("Lever move right");
				m_zoneApplyBoards.Hide();
			} else
				{
					Debug.Log ("Lever move left");
					m_zoneDoskiBezPara.Hide();
					m_animationLever.PlayBackwards ();
                    AudioSystem.PlaySound("22/22_lever", false);
                    m_animationLever.onFinish = finish =>
					{
						m_anim_SLEdetNazadBezPara15.Play();
                        AudioSystem.PlaySound("22/22_move_wheel", false);
                        m_anim_SLEdetNazadBezPara15.onFinish += endanim =>
						{
							m_anim_SLEdetNazadBezPara15.StopAndHide();
							m_anim_SLEdetNazadBezPara15.Rewind(false); 
							m_anim_SLPodezdBezPara14.Rewind(false); 
							m_anim_SLPodezdBezPara14.Show ();
							m_zoneDoskiBezPara.Show();
							Debug.Log ( m_pointer );
						};
					};
					if ( !GameState.Has( GS_BOARD_APPLY ) )
					{
						m_zoneApplyBoards.Show();
					}
				}
			m_pointer = !m_pointer;
		});
		// Steam-and-boards variant, the only one that opens the hatch. A fresh press acts only
		// when m_pointer is true; there is no backward branch, so with m_pointer false the press
		// changes nothing.
		AddTriggerTask (m_zoneLeverSteramDoskiOk, task => {
			if (!task.complete)
			{
				Debug.Log ( "Урнза Н стороны мостами" );
				if (m_pointer)
					{
						m_zoneLeverSteramDoskiOk.Hide();
						m_animationLever.Play();
                        AudioSystem.PlaySound("22/22_lever", false);
                        m_animationLever.onFinish = finish =>
						{
							m_anim_SLPodezdSParom16.Play();
							AudioSystem.PlaySound("22/22_move_wheel", false);
							Debug.Log ( "Урнза Стрелка вернулась" );
							m_anim_SLPodezdSParom16.onFinish += endanim =>
							{
								m_anim_SLPodezdSParom16.Hide();
								m_anim_SLIdlePodParom17.ShowAndPlay();
                                AudioSystem.PlaySound("22/22_rotate_wheel", true);
                                // Stored only after the out animation ends; from then on,
                                // ValidateLayers hides every lever zone on each call.
                                GameState.SetIfNot ( GS_HATCH_OPEN );
								m_anim_door3.Play();
								// The goal is completed only when the panel instance exists;
								// without it, the hatch still opens.
								if( IngamePanel.instance != null )
								{
									IngamePanel.instance.CompleteGoal( 9, 1 );
								}
								AudioSystem.PlaySound("22/22_hatch_opened", false);
                                m_zoneLevelVenting.Show();
								m_anim_door3.onFinish += openprohod =>
                                {
									m_zoneLevelVenting.Show();
								};
								Debug.Log ( "Урнза ОТКРЫВАЕТСЯ" );
								Debug.Log ( m_pointer );
							};
						};
						Debug.Log ("Lever move right");
					}
			} else {
				// Completed-task branch: puts the lever, machine and door straight into their
				// opened state without sounds, stores the hatch flag and shows the venting link.
				m_zoneLeverSteramDoskiOk.Hide ();
				m_animationLever.Rewind (false);
				m_animationLever.Rewind (0.666f);
				m_anim_SLPodezdSParom16.Hide ();
				m_anim_SLIdlePodParom17.Show ();
				m_anim_SLIdlePodParom17.Rewind (true);
				GameState.SetIfNot (GS_HATCH_OPEN);
				m_anim_door3.Rewind (true);
				m_zoneLevelVenting.Show ();
			}
		}, default(Cursor.Type?) );
		ShowTipOnClick(m_zoneApplyBoards, "22_wheel_without_boards");
		AddApplyToolTask("20_board", m_zoneApplyBoards, task =>
        {
            if (!task.complete)
            {
                m_zoneApplyBoards.Hide();
                AudioSystem.PlaySound("22/22_insert_boards", false);
            }
            else
            {
                m_zoneApplyBoards.Hide();
            }
            // Set on both branches; ValidateLayers then moves the lever to a board variant. While
            // boards are missing, the backward lever branches keep reshowing this zone.
            GameState.SetIfNot(GS_BOARD_APPLY);
            Debug.Log("Доскиную");
            ValidateLayers();
		}, false );
		ShowTipOnClick( m_zoneLeverTip, "22_lever" );
		ShowTipOnClick( m_zoneApplyBinocular, "22_binocular" );
		AddApplyToolTask( "20_broken_telescope", m_zoneApplyBinocular, task => {
			if (!task.complete)
            {
                m_zoneApplyBinocular.Hide();
                m_binokl.Show();
                AudioSystem.PlaySound("22/22_binokl_insert", false);
            }
            else
            {
                m_zoneApplyBinocular.Hide();
                m_binokl.Show();
            }
			// Both branches show the inserted telescope and the not-lens layer and open the
			// binocular zoom link; ValidateLayers hides the not-lens layer again once the
			// lens-used flag exists.
			m_layerNotLense.Show();
			 m_zoneZoomBinocular.Show();
            ValidateLayers();
		}, false );
        ValidateLayers();
    }
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	public override void OnLeave ()
	{
		base.OnLeave();
        // Stops the looped sounds this scene may have started and the internoise begun in Start.
        AudioSystem.StopSound("22/22_steam_idle");
        AudioSystem.StopSound("22/22_rotate_wheel");
        AudioSystem.StopInternoise();
	}

    public override void ValidateLayers()
    {
		base.ValidateLayers();
		// The lever becomes usable only after the lock-zoom batten flag exists; GS_LEVER_ACTIVE is
		// stored alongside it for the checks below.
		if ( GameState.Has( "22_zoom_lock_batten_apply" ) )
		{
            m_zoneLever.Show();
			m_zoneLeverTip.Hide();
			GameState.SetIfNot( GS_LEVER_ACTIVE );
        }
        // Reads the same string as Scene_21_zoom_tube.GS_LAMB_BOLT_APPLY, so stopping the tube's
        // steam with the bolt turns steam on here and stores GS_STEAM_IS_ACTIVE.
        if ( GameState.Has( "21_zoom_tube_lamb_bolt_apply" ) )
        {
            m_anim_smoke_IDLE8.ShowAndPlay();
            AudioSystem.PlaySound("22/22_steam_idle", true);

            GameState.SetIfNot(GS_STEAM_IS_ACTIVE);
        }
        // Steam with an active lever and no boards: swaps the plain lever zone for the steam
        // variant. Unlike the blocks below, this one ignores m_pointer.
        if( GameState.Has ( GS_STEAM_IS_ACTIVE )
        &&  GameState.Has ( GS_LEVER_ACTIVE )
        && !GameState.Has ( GS_BOARD_APPLY )
        && !GameState.Has ( GS_HATCH_OPEN ) )
        {
			m_zoneLever.Hide ();
			m_zoneLeverParBezDosok.Show ();
			m_zoneDoskiBezPara.Hide ();
			Debug.Log ( "Урнозджи Дни Пар Вкл Доски Выкл" );
		}
        // The following blocks act only while m_pointer is true, so a lever left forward keeps its
        // variant until moved back. Each block pairs a steam and board combination with the batten
        // flag; the blocks without the batten only switch the visible machine animation and leave
        // the zones alone.
        if( !GameState.Has ( GS_BOARD_APPLY )
        &&  GameState.Has ( GS_STEAM_IS_ACTIVE )
        &&  m_pointer
        && !GameState.Has ( GS_HATCH_OPEN )
        && GameState.Has ( GS_LEVER_ACTIVE )
        &&  GameState.Has ( "22_zoom_lock_batten_apply" ) )
		{
			m_zoneLever.Hide ();
			m_zoneLeverParBezDosok.Show ();
			m_zoneDoskiBezPara.Hide ();
			m_anim_BLPodezdBezPara12.Hide ();
			m_anim_SLPodezdBezPara14.Hide ();
			m_anim_BLPodezd11.Show ();
			Debug.Log ( "Урнза Дни Пар да дыма" );
		}
        // Example: boards applied, steam off, hatch closed, lever back, batten present. Only this
        // block matches, showing m_zoneDoskiBezPara and m_anim_SLPodezdBezPara14.
        if(  GameState.Has ( GS_BOARD_APPLY )
        && !GameState.Has ( GS_STEAM_IS_ACTIVE )
        &&  m_pointer
        && !GameState.Has ( GS_HATCH_OPEN )
        && GameState.Has ( "22_zoom_lock_batten_apply" ) )
        {
			m_zoneLever.Hide ();
			m_zoneLeverParBezDosok.Hide ();
			m_zoneDoskiBezPara.Show ();
			m_anim_BLPodezdBezPara12.Hide ();
			m_anim_BLPodezd11.Hide ();
			m_anim_SLPodezdBezPara14.Show ();
			Debug.Log ( "Урнозджи Дни Пар выкл доски вкл" );
		}
        if (  GameState.Has ( GS_BOARD_APPLY )
        && !GameState.Has ( GS_STEAM_IS_ACTIVE )
        &&  m_pointer
        && !GameState.Has ( GS_HATCH_OPEN )
        && !GameState.Has ( "22_zoom_lock_batten_apply" ) )
        {
			m_anim_BLPodezdBezPara12.Hide ();
			m_anim_BLPodezd11.Hide ();
			m_anim_SLPodezdBezPara14.Show ();
			Debug.Log ( "Урнозджи Дни Пар выкл доски вкл БЕЗ ЗАМКА" );
		}
        // Both flags set with the batten: all other lever zones are hidden, the hatch-opening zone
        // is shown, and m_anim_SLPodezdSParom16 is rewound and shown for that press.
        if ( GameState.Has ( GS_BOARD_APPLY )
        &&  GameState.Has ( GS_STEAM_IS_ACTIVE )
        &&  m_pointer
        && !GameState.Has ( GS_HATCH_OPEN )
        &&  GameState.Has ( "22_zoom_lock_batten_apply" ) )
        {
			Debug.Log ( "ПАР ВКЛЮЧИЛСЯ " );
			m_zoneLever.Hide();
			m_zoneLeverParBezDosok.Hide();
			m_zoneDoskiBezPara.Hide();
			m_zoneLeverSteramDoskiOk.Show();
			m_anim_BLPodezdBezPara12.StopAndHide ();
			m_anim_SLPodezdBezPara14.StopAndHide ();
			m_anim_BLPodezd11.StopAndHide ();
			m_anim_SLPodezdSParom16.Rewind (false);
			m_anim_SLPodezdSParom16.Show ();
			Debug.Log ( "Урнозджи Дни Пар все ОН" );
		}
        if ( GameState.Has ( GS_BOARD_APPLY )
        &&  GameState.Has ( GS_STEAM_IS_ACTIVE )
        &&  m_pointer
        && !GameState.Has ( GS_HATCH_OPEN )
        && !GameState.Has ( "22_zoom_lock_batten_apply" ) )
        {
			Debug.Log ( "ПАР ВКЛЮЧИЛСЯ БЕЗ ЗАМКА" );
			m_anim_BLPodezdBezPara12.StopAndHide ();
			m_anim_SLPodezdBezPara14.StopAndHide ();
			m_anim_BLPodezd11.StopAndHide ();
			m_anim_SLPodezdSParom16.Rewind (false);
			m_anim_SLPodezdSParom16.Show ();
			Debug.Log ( "Урнозджи Дни Пар все ОН, замка то нет" );
		}
        // Hatch open comes after the blocks above and overrides them: every lever zone is hidden,
        // the door is shown stopped after both rewinds, and the wheel loop plays.
        if ( GameState.Has ( GS_HATCH_OPEN ) )
		{
            AudioSystem.PlaySound("22/22_rotate_wheel", true);
            m_anim_door3.Rewind ( false );
			m_anim_door3.Rewind ( true );
			m_anim_door3.Show ();
			m_anim_door3.Stop ();
			m_zoneLevelVenting.Show ();
			m_zoneLever.Hide ();
			m_zoneLeverParBezDosok.Hide ();
			m_zoneLeverSteramDoskiOk.Hide ();
			m_zoneDoskiBezPara.Hide ();
		}
		if ( GameState.Has ( "22_entrance_base_lense_used" ) )
		{
			m_layerNotLense.Hide ();
		}
		// These layers stay visible only while Tools.Have reports false for the handle and magnet
		// tools.
		m_layerHandleKotel.visible = !Tools.Have("22_handle");
		m_layerMagnette.visible = !Tools.Have("22_magnet");
        // After the lens is used, the binocular zoom gives way to the airship zoom, and the
        // see-code mini-quest is raised until the code has been seen.
        if( GameState.Has( "22_entrance_base_lense_used" ) )
        {
			m_zoneZoomBinocular.Hide();
			m_zoomAirship.Show();

            if( !GameState.Has( "22_zoom_airship_code_seen" ) )
            {
                GameState.Set( "mq_22_need_to_see_code", true );
            }
        }
        if( GameState.Has( "22_zoom_lock_cover_disable" ) )
        {
            m_mg12.Hide();
        }
        // Raised once the code is seen and the lock is not yet solved; nothing in this class sets
        // it back to false.
        if( GameState.Has("22_zoom_airship_code_seen") && !GameState.Has("22_zoom_lock_solved") )
        {
            GameState.Set( "mq_22_need_to_solve_code", true );
        }
    }
}

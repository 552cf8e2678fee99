/*
 * Drives the book-and-wires scene. A robot-triggered animation drops a book key, and the key is
 * then found, inserted and turned to open the book and reveal a cypher link. Insulating tape ends
 * a repeating spark loop. Task callbacks write GameState keys with SetIfNot, and ValidateLayers
 * rebuilds zone and layer visibility from those keys, including keys written by the 16_zoom_phone
 * zoom. ValidateLayers runs at the end of Start, after the robot animation, after the key is found
 * and whenever a zoom closes. Once the zoom reports the number entered, the pirate sequence plays,
 * and its finish (or OnLeave) records the talk and completes the goal.
 */
using UnityEngine;
using Random = System.Random;

public class Scene_16_phone : QuestScene
{
    #region Game State keys

    /// <summary>
    /// GS_WIRE_ISOLATED is read by the phone zoom under its literal value, so changing a value here
    /// breaks that link.
    /// </summary>
    public const string GS_ROPEWAY_ACTIVE = "16_phone_ropeway_active";
    public const string GS_KEY_DROPPED = "16_phone_key_dropped";
    public const string GS_KEY_FOUND = "16_phone_key_find";
    public const string GS_KEY_INSERTED = "16_phone_key_inserted";
    public const string GS_KEY_ROTATED = "16_phone_key_rotated";
    public const string GS_CROW_FLYED = "16_phone_crow_flyed";
    public const string GS_WIRE_ISOLATED = "16_phone_wire_isolated";
    public const string GS_PIRATE_TALK = "16_phone_pirate_talk";

    #endregion
	[SerializeField] private ActiveZone m_zoneApplyJim;
	[SerializeField] private ActiveZone m_zoneApplyInsulatingTape;
	[SerializeField] private ActiveZone m_zoneMGCypher;
    [SerializeField] private ActiveZone m_zoomPhone;
    [SerializeField] private ActiveZone m_zonePortalBack;
    [SerializeField] private ActiveZone m_zoneFoundKey;
    [SerializeField] private ActiveZone m_zoneBookLock1;
    [SerializeField] private ActiveZone m_zoneBookLock2;
    [SerializeField] private ActiveZone m_zoneNote161;

    [SerializeField] private Sprite m_bookKey;
    [SerializeField] private Sprite m_layerKey1;
	[SerializeField] private Sprite m_layerKey2;
	[SerializeField] private Sprite m_layerOpenBook;
	[SerializeField] private Sprite m_layerLock;
	[SerializeField] private Sprite m_pipe;
    [SerializeField] private Sprite m_layerDecodersStart;
    [SerializeField] private Sprite m_layerDecodersWin;
    [SerializeField] private Sprite m_layerHandsetOff;
    [SerializeField] private Sprite m_phone9;
	[SerializeField] private Sprite m_layerNomer;

	[SerializeField] private CompositionSequence m_dgim8;
	[SerializeField] private CompositionSequence m_dgim834;
	[SerializeField] private CompositionSequence m_dgim2834;
	[SerializeField] private CompositionSequence m_dgim28;
	[SerializeField] private CompositionSequence m_izolenta6;
	[SerializeField] private CompositionSequence m_provodaIskryat7;
	[SerializeField] private CompositionSequence m_butterfly3;
	[SerializeField] private CompositionSequence m_crow2;
	[SerializeField] private CompositionSequence m_pirate11;
	[SerializeField] private CompositionSequence m_pirate22;
	[SerializeField] private CompositionSequence m_pirateNashaloIdle23;
	[SerializeField] private DreamscopeRegion m_dreamscopeRegionPirate;
	[SerializeField] private DreamscopeRegion m_dreamscopeRegionPhone;

    public override void Awake()
	{
		base.Awake();
        m_returnLocationID = "15_blockhouse";
		CreateLevelLink(m_zonePortalBack, "15_blockhouse", Cursor.Type.MoveDown);
        CreateMGLink(m_zoneMGCypher, "16_mg_cypher", Cursor.Type.Zoom);
        CreateZoomLink(m_zoomPhone, "16_zoom_phone");
        // Progress-dependent zones and layers start hidden; the ValidateLayers call at the end of
        // Start shows the ones the saved keys allow.
        m_zoneMGCypher.Hide();
        m_zoneFoundKey.Hide();
        m_zoneBookLock2.Hide();
		m_izolenta6.StopAndHide();
		m_dgim8.StopAndHide();
		m_dgim28.StopAndHide();
		m_dgim834.StopAndHide();
		m_dgim2834.StopAndHide();
		m_crow2.Stop();
		m_provodaIskryat7.StopAndHide();
        m_pirate11.StopAndHide();
		m_pirate22.StopAndHide();

		m_bookKey.Hide();
        m_layerKey1.Hide();
        m_layerKey2.Hide();
        m_layerOpenBook.Hide();
		m_layerDecodersStart.Hide();
		m_layerDecodersWin.Hide();
		m_layerHandsetOff.Hide();
		m_layerNomer.Hide();
		// Clearing this key on every load makes ValidateLayers start m_crow2 again each time the
		// scene is built; the onFinish handler there sets the key back.
		GameState.Remove(GS_CROW_FLYED);
		m_dreamscopeRegionPhone.Hide();
	}

	public override void Start()
	{
        base.Start();

		m_zoneNote161.onMouseClick = click => ShowPostCard("post_16_1", null);

		AudioSystem.PlaySound("16/16_internoise");
		// Starts the self-rescheduling spark loop, which stops by itself once GS_WIRE_ISOLATED is
		// set.
		PereodicalSparks();

		m_crow2.StopAndHide();
		PlayRandomAnimation(m_butterfly3, new Vector2(2.1f, 22));

		// A plain click only gives a tip while the robot is idle; the robot task below handles the
		// real use of this zone.
		m_zoneApplyJim.onMouseClick += delegate(MouseResponder click) {
			if (RobotAssistant.state == RobotAssistant.State.Idle)
				ShowTip("16_tube_jim_click");
			Debug.Log("clic_zone_Jim");
		};

		// The animation pair is picked by UI.wide. The key drop is written both here, when the
		// task reports complete, and in the end callback; SetIfNot makes the repeat harmless.
		AddRobotTriggerTask(m_zoneApplyJim, delegate(Task task) {
			m_zoneApplyJim.Hide();
			Debug.Log("start_Jim");
			if (task.complete) {
				m_pipe.Show();
				Debug.Log("start_Jim3");
				GameState.SetIfNot(GS_KEY_DROPPED);
            	m_bookKey.Show();
				m_zoneFoundKey.Show();
			}
		}, UI.wide ? m_dgim8 : m_dgim834, UI.wide ? m_dgim28 : m_dgim2834,
			delegate {
				// Input and the return button are blocked for the length of the robot animation
				// and restored in the end callback; m_pipe is hidden half a second in.
				m_inputBlocker.Show();
				if (IngamePanel.instance != null)
					IngamePanel.instance.HideReturnButton();
				Debug.Log("blocker_on2");
				AudioSystem.PlaySound("16/16_tim_pipe");
				AddTimer(0.5f, timer => m_pipe.Hide());
				Debug.Log("start_Jim2");
			},
			delegate {
				m_inputBlocker.Hide();
				if (IngamePanel.instance != null)
					IngamePanel.instance.ShowReturnButtonIfNeeded(this);
				m_pipe.Show();
				Debug.Log("start_Jim3");
				GameState.SetIfNot(GS_KEY_DROPPED);
            	m_bookKey.Show();
				m_zoneFoundKey.Show();
				// Refreshes the layers tied to GS_KEY_DROPPED and the robot backlight now that the
				// key is visible.
				ValidateLayers();
			});

		AddFindToolTask("16_book_key", m_bookKey.gameObject, m_zoneFoundKey,
			delegate (Task task) {
				GameState.SetIfNot(GS_KEY_FOUND);
				Debug.Log("16_book_key");
				// With GS_KEY_FOUND set and the key not yet inserted, ValidateLayers hides the
				// pickup zone and shows m_zoneBookLock1.
				ValidateLayers();
			}
		);

		ShowTipOnClick(m_zoneBookLock1, new string[] { "16_book_locked" });

		// The false branch is the live use and plays the insert sound; when the task is already
		// complete, the same end state is set silently. Either way m_zoneBookLock2 becomes the
		// next step.
		AddApplyToolTask("16_book_key", m_zoneBookLock1,
			delegate (Task task) {
				if (task.complete == false) {
					m_layerKey1.Show();
					m_zoneBookLock1.Hide();
					GameState.SetIfNot(GS_KEY_INSERTED);
                    AudioSystem.PlaySound("16/16_insert_book_key");
                    m_zoneBookLock2.Show();
                } else {
					m_layerKey1.Show();
					m_zoneBookLock1.Hide();
					GameState.SetIfNot(GS_KEY_INSERTED);
					m_zoneBookLock2.Show();
				}
			}, false);

		// On live use, the key layers swap and, 1.5 seconds later, the book opens and the cypher
		// zone appears; the complete branch jumps straight to the open book without sound or
		// timer.
		AddTriggerTask(m_zoneBookLock2, delegate (Task task) {
			if (task.complete == false) {
				m_zoneBookLock2.Hide();
				GameState.SetIfNot(GS_KEY_ROTATED);
				m_layerKey1.Hide();
				m_layerKey2.Show();
                AudioSystem.PlaySound("16/16_rotate_book_key");
                AddTimer(1.5f, timer => {
	            	m_layerKey2.Hide();
					m_layerLock.Hide();
					m_layerOpenBook.Show();
					AudioSystem.PlaySound("16/16_open_book");
					m_zoneMGCypher.Show();
				});
			} else {
				m_zoneBookLock2.Hide();
				GameState.SetIfNot(GS_KEY_ROTATED);
				m_layerKey1.Hide();
				m_layerKey2.Show();
				m_layerKey2.Hide();
				m_layerLock.Hide();
				m_layerOpenBook.Show();
				m_zoneMGCypher.Show();
			}
		});

		ShowTipOnClick(m_zoneApplyInsulatingTape, new string[] { "16_wires_in_sparks" });

		// Sets GS_WIRE_ISOLATED, which both the next PereodicalSparks tick and the phone zoom
		// read; only the live branch plays m_izolenta6 from the start, while the other rewinds it.
		AddApplyToolTask("15_insulating_tape", m_zoneApplyInsulatingTape,
			delegate(Task task) {
                m_zoneApplyInsulatingTape.Hide();
                m_provodaIskryat7.StopAndHide();
                GameState.SetIfNot(GS_WIRE_ISOLATED);
				if (task.complete == false) {
				    m_izolenta6.ShowAndPlay();
                    AudioSystem.StopSound("16/16_iskrenie");
                    AudioSystem.PlaySound("16/16_izolenta");
                } else {
					m_izolenta6.Show();
					m_izolenta6.Rewind(true);
                    AudioSystem.StopSound("16/16_iskrenie");
                }
			}, false);

		ValidateLayers();
	}

	/// <summary>
	/// While the wire is not isolated, each call plays the spark sound and animation and schedules
	/// itself 8 seconds later. Example: if tape is applied 3 seconds after a tick, the one pending
	/// call later finds the key and returns, ending the chain.
	/// </summary>
	private void PereodicalSparks() {

		if (GameState.Has(GS_WIRE_ISOLATED) == false) {
            AudioSystem.PlaySound("16/16_iskrenie");
            m_provodaIskryat7.ShowAndPlay();
			Debug.Log("Искры запустились по новой");
			AddTimer(8f, delegate (Timer timer) {
				PereodicalSparks();
			Debug.Log("Искры погасли");
			});
		}
	}

	public override void OnLeave()
	{
        AudioSystem.StopSound("16/16_iskrenie");
        AudioSystem.StopInternoise();
		base.OnLeave();
		// Covers leaving after the number is entered but before m_pirate22's onFinish recorded the
		// talk: the same outcome is written here, stopping the sound, setting GS_PIRATE_TALK and
		// completing the goal.
		if (GameState.Has("16_zoom_phone_number_entered") && GameState.Has(GS_PIRATE_TALK) == false)
		{
			AudioSystem.StopSound("16/16_phone_stage_sound");
			GameState.SetIfNot(GS_PIRATE_TALK);
			if (IngamePanel.instance != null) IngamePanel.instance.CompleteGoal(8, 1);
		}
	}

    public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Keys set inside the zoom (handset off, number placed, number entered) only take effect
		// here after this refresh.
		ValidateLayers();
	}

	public override void ValidateLayers()
	{
		base.ValidateLayers();
		RobotAssistant.ShowBackLightIfNeeded(this);

		// The blocks run in order and later ones win; for example, the cypher-started block below
		// hides both lock zones even if this one has just shown m_zoneBookLock2.
		if (GameState.Has(GS_KEY_INSERTED) && GameState.Has(GS_KEY_ROTATED) == false && GameState.Has("16_mg_cypher_started") == false)
		{
			m_zoneBookLock1.Hide();
            m_zoneBookLock2.Show();
        }
		if (GameState.Has(GS_KEY_ROTATED))
		{
            m_zoneBookLock2.Hide();
        }
        if (GameState.Has(GS_KEY_FOUND) && GameState.Has(GS_KEY_INSERTED) == false)
        {
            m_zoneFoundKey.Hide();
            m_zoneBookLock1.Show();
        }
		if(GameState.Has(GS_CROW_FLYED) == false)
		{
			m_crow2.Play();
            m_crow2.onFinish += finish =>
            {
                GameState.SetIfNot(GS_CROW_FLYED);
            };
		}
        if (GameState.Has("16_mg_cypher_started"))
        {
            m_layerDecodersStart.Show();
            m_zoneBookLock1.Hide();
            m_zoneBookLock2.Hide();

        }

        if (GameState.Has("16_mg_cypher_complite"))
        {
            m_zoneMGCypher.Hide();
            m_layerDecodersStart.Hide();
            m_layerDecodersWin.Show();
        }
		// Holding 16_paper_cod is treated like a completed cypher, so the win layer shows even
		// without the completion key.
		if(Tools.Have("16_paper_cod"))
		{
			m_zoneMGCypher.Hide();
            m_layerDecodersStart.Hide();
			m_layerDecodersWin.Show();
		}
		// This key and the next two come from Scene_16_zoom_phone under their literal values:
		// number entered, handset off and number placed on the phone.
		if(GameState.Has("16_zoom_phone_number_entered"))
		{
			ShowTip("16_pirate_answered_by_phone");
		}
		if(GameState.Has("16_zoom_phone_tribka_snyata"))
		{
            m_layerHandsetOff.Show();
			m_phone9.Hide();
		}
		if(GameState.Has("16_zoom_phone_number_put_on_phone"))
		{
			m_layerNomer.Show();
		}
		// Restores the dropped key and its pickup zone after a reload, as long as Tools.Have
		// reports the key not held.
		if(GameState.Has(GS_KEY_DROPPED) && Tools.Have("16_book_key") == false)
		{
			m_bookKey.Show();
			m_zoneFoundKey.Show();
		}		
		// On the first refresh after the number is entered, the dreamscope regions switch and
		// m_pirate22 plays with its sound. Its finish sets GS_PIRATE_TALK, moves to m_pirate11 and
		// completes the goal.
		if(GameState.Has("16_zoom_phone_number_entered") && GameState.Has(GS_PIRATE_TALK) == false)
		{
			m_pirateNashaloIdle23.StopAndHide();
			m_dreamscopeRegionPirate.Hide();
			m_dreamscopeRegionPhone.Show();
			m_pirate22.ShowAndPlay();
			AudioSystem.PlaySound("16/16_phone_stage_sound");
            m_pirate22.onFinish += delegate (CompositionSequence fin)
            {
            	AudioSystem.StopSound("16/16_phone_stage_sound");
				GameState.SetIfNot(GS_PIRATE_TALK);
				m_pirate22.StopAndHide();
				m_pirate11.ShowAndPlay();
                if (IngamePanel.instance != null) IngamePanel.instance.CompleteGoal(8, 1);
            };
        }
		// Final state, reapplied on every refresh after the talk: the pirate stays on m_pirate11,
		// and both this scene and 15_blockhouse are marked complete.
		if(GameState.Has(GS_PIRATE_TALK) == true)
		{
			m_pirate22.StopAndHide();
			m_pirateNashaloIdle23.StopAndHide();
			m_dreamscopeRegionPirate.Hide();
			m_dreamscopeRegionPhone.Show();
			m_pirate11.ShowAndPlay();
			Map.CompleteScene("16_phone");
			Map.CompleteScene("15_blockhouse");
		}
	}

	public override Vector2? GlobalHintCandidate()
	{
		// Before the key drops, the hint points at the robot's zone and is flagged as a robot
		// hint; after the number is entered, it points at the exit back to 15_blockhouse.
		if (GameState.Has(GS_KEY_DROPPED) == false)
		{
			Scene.isHintOnRobot = true;
            return m_zoneApplyJim.globalPos;
		}

		if (GameState.Has("16_zoom_phone_number_entered"))
			return m_zonePortalBack.globalPos;

        return base.GlobalHintCandidate();
    }

}

/*
 * Runs a chain of talks with pharion that ends in an opened portal, with each stage stored as a
 * GameState flag. Awake unlocks chapter_10, completes chapter_09, links the radio zoom and hides
 * every zone, animation and the dreamscope region. Start plays the first dialog only until its
 * flag exists, and it wires up the clicks and the portal trigger. ValidateLayers then shows
 * objects from the flags in this order: talk 1 finished, the king talk (set by the radio zoom)
 * finished, talk 2 finished, and the portal opened. Each dialog's onFinish sets its flag and calls
 * ValidateLayers again, and OnZoomClose re-runs it so the king flag from the radio zoom is
 * noticed.
 */
using UnityEngine;

public class Scene_100_career_bottom : QuestScene
{

    public const string GS_CE_STARTED = "100_CE_Started";

    public const string GS_CE_PHARION_TALK_1_FIN = "100_CE_pharion_talk_1_fin";

    public const string GS_CE_PHARION_TALK_2_FIN = "100_CE_pharion_talk_2_fin";

    public const string GS_CE_PORTAL_OPENED = "100_CE_portal_opened";

    [SerializeField]
    private ActiveZone m_zonePharion_CE1;

    [SerializeField]
    private ActiveZone m_zonePharion_CE2;

    [SerializeField]
    private ActiveZone m_zonePortal_CE;

    [SerializeField]
    private ActiveZone m_zoneZoomRadio;

    [SerializeField]
    private CompositionSequence m_anim_PortalIDLE1;

    [SerializeField]
    private CompositionSequence m_anim_PortalOpen2;

    [SerializeField]
    private DreamscopeRegion m_dreamscopeRegionPortal;

    public override void Awake()
    {
        base.Awake();
        Map.UnlockChapter("chapter_10");
        Map.CompleteChapter("chapter_09");
        Debug.Log("startLoc100_career_bottom");
        CreateZoomLink(m_zoneZoomRadio, "100_zoom_radio");
        // Everything starts hidden so that only the flag checks in ValidateLayers decide what
        // becomes visible.
        m_anim_PortalIDLE1.StopAndHide();
        m_anim_PortalOpen2.StopAndHide();
        m_zonePharion_CE1.Hide();
        m_zonePharion_CE2.Hide();
        m_zonePortal_CE.Hide();
        m_zoneZoomRadio.Hide();
        m_dreamscopeRegionPortal.Hide();
    }

    public override void Start()
    {
        base.Start();
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("37/37_internoise");
        // The flag is set only in this clip's onFinish, so the opening dialog keeps playing on
        // each Start until one playthrough has finished.
        if (!GameState.Has("100_CE_pharion_talk_1_fin"))
        {
            Debug.Log("CE version_started");
            // The arguments are the clip name, a 14.33 second length, a subtitle file and a
            // callback that starts the matching voice track. The voice track is stopped again in
            // onFinish.
            VideoPlayerScene.ClipItem clipItem = PlayMovie("37_CE_pharion_dialog_1", 14.33f, "37_CE_pharion_dialog_1.srt", delegate
            {
                PlayVoice("100/37_CE_pharion_dialog_1_voice");
            });
            clipItem.onFinish = delegate
            {
                GameState.SetIfNot("100_CE_pharion_talk_1_fin");
                StopVoice("100/37_CE_pharion_dialog_1_voice");
                // With the talk 1 flag now set, this pass shows the first pharion zone and the
                // radio zoom zone.
                ValidateLayers();
            };
        }
        // These click dialogs set no flag, so they can be replayed any number of times.
        m_zonePharion_CE1.onMouseClick = delegate(MouseResponder click)
        {
            VideoPlayerScene.ClipItem dialogClip = PlayMovie("37_CE_pharion_dialog_2", 6f, "37_CE_pharion_dialog_2.srt", delegate
            {
                PlayVoice("100/37_CE_pharion_dialog_2_voice");
            });
            dialogClip.onFinish = delegate
            {
                StopVoice("100/37_CE_pharion_dialog_2_voice");
            };
        };
        m_zonePharion_CE2.onMouseClick = delegate(MouseResponder click)
        {
            VideoPlayerScene.ClipItem dialogClip = PlayMovie("37_CE_pharion_dialog_4", 7.2f, "37_CE_pharion_dialog_4.srt", delegate
            {
                PlayVoice("100/37_CE_pharion_dialog_4_voice");
            });
            dialogClip.onFinish = delegate
            {
                StopVoice("100/37_CE_pharion_dialog_4_voice");
            };
        };
        // The level load runs only when task.complete is false. A callback with an already
        // completed task changes nothing.
        AddTriggerTask(m_zonePortal_CE, delegate(Task task)
        {
            if (!task.complete)
            {
                App.LoadLevel("101_river");
            }
        }, null);
        // Restores the visible stage from the saved flags on each entry to the scene.
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // The radio zoom sets the king flag. Re-running the checks here starts the third pharion
        // dialog once that zoom closes.
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // The blocks run in sequence, so later stages hide the first pharion zone again even
        // though this block shows it.
        if (GameState.Has("100_CE_pharion_talk_1_fin"))
        {
            m_zonePharion_CE1.Show();
            m_zoneZoomRadio.Show();
        }
        // Plays the third dialog after a 1 second delay. Its onFinish sets the talk 2 flag and
        // calls ValidateLayers, and that pass falls into the portal block below.
        if (GameState.Has("37_CE_king_talk_1_fin") && !GameState.Has("100_CE_pharion_talk_2_fin"))
        {
            m_zonePharion_CE1.Hide();
            base.AddTimer(1f, delegate(Timer timer)
            {
				VideoPlayerScene.ClipItem itme = PlayMovie("37_CE_pharion_dialog_3", 19.8f, "37_CE_pharion_dialog_3.srt", delegate
                {
                    PlayVoice("100/37_CE_pharion_dialog_3_voice");
                });
                itme.onFinish = delegate
                {
                    GameState.SetIfNot("100_CE_pharion_talk_2_fin");
                    m_zonePharion_CE2.Show();
					StopVoice("100/37_CE_pharion_dialog_3_voice");
					ValidateLayers();
				};
			});
		}
		// Opens the portal once, after a 1 second delay. This onFinish sets the portal flag and
		// applies the same visibility as the final block itself, with no further ValidateLayers
		// call.
		if (GameState.Has("100_CE_pharion_talk_2_fin") && !GameState.Has("100_CE_portal_opened"))
        {
            m_zonePharion_CE1.Hide();
            m_zonePharion_CE2.Show();
            m_zonePortal_CE.Show();
            base.AddTimer(1f, delegate(Timer timer)
            {
                VideoPlayerScene.ClipItem movie = PlayMovie("100_portal_open", 6.5f, delegate
                {
                });
                movie.onFinish = delegate
                {
                    GameState.SetIfNot("100_CE_portal_opened");
                    m_anim_PortalIDLE1.ShowAndPlay();
                    m_zoneZoomRadio.Hide();
                    m_dreamscopeRegionPortal.Show();
                };
            });
        }
        // Final stage, used on every later visit: the portal is idle and open, and the radio zone
        // stays hidden.
        if (GameState.Has("100_CE_portal_opened"))
        {
            m_zonePharion_CE1.Hide();
            m_zonePharion_CE2.Show();
            m_zonePortal_CE.Show();
            m_anim_PortalIDLE1.ShowAndPlay();
            m_zoneZoomRadio.Hide();
            m_dreamscopeRegionPortal.Show();
        }
    }
}

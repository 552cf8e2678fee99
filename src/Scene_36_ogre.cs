/*
 * Runs the ogre location: it wires the portal, zoom and mini-game links, then chains tool tasks.
 * Shooting "36_slingshot_apple" at the bucket exposes the key. Shooting "36_slingshot_powder" at
 * the ogre puts him to sleep and opens the pit zoom and the mini-game. Applying "36_rope_ladder"
 * opens the lower portal. Awake hides every conditional animation and zone. Each task callback
 * plays full animations while its task is not yet complete, and otherwise jumps straight to the
 * end state. ValidateLayers runs after Start and after every zoom closes; it syncs visibility with
 * GameState and inventory, and it runs the release sequence once "mg_22_sun_unlocked" is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_36_ogre : QuestScene
{
    /// <summary>
    /// Scene_36_pit reads this flag to choose which dialog its character zone plays.
    /// </summary>
    public const string GS_36_MG_COMPLETE = "36_mg_complete";
    /// <summary>
    /// Set when the release movie in ValidateLayers finishes; once present, every validation keeps
    /// the pit zoom hidden.
    /// </summary>
    public const string GS_PHARION_FREE = "36_Pharion_free";
    /// <summary>
    /// Set by the rope ladder task callback, whichever path it takes.
    /// </summary>
    public const string GS_ROPE_LADDER_INSTALLED = "36_rope_ladder_installed";

    /// <summary>
    /// Playlist handed to AudioSystem.PlayMusic along with "track01" once the ogre is asleep.
    /// </summary>
    List<string> randomMusic = new List<string> { "track02", "track01", "track103", "track104", "track105" };

    #region Links

    #region Zones

    [SerializeField]
    private ActiveZone m_zonePortal37CareerBottom;

    [SerializeField]
    private ActiveZone m_zonePortalBack;

    [SerializeField]
    private ActiveZone m_zoneZoomBarrel;

    [SerializeField]
    private ActiveZone m_zoneZoomPit;

    [SerializeField]
    private ActiveZone m_zoneFindKey;

    [SerializeField]
    private ActiveZone m_zoneFireBucket;

    [SerializeField]
    private ActiveZone m_zoneFireOgre;

    [SerializeField]
    private ActiveZone m_zoneUsedRopeLadder;

    [SerializeField]
    private ActiveZone m_zone_MG;

    [SerializeField]
    private ActiveZone m_zoneTipOgre;

    [SerializeField]
    private ActiveZone m_zoneTipKey;

    [SerializeField]
    private ActiveZone m_zoneTipPit;

    #endregion

    #region Layers

    [SerializeField]
    private GameContainer m_layerKey;

    [SerializeField]
    private Sprite m_layerBarrelCrushed;

    [SerializeField]
    private Sprite m_layerPlum;

    [SerializeField]
    private Sprite m_layerPouch;

    [SerializeField]
    private Sprite m_layerLadder;

    [SerializeField]
    private Sprite m_plita1;
    #endregion

    #region Animations

    [SerializeField]
    private CompositionSequence m_skolopendra5;

    [SerializeField]
    private CompositionSequence m_animBucketIdle;

    [SerializeField]
    private CompositionSequence m_animSlingshotBucket;

    [SerializeField]
    private CompositionSequence m_animSlingshotOgre;

    [SerializeField]
    private CompositionSequence m_IDLE2;

    [SerializeField]
    private CompositionSequence m_IDLEVedro5;

    [SerializeField]
    private CompositionSequence m_povorotGolovi4;

    [SerializeField]
    private CompositionSequence m_richit3;

    [SerializeField]
    private CompositionSequence m_spit1;

    [SerializeField]
    private CompositionSequence m_Zasipaet6;

    [SerializeField]
    private CompositionSequence m_osipanie3;

    [SerializeField]
    private CompositionSequence m_GlowRewetka4;

    #endregion

    #region Dreamscope

    [SerializeField]
    private DreamscopeRegion m_dreamscopeRegionStop;

    [SerializeField]
    private DreamscopeRegion m_dreamscopeRegionSleep;

    #endregion

    #endregion //Links

    /// <summary>
    /// Kept so that RevertTask can unregister the bucket task before FireBucket registers a fresh
    /// one.
    /// </summary>
    private ApplyToolTask m_fireBucketTask;
    private ApplyToolTask m_fireOgreTask;
    /// <summary>
    /// Lives only on this instance, not in GameState, so every new load of the scene starts with it
    /// false.
    /// </summary>
    private bool m_pharionReleaseStarted;

    #region Unity
    /// <summary>
    /// Links are created first, and the mini-game zone's click handler is overridden. Then
    /// everything that depends on progress is hidden, so Start and ValidateLayers can show only
    /// what the state allows.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "35_cage";

        CreateLevelLink(m_zonePortal37CareerBottom, "37_career_bottom", Cursor.Type.MoveDown);
        CreateLevelLink(m_zonePortalBack, "35_cage", Cursor.Type.MoveDown);

        CreateMGLink(m_zone_MG, "36_mg_sun", Cursor.Type.Zoom);

        // Plain assignment replaces any click handler the zone already had. If a tool is held, it
        // is dropped first and the level loads 0.5 s later; otherwise the level loads at once.
        m_zone_MG.onMouseClick = (delegate(MouseResponder click)
        {
            if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null)
            {
                InventoryPanel.instance.DropActiveTool();

                AddTimer(0.5f, delegate
                {
                    App.LoadLevel("36_mg_sun");
                });
            }
            else
            {
                App.LoadLevel("36_mg_sun");
            }
        });

        CreateZoomLink(m_zoneZoomBarrel, "36_zoom_barrel");
        CreateFSZoomLink(m_zoneZoomPit, "36_zoom_pit", Cursor.Type.Zoom);

        // These stay hidden until a task callback or ValidateLayers shows them. The pit zoom, the
        // lower portal and the mini-game zone therefore start unreachable.
        m_animSlingshotBucket.StopAndHide();
        m_animSlingshotOgre.StopAndHide();
        m_IDLEVedro5.StopAndHide();
        m_spit1.StopAndHide();
        m_dreamscopeRegionSleep.Hide();
        m_Zasipaet6.StopAndHide();
        m_povorotGolovi4.StopAndHide();
        m_richit3.StopAndHide();
        m_layerBarrelCrushed.Hide();
        m_layerLadder.Hide();
        m_zoneZoomPit.Hide();
        m_zonePortal37CareerBottom.Hide();
        m_zoneFindKey.Hide();

        m_zone_MG.Hide();
        Debug.Log("startLoc36");

        m_osipanie3.StopAndHide();
    }
    #endregion

    #region QuestScene
    public override void Start()
    {
        base.Start();

        // "36_ogre_powder_shot" is set when the ogre is shot. Once it exists, the sleep music
        // started by the FireOgre callback is used instead of "track03".
        if (!GameState.Has("36_ogre_powder_shot"))
            AudioSystem.PlayMusic("track03");

        AudioSystem.PlaySound("36/36_magic_loop", true);
        PlayRandomAnimation(m_skolopendra5, new Vector2(6.2f, 22));

        if (IngamePanel.instance != null) IngamePanel.instance.AddGoal(11, 3);

        // The mini-quest flag is reset to false on every start before the ogre zone is registered
        // for hints under it.
        GameState.Set("mq_36_need_to_fire_ogre", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneFireOgre.name, "mq_36_need_to_fire_ogre", true);
        GlobalHint.RegisterMiniQuestInfo(name, m_zone_MG.name, "mq_36_need_to_apply_magic_staff", true);

        ShowTipOnClick(m_zoneFireOgre, "36_ogre_tip");
        ShowTipOnClick(m_zoneFireBucket, "36_bucket_tip");
        ShowTipOnClick(m_zoneTipKey, "36_key_tip");
        ShowTipOnClick(m_zoneTipPit, "36_pit_tip");
        ShowTipOnClick(m_zoneUsedRopeLadder, "28_chest_need_sign");

        // While m_richit3 plays, the idle animation and stop region are swapped out. Hiding the
        // tip zone keeps it from being clicked again until onFinish restores idle, the region and
        // the zone.
        m_zoneTipOgre.onMouseClick += (delegate(MouseResponder click)
        {
            m_zoneTipOgre.Hide();
            m_IDLE2.StopAndHide();
            m_dreamscopeRegionStop.Hide();
            m_richit3.ShowAndPlay();
            AudioSystem.PlaySound("36/36_richanie");
            ShowTip("36_ogre_tip");
            Debug.Log("richit");
            m_richit3.onFinish += (delegate
            {
                m_richit3.StopAndHide();
                m_IDLE2.ShowAndPlay();
                m_dreamscopeRegionStop.Show();
                m_zoneTipOgre.Show();
            });
        });

        // These are separate methods because RevertTask needs a registration routine it can call
        // again. FireBucket is passed back in to re-register the bucket task.
        FireBucket();
        FireOgre();

        // Once the key is picked up, the barrel zoom and the bucket zone are hidden, so the bucket
        // cannot be shot again.
        AddFindToolTask("36_key", m_layerKey.gameObject, m_zoneFindKey, delegate
        {
            m_zoneZoomBarrel.Hide();
            m_zoneFireBucket.Hide();
        });

        ShowTipOnClick(m_zoneUsedRopeLadder, "28_chest_need_sign");

        // The sound plays only on first completion. Both paths hide the use zone, show the ladder
        // layer and reveal the "37_career_bottom" portal that Awake hid.
        AddApplyToolTask("36_rope_ladder", m_zoneUsedRopeLadder, delegate(Task task)
        {
            if (!task.complete)
            {
                AudioSystem.PlaySound("36/35_stairs");
            }
            m_zoneUsedRopeLadder.Hide();
            m_layerLadder.Show();
            m_zonePortal37CareerBottom.Show();
            GameState.SetIfNot(GS_ROPE_LADDER_INSTALLED);
        }, false);

        // Runs after every task is registered. Any deferred revert requested by a completed bucket
        // task can then find m_fireBucketTask set.
        ValidateLayers();
    }

    /// <summary>
    /// Registers the bucket task and stores it in m_fireBucketTask; RevertTask calls this again to
    /// re-arm the shot.
    /// </summary>
    private void FireBucket()
    {
        m_fireBucketTask = AddApplyToolTask("36_slingshot_apple", m_zoneFireBucket, delegate(Task task)
        {
            Debug.Log("firebucket trigger");
            // The flag is set before branching; the already-complete branch removes it again when
            // the key is missing.
            GameState.Set("36_ogre_bucket_shot");

            if (!task.complete)
            {
                // Both the loaded slingshot and "36_fruct" are consumed, so another shot needs a
                // new fruit from the barrel zoom.
                Tools.Remove("36_slingshot_apple");
                Tools.Remove("36_fruct");
                InventoryPanel.Reload();
                m_layerPlum.Show();
                m_animBucketIdle.StopAndHide();
                m_animSlingshotBucket.ShowAndPlay();
                AudioSystem.PlaySound("36/36_slingshot_fire");
                AudioSystem.PlaySound("36/36_shut_bucket");

                // Two seconds after the shot, the head turn plays. Its onFinish stops it but
                // leaves it visible, and the key find zone replaces the key tip.
                AddTimer(2, (Timer timer) =>
                {
                    m_IDLE2.StopAndHide();
                    m_dreamscopeRegionStop.Hide();
                    m_povorotGolovi4.ShowAndPlay();
                    m_povorotGolovi4.onFinish = ((CompositionSequence fin) =>
                    {
                        m_povorotGolovi4.Stop();
                    });

                    m_zoneTipKey.Hide();
                    m_zoneFindKey.Show();
                });

                // Three seconds after the slingshot animation ends, the head turn is rewound and
                // played backwards back to idle. For example, a 1.5 s slingshot animation leads to
                // the reverse starting at 4.5 s, after the forward turn began at 2 s.
                m_animSlingshotBucket.onFinish += delegate(CompositionSequence finish)
                {
                    AddTimer(3, delegate
                    {
                        m_IDLEVedro5.StopAndHide();
                        m_povorotGolovi4.Rewind(true);
                        m_povorotGolovi4.PlayBackwards();
                        m_povorotGolovi4.onFinish = ((CompositionSequence pov) =>
                        {
                            m_povorotGolovi4.StopAndHide();
                            m_IDLE2.ShowAndPlay();
                            m_dreamscopeRegionStop.Show();
                        });

                        // The base slingshot gets state 1 only when it is held and the powder ammo
                        // is not yet owned.
                        if (Tools.Have("35_slingshot") && !Tools.Have("36_slingshot_powder"))
                        {
                            Debug.Log("adding slingshot back");
                            Tools.Get("35_slingshot").state = 1;
                            InventoryPanel.Reload();
                        }

                        // If the key was not picked up during the key window, the zones return to
                        // their pre-shot layout. RevertTask then clears the task so the bucket can
                        // be shot again.
                        if (!Tools.Have("36_key"))
                        {
                            m_zoneFireBucket.Show();
                            m_zoneFindKey.Hide();
                            m_zoneTipKey.Show();
                            m_zoneZoomBarrel.Show();
                            RevertTask(m_fireBucketTask, FireBucket);
                        }
                    });
                };
            }
            else
            {
                // On the already-complete path without the key, the zones are reset and the shot
                // flag is dropped. "36_ogre_need_revertion" hands the task revert to
                // ValidateLayers.
                if (!Tools.Have("36_key"))
                {
                    Debug.Log("no key!");
                    m_zoneFireBucket.Show();
                    m_zoneFindKey.Hide();
                    m_zoneTipKey.Show();
                    m_zoneZoomBarrel.Show();
                    GameState.Remove("36_ogre_bucket_shot");

                    GameState.Set("36_ogre_need_revertion");
                }
                else if (Tools.Have("35_slingshot") && !Tools.Have("36_slingshot_powder"))
                {
                    Debug.Log("adding slingshot back");
                    Tools.Get("35_slingshot").state = 1;
                    InventoryPanel.Reload();
                }
                // Both outcomes of the complete path end with the ogre idle and the stop region
                // active.
                m_IDLEVedro5.StopAndHide();
                m_IDLE2.ShowAndPlay();
                m_dreamscopeRegionStop.Show();
            }
        }, false);
    }

    /// <summary>
    /// Both branches reach the same end state: sleep animation m_spit1, the sleep region, goal (11,
    /// 3) completed, the sleep loop and music, the pit zoom and mini-game zone shown, and
    /// achievement part 9. Only the first completion plays the shot and m_Zasipaet6 first.
    /// </summary>
    void FireOgre()
    {
        m_fireOgreTask = AddApplyToolTask("36_slingshot_powder", m_zoneFireOgre, delegate(Task task)
        {
            // This flag also keeps Start from playing "track03" on later visits.
            GameState.Set("36_ogre_powder_shot");
            // Hiding the bucket zone as well keeps both slingshot targets shut once the ogre is
            // shot.
            m_zoneFireBucket.Hide();
            m_zoneFireOgre.Hide();
            m_zoneFireOgre.Hide();
            m_zoneTipOgre.Hide();

            if (!task.complete)
            {
                m_layerPouch.Show();
                m_animSlingshotOgre.ShowAndPlay();
                AudioSystem.PlaySound("36/35_sleeping pill");
                // The pit zoom and mini-game zone appear as soon as the slingshot animation ends.
                // m_Zasipaet6 is still playing at that point, and its own onFinish starts the
                // sleep state.
                m_animSlingshotOgre.onFinish += delegate(CompositionSequence finish)
                {
                    m_IDLE2.StopAndHide();
                    m_dreamscopeRegionStop.Hide();
                    m_Zasipaet6.ShowAndPlay();

                    m_Zasipaet6.onFinish = ((CompositionSequence zasip) =>
                    {
                        m_Zasipaet6.StopAndHide();
                        m_spit1.ShowAndPlay();

                        m_dreamscopeRegionSleep.Show();
                        Dreamscope.ShowChargedIfNeeded(this);
                        if (IngamePanel.instance != null)
                            IngamePanel.instance.CompleteGoal(11, 3);
                        AudioSystem.PlaySound("36/35_sleeping_loop", true);
                        AudioSystem.PlayMusic("track01", randomMusic);
                    });

                    m_zoneTipPit.Hide();
                    m_zoneZoomPit.Show();
                    m_zone_MG.Show();
                    AchievementsScreen.FindNewAchievementPart(9);
                };
            }
            else
            {
                // Restored state: the ogre goes straight to m_spit1 with no shot or falling-asleep
                // animation.
                m_IDLE2.StopAndHide();
                m_dreamscopeRegionStop.Hide();
                m_spit1.ShowAndPlay();

                m_dreamscopeRegionSleep.Show();
                Dreamscope.ShowChargedIfNeeded(this);
                if (IngamePanel.instance != null)
                    IngamePanel.instance.CompleteGoal(11, 3);

                AudioSystem.PlaySound("36/35_sleeping_loop", true);
                AudioSystem.PlayMusic("track01", randomMusic);

                m_zoneTipPit.Hide();
                m_zoneZoomPit.Show();
                m_zone_MG.Show();
                AchievementsScreen.FindNewAchievementPart(9);
            }
        }, false);
    }

    /// <summary>
    /// The task's GameState flag is removed first, so the re-added task does not find itself
    /// complete. Its activeTasks entry, keyed by the trigger zone name, is dropped and its
    /// onMouseUp cleared, and only then does addTask register a replacement.
    /// </summary>
    private void RevertTask(ApplyToolTask task, Action addTask)
    {
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;
        addTask();
    }

    /// <summary>
    /// Same steps as the ApplyToolTask overload, with a log entry naming the task.
    /// </summary>
    private void RevertTask(TriggerTask task, Action addTask)
    {
        Debug.Log("reverting task " + task.name);
        GameState.Remove(task.name);
        activeTasks.Remove(task.trigger.name);
        task.trigger.onMouseUp = null;
        addTask();
    }

    /// <summary>
    /// When "35_slingshot" is held and either the key or the powder ammo is missing, its state is
    /// set to 1. This is skipped if "36_slingshot_apple" is held with state 1. Example: key held,
    /// no powder, no apple ammo, so the state becomes 1.
    /// </summary>
    public override void OnLeave()
    {
        base.OnLeave();
        AudioSystem.StopSound("36/35_sleeping_loop");
        AudioSystem.StopMusic();

        if (Tools.Have("35_slingshot"))
        {
            if (!Tools.Have("36_key") || !Tools.Have("36_slingshot_powder"))
            {
                Debug.Log("adding slingshot back");
                if (!Tools.Have("36_slingshot_apple") || Tools.Get("36_slingshot_apple").state != 1)
                {
                    Tools.Get("35_slingshot").state = 1;
                }
            }
        }
        AudioSystem.StopSound("36/36_magic_loop");
    }

    /// <summary>
    /// Changes made in a zoom, such as a crushed barrel or a picked tool, show up here only after
    /// this re-validation.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // The key tip and the bucket target are visible exactly while "36_key" is not in the
        // inventory.
        m_zoneTipKey.visible = !Tools.Have("36_key");
        m_zoneFireBucket.visible = !Tools.Have("36_key");
        // The pit tip mirrors the pit zoom's visibility as it stands when this runs, before the
        // hides later in this method.
        m_zoneTipPit.visible = !m_zoneZoomPit.visible;

        // Set by Scene_36_zoom_barrel once the hammer has been used.
        if (GameState.Has("36_zoom_barrel_crushed"))
        {
            m_layerBarrelCrushed.Show();
        }

        // Once powder ammo is held but not yet fired, the tip-only ogre zone gives way to the fire
        // zone.
        if (Tools.Have("36_slingshot_powder") && !GameState.Has("36_ogre_powder_shot"))
        {
            Debug.Log("hide tip zone");
            m_zoneTipOgre.Hide();
            m_zoneFireOgre.Show();

        }
        if (GameState.Has("mg_22_sun_started")) m_plita1.Hide();

        // The mini-game is solved but the prisoner is not yet freed. After a one-second delay, the
        // grate glow fades, the release dialog plays, and GS_PHARION_FREE is set when it ends. It
        // is scheduled only once per scene visit.
        if (GameState.Has("mg_22_sun_unlocked") && !GameState.Has(GS_PHARION_FREE) && !m_pharionReleaseStarted)
        {
            m_pharionReleaseStarted = true;
            AddTimer(1, delegate
            {
                m_GlowRewetka4.StopAndHide();
                m_osipanie3.ShowAndPlay();
                AudioSystem.PlaySound("36/36_magic_deactiv");
                AudioSystem.StopSound("36/36_magic_loop");

                m_osipanie3.onFinish += (delegate
                {
                    m_osipanie3.StopAndHide();
                    if (IngamePanel.instance != null) IngamePanel.instance.CompleteGoal(12, 0);
                    var movie = PlayMovie("36_pharion_dialog_4", 4.3f, "36_pharion_dialog_4.srt", delegate
                    {
                        PlayVoice("36/36_pharion_dialog_4_voice");
                    });
                    movie.onFinish += delegate
                    {
                        GameState.Set("mq_37_need_to_make_magic", true);
                        GameState.SetIfNot(GS_PHARION_FREE);
                        if (IngamePanel.instance != null) IngamePanel.instance.AddGoal(13, 0);
                        m_zoneZoomPit.Hide();
                        StopVoice("36/36_pharion_dialog_4_voice");
                    };
                });
            });
        }
        // Already freed: the end state of the release sequence is applied directly, with no timer
        // or movie.
        if (GameState.Has("mg_22_sun_unlocked") && GameState.Has(GS_PHARION_FREE))
        {
            m_GlowRewetka4.StopAndHide();
            m_osipanie3.Rewind(disableComposition: true);
            AudioSystem.StopSound("36/36_magic_loop");
            m_zoneZoomPit.Hide();
        }
        if (GameState.Has(GS_PHARION_FREE))
        {
            m_zoneZoomPit.Hide();
        }
        // After the mini-game is unlocked its zone is never offered again.
        if (GameState.Has("mg_22_sun_unlocked"))
        {
            m_zone_MG.Hide();
        }
        // This handles the revert deferred by FireBucket's complete path. The flag is removed
        // before reverting, so it happens once per request.
        if (GameState.Has("36_ogre_need_revertion") && m_fireBucketTask != null)
        {
            GameState.Remove("36_ogre_need_revertion");
            RevertTask(m_fireBucketTask, FireBucket);
        }
    }

    #endregion //QuestScene
}

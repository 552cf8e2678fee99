/*
 * Base scene for minigames. On start it logs a first-view analytics event, reports the start and
 * records the level in the current profile. It also builds a clickable return portal when a return
 * location is set, switches to the minigame panel and resets the skip cooldown. Completion and
 * skipping both end in OnComplete, which marks the game complete, reports it and by default loads
 * the parent location. Readiness and completion live in GameState under keys built from the scene
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Analytics;

public class MinigameScene: Scene
{
    /// <summary>
    /// The minigame's sounds by what they mark ("win", "update_field", ...), found in the folder of
    /// the scene's chapter.
    /// </summary>
    protected class SoundNames
    {
        private readonly string m_folder;
        public SoundNames(string folder) { m_folder = folder; }
        /// <summary>
        /// Joins the folder and key with a slash, so key win in folder ch1 gives ch1/win.
        /// </summary>
        public string this[string key] { get { return m_folder + "/" + key; } }
    }

    /// <summary>
    /// The folder is the scene name up to its first underscore, e.g. scene ch1_pipes uses ch1; a
    /// new instance is built on each access.
    /// </summary>
    protected SoundNames m_sounds { get { return new SoundNames(name.Split('_')[0]); } }

    protected CompositionSequence PlayAnimWithSound(CompositionSequence anim, string sound, bool loop)
    {
        anim.Show();
        anim.Play();
        PlaySound(sound, loop);
        return anim;
    }

    const string notReadyToPlayName = "_notReadyToPlay";

    /// <summary>
    /// Ready means the not-ready flag is unset and the game is not complete, so a completed game is
    /// never ready whatever the flag says; the setter stores the inverse and refreshes the hint
    /// info.
    /// </summary>
    public bool readyToPlay { get { return !(bool)GameState.Get(name + notReadyToPlayName, false) && !GameState.Has(name + "_complete"); } protected set { GameState.Set(name + notReadyToPlayName, !value); GlobalHint.RewriteGameInfo(this); } }
    public static bool GetReadyToPlayState(string mgName) { return !(bool)GameState.Get(mgName + notReadyToPlayName, false) && !GameState.Has(mgName + "_complete"); }

    protected ActiveZone m_returnPortal;
    bool m_returnPortalEnlarged;
    protected bool m_needReturnToParentLocationOnComplete = true;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        if(AppState.SetIfNot("puzzle_" + name + "_1st_view", true))
        {
            Debug.LogWarning("flurry event: puzzle_" + name + "_1st_view");
            Flurry.Instance.LogEvent("puzzle_" + name + "_1st_view",
                                     new System.Collections.Generic.Dictionary<string, string>() {
                {"t_log_cal", App.LogCalTime()},
                {"t_log_play", App.LogPlayTime()}
            });
        }

        PublisherLib.instance.reporter.MiniGamesStart(name);

        if (null != Profiles.current)        {
            Profiles.current.lastLevel = name;
        }

        if (m_returnLocationID.Length > 0)
        {
            // The portal is a bare object with a box collider for clicks; clicking it stores the
            // return location as levelID and goes there through GoToLevel.
            GameObject portalObj = new GameObject("portal_back");
            m_returnPortal = portalObj.AddComponent<ActiveZone>();
            m_returnPortal.transform.parent = transform;
            m_returnPortal.transform.position = new Vector3(App.ScreenWidth / 2, 114, -990);
            m_returnPortal.cursor = Cursor.Type.MoveDown;
            
            BoxCollider collider = portalObj.AddComponent<BoxCollider>();
            collider.size = new Vector3(725.0f, 212.0f, 0.0f);
            m_returnPortal.onMouseClick = OnReturnPortal;

            portals.Add(m_returnLocationID, m_returnPortal);
        }

        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<HiddenObjectPanel>.Hide();
        GenericPanel<SymbolHOPanel>.Hide();
        GenericPanel<MinigamePanel>.Show();

        // OnDestroy writes the remaining cooldown back under this same key.
        GameState.SetIfNot(name + "skp_time", MinigamePanel.s_skipCooldownTime);
        MinigamePanel.skipCooldown = MinigamePanel.s_skipCooldownTime;

        if (Profiles.current != null)
            Profiles.current.Save();

        Resources.UnloadUnusedAssets();

        InventoryPanel.Reload(true);
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        GameState.Set(name + "skp_time", MinigamePanel.skipCooldown);
    }

    void OnReturnPortal(MouseResponder portal)
    {
        portal.userInfo["levelID"] = m_returnLocationID;
        GoToLevel(portal);
    }

    protected virtual void ReturnToParentLocation()
    {
        App.MobileLoadLevel(m_returnLocationID);
    }

    public virtual void OnComplete()
    {
        SetComplete();

        // OnSkip sets the skipped flag before calling here, so a skip is reported as finished with
        // is_skipped 1 and also as skipped.
        bool skipped = GameState.Has(name + "_skipped");
        if(AppState.SetIfNot("puzzle_" + name + "_solve", true))
        {
            DebugUtils.Log("flurry event: puzzle_" + name + "_solve");
            Flurry.Instance.LogEvent("puzzle_" + name + "_solve",
                                     new System.Collections.Generic.Dictionary<string, string>() {
                {"t_log_cal", App.LogCalTime()},
                {"t_log_play", App.LogPlayTime()},
                {"is_skipped", skipped ? "1": "0"}
            });
        }

        PublisherLib.instance.reporter.MiniGameFinished(name, skipped);

        if (skipped)
        {
            PublisherLib.instance.reporter.MiniGameSkipped(name);
        }

        // Subclasses can clear this flag to stay in the scene after winning.
        if (m_needReturnToParentLocationOnComplete)
        {
            ReturnToParentLocation();
        }
    }

    public override void OnSkip()
    {
        base.OnSkip();
        SetSkipped();
        OnComplete();
    }

    protected void SetComplete()
    {
        GameState.Set(name + "_complete");
    }

    protected void SetSkipped()
    {
        GameState.Set(name + "_skipped");
    }

    public void Win()
    {
        OnComplete();
    }
}

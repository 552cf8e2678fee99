/*
 * Runs the achievements screen and its helpers. On start it hides every achievement sprite and
 * fades in those whose part_in_right_pos_N flag is set. It queues parts that have a
 * find_achievements_part_N flag but are not placed, and shows each queued part in turn in a modal
 * info window, promoting its flag as it goes. The sprite list and the zone list share a 1-based
 * part number N that maps to list index N-1. Static helpers slide in a notification the first time
 * a part is found, and snapshot and restore the related GameState flags.
 */
using System;
using System.Collections.Generic;
using Actions;
using UnityEngine;
using Object = UnityEngine.Object;

public class AchievementsScreen : Screen
{
    /// <summary>
    /// Holds 1-based part numbers, in ascending order, for parts that are found but not yet placed;
    /// AchievementsLogic fills it and ShowAchivmentWindowIfNeeded walks it through
    /// m_currentAchiveShow.
    /// </summary>
    private List<int> m_findParts = new List<int>();

    /// <summary>
    /// Sprite i pairs with zone i, and both are indexed by part number minus one, so the zone list
    /// must have at least as many entries as the sprite list.
    /// </summary>
    [SerializeField] List<GameContainer> m_achivmentSprites = new List<GameContainer>();
    [SerializeField] List<ActiveZone> m_achivmentZones = new List<ActiveZone>();

    [SerializeField] Button m_buttonClose;
    [SerializeField] Button m_buttonOK;
    /// <summary>
    /// The zones stay hidden until this animation's onFinish handler shows them.
    /// </summary>
    [SerializeField] CompositionSequence m_animationBegin;

    TextMesh m_bennyMessage;

    private int m_mainIndex;
    /// <summary>
    /// Position in m_findParts of the part whose window opens next; it only ever increases.
    /// </summary>
    private int m_currentAchiveShow;
    /// <summary>
    /// Set only when Awake hid the in-game panel, so OnLeave shows the panel again only in that
    /// case.
    /// </summary>
    private bool isPanelHidden;
    /// <summary>
    /// Captured in Start before the cursor override is replaced, and handed back to
    /// App.OverrideCursor when the close button pops the screen.
    /// </summary>
    private Cursor.Type? m_prevCursorOverride;

    /// <summary>
    /// WINDOW_OFFSET is the padding between the measured text bounds and the frame; FRAME_HEIGHT
    /// and FRAME_WIDTH are the tile sizes that turn frame lengths into texture repeat counts in
    /// SetZoneMessage.
    /// </summary>
    readonly float WINDOW_OFFSET = 8f;
    readonly float FRAME_HEIGHT = 12f;
    readonly float FRAME_WIDTH = 12f;

	// Use this for initialization
    public override void Awake() {
        // Hides the in-game panel if it is visible, stops the opening animation, and hides every
        // zone and the OK button, so nothing is clickable before Start plays the animation.
        base.Awake();

        if (IngamePanel.instance != null && IngamePanel.instance.m_visible) {
            IngamePanel.HideDynamically();
            isPanelHidden = true;
        }

        m_animationBegin.Stop();

        foreach (var zone in m_achivmentZones)
            zone.Hide();

        m_buttonOK.Hide();

        // Replaces any existing close handler. With no screen stack the click does nothing, and
        // the saved cursor is restored only when the pop happens.
        m_buttonClose.onMouseClick = delegate(MouseResponder responder) {
            if (m_screenStack != null) {
                m_screenStack.Pop(this);
                App.OverrideCursor(m_prevCursorOverride);
            }
        };
    }

    // Use this for initialization
    public override void Start() {
        base.Start();
        z = -7000;

        // The previous override must be read before the argument-less App.OverrideCursor call
        // replaces it.
        m_prevCursorOverride = App.overridenCursor;
        App.OverrideCursor();

        AudioSystem.PlaySound("common/achievements_open");
        m_animationBegin.ShowAndPlay();
        // The handler is attached after ShowAndPlay starts the animation; when it fires, the zones
        // become visible and the animation is stopped again.
        m_animationBegin.onFinish += delegate(CompositionSequence sequence) {
            foreach (var zone in m_achivmentZones)
                zone.Show();
            m_animationBegin.Stop();
        };

        // Runs right away rather than on animation finish, so windows for newly found parts can
        // open while the opening animation is still playing.
        AchievementsLogic();
    }

    /// <summary>
    /// Hides every sprite, wires hover handlers on every zone, then walks part numbers 1 to sprite
    /// count. Placed parts get their sprite faded in and a read-only click handler; found but
    /// unplaced parts are queued in m_findParts, and the queue is handed to
    /// ShowAchivmentWindowIfNeeded.
    /// </summary>
    private void AchievementsLogic() {
        for (int i = 0; i < m_achivmentSprites.Count; i++) {
            var GO = m_achivmentSprites[i];
            GO.Hide();
        }

        for (int i = 0; i < m_achivmentZones.Count; i++) {
            var zone = m_achivmentZones[i];
            // A per-iteration copy, because a C# for-loop variable is shared across iterations and
            // a closure capturing i would see its final value.
            int index = i;

            zone.onMouseEnter += delegate(MouseResponder responder) {
                OnZoneEnter(responder, index);
            };
            zone.onMouseLeave += delegate(MouseResponder responder) {
                OnZoneLeave(responder, index);
            };
        }

        // –ó–∞–ø–æ–ª–Ω—è–µ–º —Ç–µ –≥–ª–∞–≤–Ω–æ–µ –¥–µ—Ä–µ–≤–æ
        for (int i = 1; i <= m_achivmentSprites.Count; i++) {
            if (GameState.Has("part_in_right_pos_" + i)) {
                m_achivmentSprites[i - 1].ShowAndFadeIn();
                // Clearing the hover handlers drops the ones wired in the previous loop for parts
                // that are already placed, leaving only the click that reopens the info window
                // with isNew false.
                m_achivmentZones[i - 1].onMouseEnter = null;
                m_achivmentZones[i - 1].onMouseLeave = null;
                var index = i;
                m_achivmentZones[i - 1].onMouseClick += delegate(MouseResponder responder) {
                    ShowInfoWindow(index - 1, false);
                };
            } else {
                // Reached only for unplaced parts, so a part with both flags is treated as placed
                // and never queued.
                if (GameState.Has("find_achievements_part_" + i)) {
                    m_findParts.Add(i);
                }
            }
        }

        // Does nothing when no part is queued.
        ShowAchivmentWindowIfNeeded();
    }

    void OnZoneLeave(MouseResponder m, int index) {
    }

    /// <summary>
    /// Handles the part at m_findParts[m_currentAchiveShow]: sets its placed flag at once, then
    /// opens its window as new. When the window closes, it reveals the sprite, swaps the hover
    /// handlers for a click handler, and advances. For example, with m_findParts [2, 5], part 2
    /// (index 1) shows first; 1.5 s after closing, part 5 (index 4) shows; closing that leaves the
    /// counter at 2, which equals Count, so the input blocker is hidden.
    /// </summary>
    void ShowAchivmentWindowIfNeeded() {
        if (m_findParts.Count > 0) {
            GameState.Set("part_in_right_pos_" + m_findParts[m_currentAchiveShow], true);

            ShowInfoWindow(m_findParts[m_currentAchiveShow] - 1, true, () => {
                // The inherited input blocker stays up through the 1.5 s gap between chained
                // windows and is hidden only after the last one closes.
                m_inputBlocker.Show();
                m_achivmentSprites[m_findParts[m_currentAchiveShow] - 1].ShowAndFadeIn();
                m_achivmentZones[m_findParts[m_currentAchiveShow] - 1].onMouseEnter = null;
                m_achivmentZones[m_findParts[m_currentAchiveShow] - 1].onMouseLeave = null;
                // Copies the counter's current value so this click handler keeps pointing at this
                // part after m_currentAchiveShow is incremented below.
                var index = m_currentAchiveShow;
                m_achivmentZones[m_findParts[m_currentAchiveShow] - 1].onMouseClick += delegate(MouseResponder responder) {
                    ShowInfoWindow(m_findParts[index] - 1, false);
                };
                m_currentAchiveShow++;
                if (m_currentAchiveShow < m_findParts.Count)
                    AddTimer(1.5f, delegate {
                        ShowAchivmentWindowIfNeeded();
                    });
                else 
                    m_inputBlocker.Hide();
            });
        }
    }

    void OnZoneEnter(MouseResponder m, int index) {
    }

    /// <summary>
    /// Builds a text label under parent at pos and frames it. The text is looked up by the
    /// responder's name and measured through an auto-sized BoxCollider. Around it the method places
    /// a background, four corner sprites, two horizontal strips and two vertical strips, whose
    /// positions flip with the text anchor side.
    /// </summary>
    void SetZoneMessage(MouseResponder m, Transform parent, Vector3 pos, int index) {
        GameObject go = new GameObject("message");
        go.transform.parent = parent;
        go.transform.localPosition = pos;

        m_bennyMessage = go.AddComponent<TextMesh>();

        m_bennyMessage.text = Localization.GetString(m.name, "achievements");
        m_bennyMessage.font = (Font)Resources.Load("gui/font/mvboli_40");

        // True when the responder sits left of x = 680: the text then grows rightward from the
        // anchor, spanning 0 to width. Otherwise it grows leftward, spanning -width to 0, which is
        // why the later x positions switch sign on this flag.
        var rightTextAnchor = m.transform.localPosition.x < 680;

        if (rightTextAnchor) {
            m_bennyMessage.anchor = TextAnchor.UpperLeft;
            m_bennyMessage.alignment = TextAlignment.Left;
        } else {
            m_bennyMessage.anchor = TextAnchor.UpperRight;
            m_bennyMessage.alignment = TextAlignment.Right;
        }

        m_bennyMessage.characterSize = 7f;
        m_bennyMessage.lineSpacing = 0.8f;

        MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
        meshRenderer.castShadows = meshRenderer.receiveShadows = true;
        meshRenderer.material = m_bennyMessage.font.material;
        meshRenderer.material.color = new Color32(118, 248, 255, 255);

        Synergy.DevKit.TextMeshExtensions.AlignWords(m_bennyMessage, 400f);

        // A BoxCollider added to an object with a renderer is sized to the renderer bounds, so
        // this collider reports the laid-out text extent.
        BoxCollider zoneCollider = m_bennyMessage.gameObject.AddComponent<BoxCollider>();

        // World-space width and height of the text, which drive every later frame size and
        // position.
        Vector2 textSizes = new Vector2(zoneCollider.bounds.max.x - zoneCollider.bounds.min.x,
                                        zoneCollider.bounds.max.y - zoneCollider.bounds.min.y);

        // –§–û–ù
        Sprite background = Sprite.Create("window", Shader.Find("vexillum/Sprites/Normal"),
                                          WebPTexturesCache.GetTexture(
                                              "gui/achievements/window/background"),
                                          new Vector2(textSizes.x + WINDOW_OFFSET * 2,
                                                      textSizes.y + WINDOW_OFFSET * 2));

        // –£–ì–û–õ–û–ö
        Sprite cornerLeftUp = Sprite.Create("window", Shader.Find("vexillum/Sprites/Normal"),
                                            WebPTexturesCache.GetTexture(
                                                "gui/achievements/window/corner"), new Vector2(25f, 26f));
        // Only this corner is parented explicitly before the three clones are made from it.
        cornerLeftUp.transform.parent = m_bennyMessage.transform;

        Sprite cornerLeftDown = cornerLeftUp.Clone();
        var cornerRightUp = cornerLeftUp.Clone();
        var cornerRigthDown = cornerLeftUp.Clone();

        cornerLeftUp.ignoreMouse = cornerLeftDown.ignoreMouse = cornerRightUp.ignoreMouse =
        cornerRigthDown.ignoreMouse = true;

        // With width 200 and height 40, left-anchored text puts the corners at (-8, 8), (-8, -48),
        // (208, 8) and (208, -48); right-anchored text shifts the left pair to -208 and the right
        // pair to 8. All corners sit at z -1.
        cornerLeftUp.transform.localPosition = new Vector3(
            (!rightTextAnchor ? -textSizes.x : 0f) - WINDOW_OFFSET,
            WINDOW_OFFSET, -1f);
        cornerLeftDown.transform.localPosition = new Vector3((!rightTextAnchor ? -textSizes.x : 0f) - WINDOW_OFFSET,
                                                             -textSizes.y - WINDOW_OFFSET, -1f);
        cornerRightUp.transform.localPosition = new Vector3(rightTextAnchor ? textSizes.x + WINDOW_OFFSET : WINDOW_OFFSET,
                                                            WINDOW_OFFSET, -1f);
        cornerRigthDown.transform.localPosition = new Vector3(rightTextAnchor ? textSizes.x + WINDOW_OFFSET : WINDOW_OFFSET,
                                                              -textSizes.y - WINDOW_OFFSET, -1f);

        // –†–ê–ú–ö–ê –í–ï–†–•‚Äì–ù–ò–ó
        Texture horTexture = WebPTexturesCache.GetTexture("gui/achievements/window/horizontal_frame");

        // A horizontal strip the width of the text plus padding on both sides and 8 units tall;
        // frameRight goes on the top edge at y = 8 and its clone frameLeft on the bottom edge at
        // -height - 8.
        Sprite frameRight = Sprite.Create("frameUp", Shader.Find("vexillum/Sprites/Normal"),
                                          horTexture,
                                          new Vector2(textSizes.x + WINDOW_OFFSET * 2, 8f));

        var frameLeft = frameRight.Clone();
        frameLeft.ignoreMouse = true;
        frameLeft.hotSpot = Vector2.zero;
        frameLeft.transform.parent = m_bennyMessage.transform;
        // With the hot spot at zero, x is (width/2 + 8) for right-anchored text and -(width/2 + 8)
        // otherwise; for width 200 that gives 108 or -108.
        frameLeft.transform.localPosition = new Vector3(((!rightTextAnchor ? 1 : -1) *
                                                         (-textSizes.x / 2 - WINDOW_OFFSET)),
                                                        -textSizes.y - WINDOW_OFFSET, -1f);

        frameRight.ignoreMouse = true;
        frameRight.hotSpot = Vector2.zero;
        frameRight.transform.parent = m_bennyMessage.transform;
        frameRight.transform.localPosition = new Vector3(((!rightTextAnchor ? 1 : -1) *
                                                          (-textSizes.x / 2 - WINDOW_OFFSET)),
                                                         WINDOW_OFFSET, -1f);

        // –†–ê–ú–ö–ê –ü–†–ê–í–´–ô–õ–ï–í–´–ô
        Texture verTexture = WebPTexturesCache.GetTexture("gui/achievements/window/vertical_frame");
        // A 6-unit-wide vertical strip as tall as the text plus padding; frameDown sits on the
        // left edge and its clone frameUp on the right, both at y = -height/2.
        Sprite frameDown = Sprite.Create("frameLeft", Shader.Find("vexillum/Sprites/Normal"),
                                         verTexture,
                                         new Vector2(6f, textSizes.y + WINDOW_OFFSET * 2));

        var frameUp = frameDown.Clone();
        frameDown.ignoreMouse = true;
        frameDown.hotSpot = Vector2.zero;
        frameDown.transform.parent = m_bennyMessage.transform;
        frameDown.transform.localPosition = new Vector3((!rightTextAnchor ? -textSizes.x : 0f) - WINDOW_OFFSET,
                                                        -textSizes.y / 2, -1f);

        frameUp.ignoreMouse = true;
        frameUp.hotSpot = Vector2.zero;
        frameUp.transform.parent = m_bennyMessage.transform;
        frameUp.transform.localPosition = new Vector3((rightTextAnchor ? textSizes.x : 0f) + WINDOW_OFFSET,
                                                      -textSizes.y / 2, -1f);

        background.ignoreMouse = true;
        // Centred on the text area at (±width/2, -height/2), with z 2 against the frames' -1.
        background.HotSpotToCenter();
        background.transform.parent = m_bennyMessage.transform;
        background.transform.localPosition = new Vector3(((rightTextAnchor ? 1 : -1) * textSizes.x) / 2,
                                                         (textSizes.y) / -2f, 2f);

        // Repeat counts for the strips: height 40 gives (40 + 16) / 12 ≈ 4.67, and width 200 gives
        // 216 / 12 = 18, so the frame texture tiles instead of stretching.
        float yScale = (textSizes.y + WINDOW_OFFSET * 2f) / FRAME_HEIGHT;
        float xScale = (textSizes.x + WINDOW_OFFSET * 2f) / FRAME_WIDTH;

        // The wrap mode goes on the shared texture, so it affects every material using that
        // texture; the scale goes through renderer.material, which Unity copies per renderer, so
        // each strip keeps its own repeat count.
        frameRight.renderer.sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
        frameRight.renderer.material.mainTextureScale = new Vector2(xScale, 1f);
        frameLeft.renderer.sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
        frameLeft.renderer.material.mainTextureScale = new Vector2(xScale, 1f);
        frameDown.renderer.sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
        frameDown.renderer.material.mainTextureScale = new Vector2(1f, yScale);
        frameUp.renderer.sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
        frameUp.renderer.material.mainTextureScale = new Vector2(1f, yScale);
    }

    /// <summary>
    /// number is a 0-based list index, and every resource and string key uses number + 1. The
    /// method disables close and shows OK. It builds a window with the figure, name and description
    /// under a panel parented to this screen, and adds a title banner when isNew is set. A click on
    /// OK, or on the full-screen click zone, runs onFinish and then destroys the panel.
    /// </summary>
    public void ShowInfoWindow(int number, bool isNew, System.Action onFinish = null) {
        m_buttonClose.Disable();
        m_buttonOK.Show();

        GameObject achievementsPanel = new GameObject("achievements_window");
        achievementsPanel.transform.position = new Vector3(0f, 0f, -1f);
        achievementsPanel.transform.parent = transform;

        //window
        Sprite window = Sprite.Create("window", Shader.Find("vexillum/Sprites/Normal"),
                                      WebPTexturesCache.GetTexture("gui/achievements/window/window"),
                                      new Vector2(1319, 850));
        window.HotSpotToCenter();
        // Centred at (960, 490) at depth -8500, then parented under the panel.
        window.transform.position = new Vector3(960, 490, -8500f);
        window.transform.parent = achievementsPanel.transform;

        //panel up
        Sprite panel = null;
        if (isNew) {
            panel = Sprite.Create("title_panel", Shader.Find("vexillum/Sprites/Normal"),
                                  WebPTexturesCache.GetTexture(
                                      "gui/achievements/window/panel_up"),
                                  new Vector2(1120, 166));
            panel.HotSpotToCenter();
            panel.transform.position = new Vector3(960f, 1000f, -8500f);
            panel.transform.parent = achievementsPanel.transform;
        }

        //figure
        Sprite figure = Sprite.Create("figure", Shader.Find("vexillum/Sprites/Normal"),
                                      WebPTexturesCache.GetTexture(
                                          "gui/achievements/icon_in_window/figure_" + (number + 1)),
                                      new Vector2(474, 612));
        figure.transform.parent = window.transform;
        figure.HotSpotToCenter();
        figure.transform.localPosition = new Vector3(0f, 80f, -1f);
        figure.ignoreMouse = true;

        //title
        if (isNew) {
            // panel is non-null here, because it is created under the same isNew condition above.
            GameObject go1 = new GameObject("title");
            go1.transform.parent = panel.transform;
            go1.transform.localPosition = new Vector3(0f, 0f, -2f);

            TextMesh title = go1.AddComponent<TextMesh>();
            title.text = Localization.GetString("last_ach", "achievements");
            title.font = (Font) Resources.Load("gui/font/mvboli_40");
            title.anchor = TextAnchor.MiddleCenter;
            title.alignment = TextAlignment.Center;
            title.characterSize = 15f;

            MeshRenderer meshRenderer1 = go1.GetComponent<MeshRenderer>();
            meshRenderer1.castShadows = meshRenderer1.receiveShadows = true;
            meshRenderer1.material = title.font.material;
            meshRenderer1.material.color = new Color32(241, 255, 0, 255);
            Synergy.DevKit.TextMeshExtensions.AlignWords(title, 600f, 50f);
        }

        //name
        GameObject go2 = new GameObject("textName");
        go2.transform.parent = window.transform;
        go2.transform.localPosition = new Vector3(0f, -240f, -2f);

        TextMesh name = go2.AddComponent<TextMesh>();
        // For example, number 4 reads name_5 here, and figure_5 and newpart_5 elsewhere.
        name.text = Localization.GetString("name_" + (number + 1), "achievements");
        name.font = (Font) Resources.Load("gui/font/mvboli_40");
        name.anchor = TextAnchor.MiddleCenter;
        name.alignment = TextAlignment.Center;
        name.characterSize = 12f;
        name.lineSpacing = 0f;

        MeshRenderer meshRenderer2 = go2.GetComponent<MeshRenderer>();
        meshRenderer2.castShadows = meshRenderer2.receiveShadows = true;
        meshRenderer2.material = name.font.material;
        meshRenderer2.material.color = new Color32(241, 255, 0, 255);
        Synergy.DevKit.TextMeshExtensions.AlignWords(name, 600, 100);

        //text
        GameObject go3 = new GameObject("text");
        go3.transform.parent = window.transform;
        go3.transform.localPosition = new Vector3(0f, -300f, -2f);

        TextMesh text = go3.AddComponent<TextMesh>();
        text.text = Localization.GetString("newpart_" + (number + 1), "achievements");
        text.font = (Font) Resources.Load("gui/font/mvboli_40");
        text.anchor = TextAnchor.MiddleCenter;
        text.alignment = TextAlignment.Center;
        text.characterSize = 8f;
        text.lineSpacing = 1f;

        MeshRenderer meshRenderer3 = go3.GetComponent<MeshRenderer>();
        meshRenderer3.castShadows = meshRenderer3.receiveShadows = true;
        meshRenderer3.material = text.font.material;
        meshRenderer3.material.color = new Color32(255, 255, 255, 255);
        Synergy.DevKit.TextMeshExtensions.AlignWords(text, 900, 100);

        //zone_blocker
        GameObject go4 = new GameObject("zone_blocker");
        // A full-screen collider that is created hidden; only the shared close handler below is
        // attached to it.
        go4.transform.parent = achievementsPanel.transform;
        go4.transform.localPosition = new Vector3(960f, 384f, -1300f);

        ActiveZone zoneBlocker = go4.AddComponent<ActiveZone>();
        BoxCollider boxColider = go4.AddComponent<BoxCollider>();
        boxColider.size = new Vector3(1920f, 1080f);
        zoneBlocker.Hide();

        //zone_click
        GameObject go5 = new GameObject("zone_click");
        // Parented to the window, but its 1920 by 1080 collider covers the whole screen, so a
        // click anywhere closes the window.
        go5.transform.parent = window.transform;
        go5.transform.localPosition = new Vector3(0f, 0f, -1300f);

        ActiveZone zoneClick = go5.AddComponent<ActiveZone>();
        BoxCollider boxCollider = go5.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(1920f, 1080f);

        // Clearing every OK handler first stops this handler from stacking with the one the next
        // ShowInfoWindow adds. onFinish runs before Destroy, so a chained next window is scheduled
        // while this panel still exists.
        m_buttonOK.onMouseClick += delegate(MouseResponder responder) {
            m_buttonOK.onMouseClick = null;
            m_buttonOK.Hide();
            m_buttonClose.Enable();
            if (onFinish != null)
                onFinish();
            Destroy(achievementsPanel);
        };

        // The inner += evaluates to the combined delegate, so the same close logic is attached to
        // both zoneBlocker and zoneClick.
        zoneClick.onMouseClick += zoneBlocker.onMouseClick += delegate(MouseResponder responder) {
            m_buttonOK.onMouseClick = null;
            m_buttonOK.Hide();
            m_buttonClose.Enable();
            if (onFinish != null)
                onFinish();
            Destroy(achievementsPanel);
        };
    }

    /// <summary>
    /// Acts only the first time a 1-based part number is found: it sets the found flag and reports
    /// the number to Achievements.SetEarned. It then builds a notification off the top at y 1200
    /// that slides to 950, holds for 4 s, slides back and destroys itself. wait delays the start,
    /// and clicks can shorten each stage.
    /// </summary>
    public static void FindNewAchievementPart(int number, float wait = 0) {
        if (!GameState.Has("find_achievements_part_" + number)) {
            GameState.Set("find_achievements_part_" + number, true);

            Achievements.SetEarned(number.ToString());

            GameObject achievementsPanel = new GameObject("achievements_panel");
            achievementsPanel.transform.position = new Vector3(0f, 0f, -8500f);

            Sprite panel = Sprite.Create("panel", Shader.Find("vexillum/Sprites/Normal"),
                                         WebPTexturesCache.GetTexture(
                                             "gui/achievements/window/panel_up"),
                                         new Vector2(1120, 166));
            panel.HotSpotToCenter();
            panel.transform.parent = achievementsPanel.transform;
            // The start height of 1200 matches the slide-out target of bb, so the panel leaves the
            // way it came in.
            panel.transform.position = new Vector3(960, 1200, 0f);

            Sprite icon =
                Sprite.Create("figure", Shader.Find("vexillum/Sprites/Normal"),
                              WebPTexturesCache.GetTexture("gui/achievements/small_icons/figure_" + number),
                              new Vector2(143, 118));
            icon.transform.parent = panel.transform;
            icon.HotSpotToCenter();
            icon.transform.localPosition = new Vector3(-400f, 5f, -1f);
            icon.ignoreMouse = true;

            GameObject go1 = new GameObject("title");
            go1.transform.parent = panel.transform;
            go1.transform.localPosition = new Vector3(45f, 30f, -2f);

            TextMesh title = go1.AddComponent<TextMesh>();
            title.text = Localization.GetString("newpart_title", "achievements");
            title.font = (Font) Resources.Load("gui/font/mvboli_40");
            title.anchor = TextAnchor.MiddleCenter;
            title.alignment = TextAlignment.Center;
            title.characterSize = 9f;

            MeshRenderer meshRenderer1 = go1.GetComponent<MeshRenderer>();
            meshRenderer1.castShadows = meshRenderer1.receiveShadows = true;
            meshRenderer1.material = title.font.material;
            meshRenderer1.material.color = new Color32(241, 255, 0, 255);
            Synergy.DevKit.TextMeshExtensions.AlignWords(title, 600, 50);

            GameObject go2 = new GameObject("text");
            go2.transform.parent = panel.transform;
            go2.transform.localPosition = new Vector3(45f, -5f, -2f);

            TextMesh text = go2.AddComponent<TextMesh>();
            text.text = Localization.GetString("name_" + number, "achievements");
            text.font = (Font) Resources.Load("gui/font/mvboli_40");
            text.anchor = TextAnchor.MiddleCenter;
            text.alignment = TextAlignment.Center;
            text.characterSize = 9f;
            text.lineSpacing = 0.8f;

            MeshRenderer meshRenderer2 = go2.GetComponent<MeshRenderer>();
            meshRenderer2.castShadows = meshRenderer2.receiveShadows = true;
            meshRenderer2.material = text.font.material;
            meshRenderer2.material.color = new Color32(255, 255, 255, 255);
            Synergy.DevKit.TextMeshExtensions.AlignWords(text, 600, 100f);

            // zone_blocker
            GameObject go3 = new GameObject("zone_blocker");
            go3.transform.parent = achievementsPanel.transform;
            go3.transform.localPosition = new Vector3(960f, 384f, -100f);

            ActiveZone zoneBlocker = go3.AddComponent<ActiveZone>();
            BoxCollider boxColider = go3.AddComponent<BoxCollider>();
            boxColider.size = new Vector3(1920f, 1080f);
            zoneBlocker.Hide();

            // zone_click
            GameObject go4 = new GameObject("zone_click");
            go4.transform.parent = achievementsPanel.transform;
            go4.transform.localPosition = new Vector3(960f, 384f, -100f);

            ActiveZone zoneClick = go4.AddComponent<ActiveZone>();
            BoxCollider boxCollider = go4.AddComponent<BoxCollider>();
            boxCollider.size = new Vector3(1920f, 1080f);

            // Spawn runs the slide-in together with the callback, so the tip is hidden and the
            // sound plays as the panel starts moving.
            SingleAction aa = Spawn.Create(
                LocalMoveTo.Create(.25f, new Vector3(960f, 950f, 0f)),
                CallFunc.Create(delegate {
                    IngamePanel.HideTip();
                    AudioSystem.PlaySound("common/find_achievement");
                }));

            LocalMoveTo bb = LocalMoveTo.Create(.25f, new Vector3(960f, 1200f, 0f));
            CallFunc cc = CallFunc.Create(delegate { Destroy(achievementsPanel); });

            // Main timeline: delay, swap the click zone for the blocker, slide in, hold 4 s, slide
            // out, destroy. The click zone is therefore only active during the initial wait.
            var parthSequence = Sequence.Create(
                Nop.Create(wait),
                CallFunc.Create(delegate {
                    zoneClick.Hide();
                    zoneBlocker.Show();
                }),
                aa,
                Nop.Create(4f),
                bb,
                cc
                );

            // Started by a click during the wait; it skips the remaining delay and begins sliding
            // in at once.
            var parthClickSequence = Sequence.Create(
                aa,
                Nop.Create(4f),
                bb,
                cc);
            
            // Started by a click on the blocker; it drops any running sequence and slides out
            // right away.
            var parthBlockerSequence = Sequence.Create(
                bb,
                cc);

            panel.RunAction(parthSequence);

            // Removes the main sequence before starting the click sequence, so the two timelines
            // never run together.
            zoneClick.onMouseClick = delegate {
                zoneClick.Hide();
                zoneBlocker.Show();

                panel.GetComponent<ActionManager>().RemoveAction(parthSequence);
                panel.RunAction(parthClickSequence);
            };
            // Removes both of the longer sequences, because the blocker can be clicked while
            // either one is running.
            zoneBlocker.onMouseClick = delegate {
                zoneBlocker.Hide();

                panel.GetComponent<ActionManager>().RemoveAction(parthSequence);
                panel.GetComponent<ActionManager>().RemoveAction(parthClickSequence);
                panel.RunAction(parthBlockerSequence);
            };
        }
    }

    /// <summary>
    /// Checks part numbers 0 through 13 inclusive and returns the names of the flags that are set,
    /// in a form ResaveStates can set again.
    /// </summary>
    public static List<string> GetStateNames() {
        var stateNames = new List<string>();

        for (int i = 0; i <= 13; i++) {
            if (GameState.Has("find_achievements_part_" + i))
                stateNames.Add("find_achievements_part_" + i);
            if (GameState.Has("part_in_right_pos_" + i))
                stateNames.Add("part_in_right_pos_" + i);
        }
        return stateNames;
    }

    public static int GetMainIndex() {
        // The index is stored as a float, with -1 when it is absent; for example, a stored 3.0
        // comes back as 3.
        return (int)(float)GameState.Get("achievements_main_index", -1f);
    }

    /// <summary>
    /// Sets each listed flag to true; a negative mainIndex, such as the -1 default from
    /// GetMainIndex, leaves the stored index unchanged.
    /// </summary>
    public static void ResaveStates(int mainIndex, List<string> stateNames) {
        foreach (var name in stateNames)
            GameState.Set(name, true);
        if (mainIndex >= 0)
            GameState.Set("achievements_main_index", (float)mainIndex);
    }

    public override void OnLeave() {
        // Clearing the flag after showing the panel means a repeated OnLeave will not show it
        // again; base.OnLeave runs last.
        if (isPanelHidden) {
            IngamePanel.ShowDynamically();
            isPanelHidden = false;
        }

        base.OnLeave();
    }
}

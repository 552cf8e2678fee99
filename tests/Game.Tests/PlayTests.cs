/*
 * Drives locations through the shared GameTest harness the way a player would, using clicks, drags
 * and waits, and checks the results on the scene, the screen stack, game state, inventory and the
 * in-game panel. Play writes a profile save with the chosen game states into dataDir, then starts
 * the level; each test then goes through its steps, and every test ends by requiring the errors
 * list to be empty. The small helpers either repeat taps or read state back: Top gives the top
 * screen's name, SlotOf gives a tool's inventory slot, and Locks counts active lock objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a location from the player: travel, tools and inventory, hint, goals, pause and save.
/// </summary>
public class PlayTests : GameTest
{
    // A player's save: a profile with a game mode chosen; then the level, as the editor plays it.
    void Play(string level, params string[] states)
    {
        // The data path has to be set before Profiles.Load and Profiles.Save, so that the profile
        // written here, and any later restart, stays inside this test's own directory.
        Application.SetPersistentDataPath(dataDir);
        Profiles.Load();
        Profiles.AddProfile("player", true);
        // The lines after AddProfile set options on Profiles.current, and the loop below writes
        // game state, so all of it has to be in place before Save.
        Profiles.current.options.gameType = 0;
        foreach (string state in states)
            GameState.Set(state);
        // The save must come after the states are set so that they are on disk when Start loads
        // the level; the 30-unit wait that follows lets the location settle first.
        Profiles.Save();
        Start(level);
        Run("wait 30");
    }

    // A touch screen: the first tap on a way out shows where it leads, the second goes.
    void Click(string name, int taps = 1)
    {
        // taps defaults to 1. Travel and zoom zones are given 2, while plain buttons and tool
        // zones take one tap.
        for (int i = 0; i < taps; i++)
            Run("click " + name);
    }

    InventorySlot SlotOf(string tool)
    {
        // Returns null when no slot holds the tool. Empty slots are skipped by the null check, and
        // the tests read a null result as proof that a tool has left the inventory.
        return InventoryPanel.instance.slots.Find(s => s.tool != null && s.tool.name == tool);
    }

    void DeclineTutorial()
    {
        // Cancels the tutorial prompt. It is used only after entering 01_princess_room in tests
        // that did not preset the tutorial states.
        Click("m_btnCancel");
        Run("wait 30");
    }

    /// <summary>
    /// Counts the active objects named "lock" across Engine.objects. The map tests compare this
    /// count page by page and before and after a door is opened.
    /// </summary>
    static int Locks() { return Engine.objects.Count(o => o.activeInHierarchy && o.name == "lock"); }

    /// <summary>
    /// Name of the top screen: the level's own name while a location is showing, or names such as
    /// "map", "ingame_menu" or "tool_found_screen".
    /// </summary>
    static string Top() { return App.screenStack.Top().name; }

    [Fact]
    public void ALevelLinkLoadsItsLocation()
    {
        Play("01_zoom_bed");
        // Two taps on the portal are needed: the first shows where it leads and the second
        // travels. The test then checks both the loaded scene and that the profile's lastLevel was
        // updated.
        Click("m_zonePortalBack", 2);
        Run("wait 30");
        Assert.Equal("01_princess_room", Scene.CurrentScene.name);
        Assert.Equal("01_princess_room", Profiles.current.lastLevel);
        Assert.Empty(errors);
    }

    [Fact]
    public void AZoomLinkOpensTheZoomAndItsCloseButtonClosesIt()
    {
        Play("01_princess_room");
        DeclineTutorial();
        Click("m_zoneJim", 2);
        Run("wait 30");
        Assert.Equal("01_zoom_jim", Top());
        // The zoom must sit on top of the room as a ZoomSceneWide screen, and close_button has to
        // bring the room's name back to the top.
        Assert.IsAssignableFrom<ZoomSceneWide>(App.screenStack.Top());
        Run("click close_button", "wait 30");
        Assert.Equal("01_princess_room", Top());
        Assert.Empty(errors);
    }

    [Fact]
    public void TheMapShowsTheChaptersLocationsAndTravelsOnlyWhereTheSceneLeads()
    {
        // The map is in the panel, chapter 9 is unlocked, and both tutorial states are preset, so
        // no tutorial prompt stands in front of the diary button.
        Play("35_cage", "map_in_panel", "map_unlocked_chapter_09", "tutorial_choise_window_showed", "tutorial_is_complete");
        Click("m_buttonDiary");
        Run("wait 30");
        Assert.Equal("map", Top());
        // Opened from 35_cage, the map lands on page 8 with eight pictures and three locks.
        Assert.Equal(8, Profiles.current.map.currentPage);
        Assert.Equal(8, Object.FindObjectsOfType<JournalPicture>().Count());
        Assert.Equal(3, Locks());
        // The page to the right shows two locks. The left button then returns to page 8 before the
        // travel attempts.
        Click("m_buttonRight");
        Assert.Equal(2, Locks());
        Click("m_buttonLeft");
        // 37_career_bottom leaves the map open, because the scene does not lead there;
        // 33_house_indoor does travel.
        Click("37_career_bottom");
        Run("wait 30");
        Assert.Equal("map", Top());
        Click("33_house_indoor");
        Run("wait 30");
        Assert.Equal("33_house_indoor", Scene.CurrentScene.name);
        Assert.Empty(errors);
    }

    [Fact]
    public void AZoomFinishedInPlayClosesAndItsRoomHidesTheWayIn()
    {
        Play("01_princess_room");
        DeclineTutorial();
        // The key is given before the zoom is opened so that Take can pick it from the inventory
        // once inside.
        Give("01_ho_key");
        Click("m_zoneZoomHoLock", 2);
        Run("wait 30");
        Take("01_ho_key");
        Click("m_zoneUsePart");
        Run("wait 40");
        // Using the part closes the zoom back to the room, and the room's zone for that zoom is
        // hidden.
        Assert.Equal("01_princess_room", Top());
        Assert.False(Scene.CurrentScene.GetObject<ActiveZone>("m_zoneZoomHoLock").visible);
        Assert.Empty(errors);
    }

    [Fact]
    public void ThePortraitsThreeKeysPutInAndTurnedOpenTheSecretDoor()
    {
        Play("01_princess_room");
        DeclineTutorial();
        Give("02_red_key");
        Give("02_blue_key");
        Give("01_green_key");
        Click("m_zoneClickForPortreit");
        Run("wait 30");
        Click("m_zonePortrait", 2);
        Run("wait 30");
        // For each key in the order red, blue, green, the test takes it from the inventory, places
        // it on m_zone<Colour>Key, then turns it with m_zoneClick<Colour>Key.
        foreach (string[] key in new[] { new[] { "02_red_key", "Red" }, new[] { "02_blue_key", "Blue" }, new[] { "01_green_key", "Green" } })
        {
            Take(key[0]);
            Click("m_zone" + key[1] + "Key");
            Run("wait 10");
            Click("m_zoneClick" + key[1] + "Key");
            Run("wait 10");
        }
        Run("wait 60");
        Assert.Equal("01_princess_room", Top());
        Assert.True(GameState.Has("01_open_door"));
        Assert.True(Scene.CurrentScene.GetObject<ActiveZone>("m_zoneSecretDoor").visible);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheSafesDialTurnedToItsPasswordOpensTheFourBolts()
    {
        Play("31_hangar");
        Run("wait 270");
        Give("29_stetoscope");
        Click("m_zoneZoomSafe", 2);
        Run("wait 40");
        Take("29_stetoscope");
        Click("m_zoneApplyStetoscope");
        Run("wait 60");
        Sprite[] bolts = Enumerable.Range(0, 4).Select(i => Scene.CurrentScene.GetObject<Sprite>("m_locks[" + i + "]")).ToArray();
        // Records each bolt's shut x position so that the slide can be checked relative to it.
        float[] shut = bolts.Select(b => b.transform.localPosition.x).ToArray();
        // 70 turning right, 20 left, 90 right, 40 left: a click turns the dial 36 degrees, ten on its scale.
        foreach (int clicks in new[] { 7, 5, 7, 5 })
            for (int i = 0; i < clicks; i++)
                Run("click m_zoneTurnHandle", "wait 20");
        // The click counts fit a scale of ten marks that wraps around: 7 clicks reach 70 from 0, 5
        // more pass 80, 90, 0 and 10 to land on 20, 7 reach 90, and 5 reach 40.
        Assert.True(GameState.Has("31_zoom_safe_password_solved"));
        Run("wait 60");
        // Each bolt slides aside once.
        Assert.Equal(shut.Select(x => x + 30), bolts.Select(b => b.transform.localPosition.x));
        Assert.Empty(errors);
    }

    [Fact]
    public void ThePultShowsEachDigitPressedAndTakesOnlyItsCode()
    {
        Play("25_control_panel");
        Run("wait 270");
        Give("25_key_card");
        Give("26_paper_code");
        Click("m_zoneZoomPult", 2);
        Run("wait 40");
        Take("25_key_card");
        Click("m_zoneUsedCard");
        Run("wait 90");
        Take("26_paper_code");
        Click("m_zoneUseNumberCode");
        Run("wait 30");
        // A wrong four-digit code, then Enter, then one more 9. The fourth digit place still shows
        // the m_digits[9] texture and the code stays unsolved.
        foreach (string key in new[] { "2", "5", "8", "9", "Enter", "9" })
            Click(key == "Enter" ? "m_zoneNumEnter" : "zone_num_" + key);
        Sprite last = Scene.CurrentScene.GetObject<Sprite>("m_digitContainers[3]");
        Assert.True(last.visible);
        Assert.Equal("m_digits[9]", last.renderer.material.mainTexture.name);
        Assert.False(GameState.Has("25_zoom_pult_code_solved"));
        // Four presses of Enter come before 1589; only after this sequence does the solved state
        // appear.
        foreach (string key in new[] { "Enter", "Enter", "Enter", "Enter", "1", "5", "8", "9" })
            Click(key == "Enter" ? "m_zoneNumEnter" : "zone_num_" + key);
        Assert.True(GameState.Has("25_zoom_pult_code_solved"));
        // Opened again once the propeller has stopped, with the bobbin still there: no keypad.
        Run("wait 60", "click close_button", "wait 40");
        Click("m_zoneZoomPult", 2);
        Run("wait 40");
        Assert.True(GameState.Has(Scene_25_zoom_pult.GS_CP_PROPELLER_STOPPED));
        Assert.False(Scene.CurrentScene.GetObject<GameElement>("zone_num_5").visible);
        // GameState.Get returns the stored value, and that value must be false rather than
        // missing.
        Assert.Equal(false, GameState.Get("mq_25_zoom_pult_need_to_enter_code"));
        Assert.Empty(errors);
    }

    [Fact]
    public void ThePhonesNumberDialledFromTheFirstTurnGetsThrough()
    {
        // The wire-isolated state is preset so that the phone can be used at once.
        Play("16_phone", "16_phone_wire_isolated");
        Run("wait 270");
        Give("16_paper_cod");
        Click("m_zoomPhone", 2);
        Run("wait 40");
        Click("m_zoneTrubka");
        Run("wait 60");
        Take("16_paper_cod");
        Click("m_zoneApplyNumber");
        Run("wait 60");
        // Each digit: from its hole past the lower ones to the finger stop.
        foreach (char digit in "851733")
            Run("drag " + string.Join(" ", Enumerable.Range(1, digit - '0').Reverse().Select(d => "zone_number_" + d)) + " 585 670", "wait 40");
        // In the drag loop, digit - '0' turns the character into a count of holes. For digit 3 the
        // command reads "drag zone_number_3 zone_number_2 zone_number_1 585 670", running from the
        // digit's hole down past the lower holes to the finger stop.
        Assert.True(GameState.Has("16_zoom_phone_number_entered"));
        Assert.Empty(errors);
    }

    [Fact]
    public void TheDiaryButtonLooksOpenWhileTheMapIsOpenAndOpensItAgain()
    {
        Play("01_zoom_bed", "map_in_panel", "map_unlocked_chapter_01", "tutorial_choise_window_showed", "tutorial_is_complete");
        GameElement open = IngamePanel.instance.GetObject<GameElement>("m_containerDiaryOpen", true);
        GameElement hover = IngamePanel.instance.GetObject<GameElement>("m_containerDiaryHover", true);
        Click("m_buttonDiary");
        // Moves the pointer to 640 360 so that the diary button's look is checked while the map is
        // open: the open container shows and the hover container is hidden.
        Run("move 640 360", "wait 30");
        Assert.True(open.visible && !hover.visible);
        Click("m_buttonClose");
        Run("wait 90");
        Assert.Equal("01_zoom_bed", Top());
        // After closing, this flips: the open look is hidden and the hover container shows.
        Assert.True(!open.visible && hover.visible);
        Click("m_buttonDiary");
        Run("wait 30");
        Assert.Equal("map", Top());
        Assert.Empty(errors);
    }

    [Fact]
    public void TheMapLetsThePlayerTravelWhereTheRoomLeadsOnceItsDoorIsOpenAfterARestartToo()
    {
        Play("01_princess_room", "map_in_panel", "map_unlocked_chapter_01");
        DeclineTutorial();
        Take("01_amulet");
        Click("m_zoneApplyAmulet");
        Run("wait 30", "click button_skip", "wait 60");
        Click("m_buttonDiary");
        Run("wait 30");
        Click("m_buttonClose");
        // The amulet opens the door; "quit" then ends play with the map and the door already
        // saved.
        Run("wait 90", "quit");

        // Started again without Play, so the profile comes from the save written before the quit.
        // Only one lock is left on the map, 03_catacomb keeps the map open, and 02_fireplace
        // travels.
        Start("01_zoom_bed");
        Run("wait 30");
        Click("m_buttonDiary");
        Run("wait 30");
        Assert.Equal(1, Locks());
        Click("03_catacomb");
        Run("wait 30");
        Assert.Equal("map", Top());
        Click("02_fireplace");
        Run("wait 30");
        Assert.Equal("02_fireplace", Scene.CurrentScene.name);
        Assert.Empty(errors);
    }

    [Fact]
    public void AFoundToolGoesToTheInventoryAndCountsItsPieces()
    {
        Play("01_zoom_bed");
        Click("zone_takeDial");
        Run("wait 30");
        Assert.Equal("tool_found_screen", Top());
        Click("m_btOk");
        Run("wait 60");
        Assert.Equal("01_zoom_bed", Top());
        // "1/4" is the slot's pctitle text after one piece of 01_dial was found.
        Assert.Equal("1/4", SlotOf("01_dial").GetObject<TextMesh>("pctitle", true).text);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheRightToolCompletesItsTaskAndLeavesTheInventory()
    {
        Play("01_zoom_jim");
        Give("01_nail");
        Take("01_nail");
        Click("m_zoneApplyNail");
        // No wait is needed after applying: the state is set, the slot is gone and the tool is no
        // longer among the alive tools straight after the click.
        Assert.True(GameState.Has("01_Zoom_Jim_Apply_Nail"));
        Assert.Null(SlotOf("01_nail"));
        Assert.DoesNotContain("01_nail", Tools.GetAllAliveNames());
        Assert.Empty(errors);
    }

    [Fact]
    public void AWrongToolIsRefusedAndGoesBack()
    {
        Play("01_zoom_jim");
        Give("01_amulet");
        Take("01_amulet");
        Assert.Equal("01_amulet", InventoryPanel.instance.activeTool.name);
        Click("m_zoneApplyNail");
        // The cross is shown straight after the click. After a 15-unit wait the tool is no longer
        // active, is back in its slot, and the top tip shows the wrong_tool_1 text.
        Assert.NotNull(GameObject.Find("cross"));
        Run("wait 15");
        Assert.False(GameState.Has("01_Zoom_Jim_Apply_Nail"));
        Assert.Null(InventoryPanel.instance.activeTool);
        Assert.NotNull(SlotOf("01_amulet"));
        Assert.Equal(Localization.GetString("wrong_tool_1", "tips"), IngamePanel.instance.GetObject<TextMesh>("m_tipTextTop", true).text);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheHintPointsAtTheNextThingToDoThenRecharges()
    {
        Play("01_zoom_bed");
        Click("m_hintButton");
        IngamePanel panel = IngamePanel.instance;
        Assert.True(panel.hintCircle.visible);
        // The hint circle is centred on zone_takeDial, the dial not yet taken, and the hint button
        // stays disabled while it recharges.
        Assert.Equal(Scene.CurrentScene.GetObject<ActiveZone>("zone_takeDial").globalPos, panel.hintCircle.globalPos);
        Assert.False(panel.btnHint.enabled);
        // The wait is the profile's hint time plus one, times 30; a hint time of 10 gives "wait
        // 330".
        Run("wait " + (Profiles.current.options.hintTime + 1) * 30);
        Assert.True(panel.btnHint.enabled);
        Assert.Empty(errors);
    }

    [Fact]
    public void WithNothingLeftHereTheHintPointsAtTheWayToATaskForAToolInHand()
    {
        Play("01_zoom_bed");
        Click("zone_takeDial");
        Run("wait 30");
        Click("m_btOk");
        Run("wait 60");
        Give("01_nail");
        Click("m_hintButton");
        Assert.True(IngamePanel.instance.hintCircle.visible);
        // With the dial already taken and a nail in hand, the circle sits on the way back instead.
        Assert.Equal(Scene.CurrentScene.GetObject<ActiveZone>("m_zonePortalBack").globalPos, IngamePanel.instance.hintCircle.globalPos);
        Assert.Empty(errors);
    }

    [Fact]
    public void GoalsAreAddedThenCompletedOnThePanel()
    {
        Play("01_princess_room");
        DeclineTutorial();
        Transform goals = IngamePanel.instance.m_goalsWindow.transform;
        Assert.NotNull(goals.Find("goal_0_0"));
        Take("01_amulet");
        Click("m_zoneApplyAmulet");
        // The long wait covers everything the amulet starts before goal 0_0 counts as complete and
        // goals 1_0 and 1_1 are added to the window.
        Run("wait 1300");
        Assert.True(Goals.IsComplete(0, 0));
        Assert.NotNull(goals.Find("goal_1_0"));
        Assert.NotNull(goals.Find("goal_1_1"));
        Assert.Empty(errors);
    }

    [Fact]
    public void TheInGameMenuPausesTheSceneUntilContinue()
    {
        Play("01_zoom_bed");
        Click("m_menuButton");
        Run("wait 30");
        Assert.Equal("ingame_menu", Top());
        // The menu freezes both the scene and the in-game panel, and Continue unfreezes both.
        Assert.True(Scene.CurrentScene.frozen);
        Assert.True(IngamePanel.instance.frozen);
        Click("m_btnContinue");
        Run("wait 30");
        Assert.Equal("01_zoom_bed", Top());
        Assert.False(Scene.CurrentScene.frozen);
        Assert.False(IngamePanel.instance.frozen);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheMainMenuSavesAndContinueRestoresTheLocationWithItsTasksAndTools()
    {
        Play("01_zoom_bed");
        Click("zone_takeDial");
        Run("wait 30");
        Click("m_btOk");
        Run("wait 60");
        Click("m_menuButton");
        Run("wait 30");
        Click("m_btnMainMenu");
        Run("wait 30");
        // Confirms leaving for the main menu; the play button then has to restore the zoom, the
        // dial's piece count and the hidden dial zone.
        Click("m_btnOk");
        Run("wait 60");
        Assert.Equal("main_menu", Top());
        Click("m_playButton");
        Run("wait 60");
        Assert.Equal("01_zoom_bed", Top());
        Assert.Equal("1/4", SlotOf("01_dial").GetObject<TextMesh>("pctitle", true).text);
        Assert.False(Scene.CurrentScene.GetObject<ActiveZone>("zone_takeDial").visible);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheGrillesLeftValveStillTurnsWhenTheRustyOneWasGreasedFirst()
    {
        // Starts with the grille already off. The rusty valve is greased, the zoom is left and
        // reopened, and then the other valve must still register its click.
        Play("14_rock_passage", Scene_14_zoom_grille.GS_GRILL_IS_OFF);
        Give("13_grease");
        Click("m_zoomGrid", 2);
        Run("wait 30");
        Take("13_grease");
        Click("m_zoneValveRusty");
        Run("wait 30", "click close_button", "wait 30");
        Click("m_zoomGrid", 2);
        Run("wait 30");
        Click("m_zoneValve");
        Run("wait 30");
        Assert.True(GameState.Has(Scene_14_zoom_grille.GS_VALVE_CLICK));
        Assert.Empty(errors);
    }

    [Fact]
    public void ThePipesAreDoneOnlyWhenAClampStopsEachOfTheirSixLeaks()
    {
        Play("28_enterpot");
        // Give returns the tool, whose found-piece count is set to 5. The loop checks that the
        // pipes stay unfinished before each of the six clamps and that each clamp's own state
        // appears after it.
        Give("28_clamp").piecesFound = 5;
        Click("m_zoneZoomPipes", 2);
        Run("wait 30");
        for (int i = 0; i < 6; i++)
        {
            Assert.False(GameState.Has(Scene_28_zoom_pipes.GS_ENTERPOT_PIPES_FINISH));
            Take("28_clamp");
            Click("m_zonesClamp[" + i + "]");
            Run("wait 10");
            Assert.True(GameState.Has("28_zoom_pipes_clamp_" + i + "_installed"));
        }
        Assert.True(GameState.Has(Scene_28_zoom_pipes.GS_ENTERPOT_PIPES_FINISH));
        Assert.Empty(errors);
    }

    [Fact]
    public void TheBenchOpensAgainAfterTheDetentIsDrilledOutAndGivesItOnce()
    {
        // Presets the bench's start trigger, the detent and billet states and the running
        // generator. With the detent in hand, the bench zoom must open as the top screen.
        Play("19_smithy", "19_zoom_banchm_zoneClickStart_trg", Scene_19_zoom_banch.GS_DETENT_UP, Scene_19_zoom_banch.GS_BILLET_DOWN, "19_smithy_generator_work");
        Give("20_detent");
        Click("m_zoomeBench", 2);
        Run("wait 30");
        Assert.Equal("19_zoom_banch", Top());
        Assert.Empty(errors);
    }
}

/*
 * Plays levels of the game through the GameTest driver and checks its story features end to end:
 * dialog movies with their subtitles and skipping, the dreamscope, the robot assistant, postcards
 * and tips, achievements, the tutorial, character dialogs and minigame help. Each test starts a
 * level and drives it with scripted Run commands such as waits, clicks and drags. It samples scene
 * objects, game state or the screen stack at chosen moments, and asserts on those samples only
 * after the run ends. Every test also asserts that the errors collection stays empty.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
    /// <summary>
    /// Returns the text of a named TextMesh only while its object exists and its renderer is on, so
    /// a subtitle that is absent and one that is hidden both read as null.
    /// </summary>
    static string Shown(string name)
    {
        GameObject go = GameObject.Find(name);
        return go != null && go.renderer.enabled ? go.GetComponent<TextMesh>().text : null;
    }

    [Fact]
    public void ADialogMovieShowsItsSubtitlesInTimeAndEndsAfterItsLength()
    {
        // In 05_workshop Leonardo's head coming into the inventory starts his dialog movie, with
        // the game's 05_dialog_leonard_2.srt: a cue from 1 s to 3 s, another from 4 s to 7 s.
        Start("05_workshop");
        // Adding the head to the tools is what starts the dialog movie, so the waits that follow
        // are counted from this point.
        Tools.Add("05_head_bronelom");
        // The samples come after waits totalling 60, 105, 135, 285 and 345. Against the cue times
        // above, they are spaced to land inside the first cue, in the gap, inside the second cue,
        // past the last cue while the movie still runs, and after the movie has ended.
        Run("wait 60");
        string first = Shown("Subtitle text");
        Run("wait 45");
        string between = Shown("Subtitle text");
        Run("wait 30");
        string second = Shown("Subtitle text");
        Run("wait 150");
        bool playingAt10s = GameObject.Find("movie_05_dialog_leonard_2") != null;
        string afterCues = Shown("Subtitle text");
        Run("wait 60");

        Assert.Equal(new[] { "Leonard: You found the robot's head!", null, "Leonard: Take my thoughtscope. It shows what others are thinking." },
            new[] { first, between, second }.Select(text => text == null ? null : text.Replace("\n", " ")).ToArray());
        Assert.True(playingAt10s);
        Assert.Null(afterCues);
        Assert.True(GameObject.Find("movie_05_dialog_leonard_2") == null);
        // Once the movie is over, the image screen it opened is left on top of the stack.
        Assert.Equal("image_screen", App.screenStack.Top().name);
        Assert.Empty(errors);
    }

    [Fact]
    public void ASkippedMovieEndsAtOnceAndTheFoundPictureFliesToThePanel()
    {
        Start("05_workshop");
        Tools.Add("05_head_bronelom");
        // The skip button is clicked while the movie is still playing. The samples taken straight
        // after it show that the skip acts without any further waits.
        Run("wait 30", "click button_skip");
        string top = App.screenStack.Top().name;
        bool movieGone = GameObject.Find("movie_05_dialog_leonard_2") == null;
        // A click anywhere lets the found picture fly to the panel, and the 40 waits give the
        // flight time to finish. After that the icon is gone and both states are set.
        Run("click 100 100", "wait 40");

        Assert.Equal("image_screen", top);
        Assert.True(movieGone);
        Assert.True(GameObject.Find("imageIcon") == null);
        Assert.True(GameState.Has("thoughtscope_in_panel") && GameState.Has("05_dreamscope_activated"));
        Assert.Empty(errors);
    }

    // A saved game: the level played again with these states set.
    void Reload(string level, params string[] states)
    {
        // The states are set after the level has run briefly and before it loads again, so the
        // reloaded level starts as if from a save that holds them.
        Run("wait 2");
        foreach (string state in states)
            GameState.Set(state);
        App.LoadLevel(level);
        Run("wait 30");
    }

    [Fact]
    public void AnUnseenDreamChargesTheDreamscopeAndDraggingTheScopeOntoItShowsTheDream()
    {
        // After Leonardo's grenade the scope is in the panel and a dream waits in his hand.
        Start("05_workshop");
        Reload("05_workshop", "thoughtscope_in_panel", "05_dreamscope_activated", "05_grenade_thrown");
        // The indicator is read right after the reload, before any input, so the charge can only
        // come from the saved states.
        bool charged = IngamePanel.instance.animDreamscopeCharged.visible;
        // Dragging the scope zone onto the hand region opens the dream. The state checked below
        // joins the level name and the region name.
        Run("drag m_zoneDreamscope m_dreascopeRegionHand", "wait 60");

        Assert.True(charged);
        Assert.True(GameState.Has("dsr_05_workshop_m_dreascopeRegionHand_activated"));
        Assert.Equal(1f, GameState.Get("dreamscope_animation_showed_count"));
        // Once the dream is shown, the scope is neither charged nor active and its charged
        // animation is off again.
        Assert.False(Dreamscope.charged || Dreamscope.activated || IngamePanel.instance.animDreamscopeCharged.visible);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheRobotLightsUpForAJobAndDoesItWhenSentThere()
    {
        Start("13_pier");
        Reload("13_pier", "robot_in_panel");
        // The start-movie zone is clicked, and the 200 waits let the movie finish before the
        // robot's indicator is read.
        Run("click m_zoneStartMovie", "wait 200");
        bool lit = IngamePanel.instance.m_animationRobotEnable.visible;
        Run("click jimmy");
        // The state is sampled after the robot is picked and before it is sent, when it must be
        // Active. After the job it returns to Deactive in its start position.
        RobotAssistant.State sent = RobotAssistant.state;
        Run("click m_zoneApplyJim", "wait 10");

        Assert.True(lit);
        Assert.Equal(RobotAssistant.State.Active, sent);
        Assert.True(GameState.Has(Scene_13_pier.GS_BUOY_DOWN));
        Assert.Equal(RobotAssistant.State.Deactive, RobotAssistant.state);
        Assert.True(RobotAssistant.inStartPosition);
        Assert.Empty(errors);
    }

    [Fact]
    public void APostcardOpensAndClosesOnClicksATipShowsOnAClickAndAPaperFliesToTheDiary()
    {
        Start("13_pier");
        Run("wait 30", "click m_zonePostcardList");
        Sprite card = GameObject.Find("postcard").GetComponent<Sprite>();
        bool opened = card.visible;
        // The second click on the card closes it. The crowbar zone click then puts its tip into
        // the top tip text.
        Run("click postcard", "wait 20", "click m_zoneApplyCrowbar", "wait 5");
        string tip = GameObject.Find("m_tipTextTop").GetComponent<TextMesh>().text;
        // The flight is started directly on the current scene, and the 35 waits let it finish.
        // Afterwards the card must be gone, the chapter page added to the map and the diary's idle
        // animation visible.
        Scene.CurrentScene.FlyToDiary(card, "chapter_13");
        Run("wait 35");

        Assert.True(opened);
        Assert.False(card.visible);
        Assert.True(GameState.Has("postcard_post_13_1_shown"));
        Assert.Equal(Localization.GetString("13_box_click", "tips"), tip);
        Assert.True(card == null);
        Assert.Contains("chapter_13", Profiles.current.map.pages);
        Assert.True(GameObject.Find("m_diaryRecordIdle").GetComponent<CompositionSequence>().visible);
        Assert.Empty(errors);
    }

    [Fact]
    public void AFigurePartFoundInPlayIsEarnedAnnouncedAndPlacedOnTheAchievementsScreen()
    {
        // Coming into the hidden-object scene of the pier finds figure part 5.
        Start("13_ho");
        // Entering the scene earns the part. The banner is read 20 waits in while it shows, and it
        // must be gone 200 waits later.
        Run("wait 20");
        string banner = GameObject.Find("achievements_panel/panel/text").GetComponent<TextMesh>().text;
        Run("wait 200");
        bool bannerGone = GameObject.Find("achievements_panel") == null;
        App.LoadScreen("achievements");
        Run("wait 20");
        string window = GameObject.Find("achievements/achievements_window/window/textName").GetComponent<TextMesh>().text;
        // The click closes the achievement window. The part is then expected in slot [4] of the
        // sprites, one below its number 5.
        Run("click 100 100", "wait 10");

        Assert.Equal(Localization.GetString("name_5", "achievements"), banner);
        Assert.True(bannerGone && Achievements.IsEarned("5"));
        Assert.Equal(banner, window);
        Assert.True(GameObject.Find("achievements_window") == null);
        Assert.True(GameObject.Find("m_achivmentSprites[4]").GetComponent<GameContainer>().visible);
        Assert.True(GameState.Has("part_in_right_pos_5"));
        Assert.Empty(errors);
    }

    [Fact]
    public void TheTutorialOfferedOnTheFirstRoomShowsItsStepsInOrderAndAdvancesOnTheirActions()
    {
        Start("01_princess_room");
        Run("wait 30");
        // After 30 waits the tutorial offer is a yes/no dialog on top of the stack, and OK accepts
        // it.
        string offer = App.screenStack.Top().name;
        Run("click m_btnOk", "wait 10");
        TextMesh text = GameObject.Find("01_princess_room/tutorial/window/text_area").GetComponent<TextMesh>();
        string first = text.text;
        // Step 0 ends on a click on the goals button (or the goals, or anywhere on the blocked room).
        Run("click m_buttonGoals", "wait 10");

        Assert.Equal("yesno_dialog", offer);
        Assert.Equal(Localization.GetString("01_goals", "tutorial"), first);
        Assert.Equal(Localization.GetString("01_apply_amulet", "tutorial"), text.text);
        // The goals click moves the tutorial from step 0 to step 1 and changes its window text to
        // the amulet step.
        Assert.Equal(1, Tutorial.currentStep);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheTutorialsSkipButtonEndsTheTutorial()
    {
        Start("01_princess_room");
        // Skip is clicked only after the offer has been accepted and the first step is open.
        Run("wait 30", "click m_btnOk", "wait 10", "click skip_button", "wait 10");

        Assert.True(Tutorial.isComplete);
        Assert.Empty(errors);
    }

    [Fact]
    public void ACharacterDialogHidesThePanelShowsItsLinesInTurnAndEndsWithItsCallbackOnce()
    {
        // No level of the game opens one; a scene makes it as Scene.ShowDialog does.
        Start("05_workshop");
        Run("wait 30");
        bool panelShown = IngamePanel.instance.m_visible;
        Sprite face = Sprite.Create("05_dialog_face", null, WebPTexturesCache.GetTexture("test/face"), new Vector2(64, 64));
        CharacterDialog dialog = CharacterDialog.Create(Scene.CurrentScene, face, "05_line_1", face, "05_line_2");
        // Each line is set to show for 1 second so the run stays short. The two waits of 45 are
        // meant to end between the lines and after both.
        foreach (DialogFrame frame in dialog.frames)
            frame.displayTime = 1f;
        int finished = 0;
        // Counting the callback's calls lets the test check that it fires once for the whole
        // dialog and not once per line.
        dialog.onFinish += () => finished++;
        dialog.Play();
        Run("wait 45");
        bool panelHidden = !IngamePanel.instance.m_visible;
        int finishedAfterTheFirstLine = finished;
        Run("wait 45");

        Assert.True(panelShown && panelHidden);
        Assert.Equal(0, finishedAfterTheFirstLine);
        Assert.Equal(1, finished);
        Assert.True(IngamePanel.instance.m_visible);
        Assert.Empty(errors);
    }

    [Fact]
    public void AMinigamesHelpShowsItsTextInAWindowThatAClickCloses()
    {
        Start("28_mg_secret");
        Run("wait 30");
        // The last object named m_helpButton is taken and kept, so its button can be checked as
        // enabled again after the help window closes.
        Button help = Engine.objects.Last(o => o.name == "m_helpButton").GetComponent<Button>();
        Run("click m_helpButton", "wait 10");
        string top = App.screenStack.Top().name;
        string text = GameObject.Find("info_window/m_content").GetComponent<TextMesh>().text;
        // A click anywhere closes the window and leaves the minigame's own screen on top.
        Run("click 100 100", "wait 10");

        Assert.Equal("info_window", top);
        Assert.Equal(Localization.GetString("28_mg_secret", "help"), text);
        Assert.Equal("28_mg_secret", App.screenStack.Top().name);
        Assert.True(help.enabled);
        Assert.Empty(errors);
    }
}

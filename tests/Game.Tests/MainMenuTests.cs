/*
 * Runs the main menu through the player from a first start: naming a profile, managing profiles,
 * play and continue, options, achievements, credits and extras, unlock and promo, rating and exit.
 * The tests read the top screen's name or its dialog text, and some check what was saved in
 * dataDir.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu's jobs, from the start as the player runs it: clicks on the menu's buttons and
/// dialogs by name.
/// </summary>
public class MainMenuTests : GameTest
{
    /// <summary>
    /// Gives the top screen's name, or null when the stack is empty.
    /// </summary>
    static string Top() { return App.screenStack.Top() == null ? null : App.screenStack.Top().name; }

    /// <summary>
    /// Gives the top dialog's text on one line; it fails unless the top screen is a Dialog.
    /// </summary>
    static string Shown() { return ((Dialog)App.screenStack.Top()).m_textMesh.text.Replace("\n", " "); }

    // A first start: the logo, the main menu, and the name asked for.
    void StartAs(string name)
    {
        Start();
        // 150 steps carry a first start past the logo to the name dialog.
        Run("wait 150", "type " + name, "click m_btnOk", "wait 30");
    }

    string Saved(string file) { return File.ReadAllText(Path.Combine(dataDir, file)); }

    [Fact]
    public void FirstStartShowsTheLogoThenAsksForANameOfLettersAndDigits()
    {
        Start();
        Run("wait 30");
        Assert.Equal("publisher_logo", Top());
        Run("wait 120");
        Assert.Equal("newProfile", Top());
        TextEdit edit = App.screenStack.Top().GetComponentInChildren<TextEdit>();
        // The field keeps only letters and digits: the ! and the space are dropped, which leaves
        // Anna7.
        Run("type Ann!a 7");
        Assert.Equal("Anna7", edit.Text);
        // Five backspaces clear the five characters, and OK on an empty name leaves the dialog
        // open.
        Run("key Backspace", "key Backspace", "key Backspace", "key Backspace", "key Backspace", "click m_btnOk", "wait 30");
        Assert.Equal("newProfile", Top());
        Run("type Bob2", "click m_btnOk", "wait 30");

        Assert.Equal("main_menu", Top());
        Assert.Equal("Bob2", Profiles.current.name);
        // The menu shows the player's name in capitals.
        Assert.Equal("BOB2", GameObject.Find("m_playerName").GetComponent<TextMesh>().text);
        Assert.Contains("current=\"Bob2\"", Saved("profiles.xml"));
        Assert.Empty(errors);
    }

    [Fact]
    public void ProfilesAddRefuseATakenNameDeleteAndKeepTheChoice()
    {
        StartAs("Anna");
        // A name that differs from Anna only in case counts as taken.
        Run("click m_btnProfile", "wait 30", "click m_btnNew", "wait 30", "type anna", "click m_btnOk", "wait 30");
        Assert.Equal("A player with this name already exists.", Shown());
        Run("click m_btnOk", "wait 30", "click m_btnNew", "wait 30", "type Bob", "click m_btnOk", "wait 30",
            "click textZone1", "click m_btnDelete", "wait 30");
        Assert.Equal("Delete this player?", Shown());
        // The restart below shows that the deleted row was Anna's: Bob alone remains and is
        // current, and Anna's file is gone.
        Run("click m_btnOk", "wait 30", "click m_btnOk", "wait 30");
        Assert.Equal("main_menu", Top());

        Start();
        Run("wait 150");
        Assert.Equal("main_menu", Top());
        Assert.Equal("Bob", Profiles.current.name);
        Assert.Equal(new[] { "Bob" }, Profiles.GetProfileNames());
        Assert.False(File.Exists(Path.Combine(dataDir, "profiles", "Anna.xml")));
        Assert.Empty(errors);
    }

    [Fact]
    public void PlayAsksTheModeThenStartsTheIntroWithThePanels()
    {
        StartAs("Anna");
        Run("click m_playButton", "wait 30");
        Assert.Equal("mode_select", Top());
        // Expert mode is saved as gameType 2.
        Run("click m_checkBoxExpert", "click m_buttonOK", "wait 60");

        Assert.Equal("00_intro", Top());
        Assert.NotNull(IngamePanel.instance);
        Assert.NotNull(InventoryPanel.instance);
        Assert.NotNull(SymbolHOPanel.instance);
        Assert.Contains("gameType=\"2\"", Saved("profiles/Anna.xml"));
        Assert.Empty(errors);
    }

    [Fact]
    public void ContinueGoesBackToTheProfilesLastLevel()
    {
        StartAs("Anna");
        // A saved last level, with the tutorial off, makes Play continue straight into that room.
        Profiles.current.options.gameType = 2;
        Profiles.current.options.showTutorial = false;
        Profiles.current.lastLevel = "01_princess_room";
        Profiles.current.Save();
        Start();
        Run("wait 150", "click m_playButton", "wait 60");

        Assert.Equal("01_princess_room", Top());
        Assert.NotNull(IngamePanel.instance);
        Assert.Empty(errors);
    }

    [Fact]
    public void OptionsKeepAndApplyTheVolumesAndFullScreen()
    {
        StartAs("Anna");
        // The asserted 0.9 and 0.8 match one and two steps of 0.1 down from 1 on the sound and
        // voice sliders.
        Run("click m_optionsButton", "wait 30", "click m_sliderSoundVolume/leftButton", "click m_sliderVoiceVolume/leftButton",
            "click m_sliderVoiceVolume/leftButton", "click m_fullScreenCheckBox", "click m_buttonOK", "wait 30");

        Assert.Equal("main_menu", Top());
        Assert.Equal(0.9f, AudioSystem.SoundVolume, 3);
        Assert.Equal(0.8f, AudioSystem.VoiceVolume, 3);
        Assert.True(UnityEngine.Screen.fullScreen);
        Assert.Contains("soundVolume=\"0.9\"", Saved("profiles/Anna.xml"));
        Assert.Contains("fullScreen=\"True\"", Saved("profiles/Anna.xml"));
        Assert.Empty(errors);
    }

    [Fact]
    public void AchievementsAskToSignInWhileNotSignedIn()
    {
        StartAs("Anna");
        Run("click m_achievementsButton", "wait 30");
        Assert.Equal("Sign in to the game service to see your achievements.", Shown());
        Run("click m_btnOk", "wait 30");
        Assert.Equal("main_menu", Top());
        Assert.Empty(errors);
    }

    [Fact]
    public void CreditsAndExtrasLeadBackToTheMenu()
    {
        StartAs("Anna");
        Run("click m_creditsButton", "wait 30");
        Assert.Equal("credits", Top());
        Run("click m_btnClose", "wait 60", "click m_extrasButton", "wait 30");
        Assert.Equal("bonus_gameplay_screen", Top());
        Run("click m_btnMainMenu", "wait 60");
        Assert.Equal("main_menu", Top());
        Assert.Empty(errors);
    }

    [Fact]
    public void UnlockPromoAndMoreGamesSellNothing()
    {
        StartAs("Anna");
        Run("click m_unlockButton", "click m_more_Games", "wait 30");
        Assert.Equal("main_menu", Top());
        Assert.False(GameObject.Find("m_unlockButton").GetComponent<TextButton>().visible);
        // Pressing More Games sells nothing but is remembered in AppState, and the unlock button
        // ends up hidden.
        Assert.True(AppState.Has("1st_run_moregames_press"));
        PromoScreen.Show("main_menu");
        Run("wait 30", "click m_btnBuy", "wait 30");
        // With no connection, Buy on the promo only shows this message and records no purchase.
        Assert.Equal("No internet connection. Please try again later.", Shown());
        Run("click m_btnOk", "wait 60");
        Assert.Equal("main_menu", Top());
        Assert.False(AppState.Has("0090_purchase_ok_fullversion"));
        Assert.Empty(errors);
    }

    [Fact]
    public void RateIsRememberedOnlyWhenRated()
    {
        StartAs("Anna");
        App.LoadScreen("rate_screen");
        Run("wait 30", "click m_btnLater", "wait 30");
        // Later leaves the app unrated; only Rate sets app_is_rated.
        Assert.False(AppState.Has("app_is_rated"));
        App.LoadScreen("rate_screen");
        Run("wait 30", "click m_btnRate", "wait 30");
        Assert.Equal("main_menu", Top());
        Assert.True(AppState.Has("app_is_rated"));
        Assert.Empty(errors);
    }

    [Fact]
    public void ExitAsksThenEndsThePlayer()
    {
        StartAs("Anna");
        Run("click m_exitButton", "wait 30");
        Assert.Equal("Do you really want to quit the game?", Shown());
        Run("click m_btnCancel", "wait 30");
        Assert.Equal("main_menu", Top());
        // Cancel keeps the game running; only OK requests the quit.
        Assert.False(Application.quitRequested);
        Run("click m_exitButton", "wait 30", "click m_btnOk", "wait 5");
        Assert.True(Application.quitRequested);
        Assert.Empty(errors);
    }
}

using UnityEngine;
using Xunit;

/// <summary>
/// Minigames played from the player to their end: one started by applying its tool, one solved by
/// dragging, one solved by clicks.
/// </summary>
public class MinigameTests : GameTest
{
    [Fact]
    public void SemaphoreIsSolvedOnceItsPaperIsAppliedAndBothRoundsAreSet()
    {
        Start("105_mg_simofor");
        Run("wait 5");
        Assert.False(MinigameScene.GetReadyToPlayState("105_mg_simofor"));
        Give("104_paper");
        Take("104_paper");
        Run("click m_zoneApplyPaper", "wait 10");
        Assert.True(MinigameScene.GetReadyToPlayState("105_mg_simofor"));

        // Each round's three combinations (m_winCom_1..6 of the scene's line), dial by dial: a click
        // turns a dial 45 degrees, the lever checks the dials, and each round starts at 180, 90, 0.
        int[,] combinations = { { 45, 0, 135 }, { 225, 180, 315 }, { 90, 45, 270 }, { 315, 135, 90 }, { 0, 225, 180 }, { 135, 315, 45 } };
        int[] dials = { 180, 90, 0 };
        for (int c = 0; c < 6; c++)
        {
            if (c == 3)
                dials = new[] { 180, 90, 0 };
            for (int d = 0; d < 3; d++)
                for (; dials[d] != combinations[c, d]; dials[d] = (dials[d] + 45) % 360)
                    Run("click m_zoneHandle[" + d + "]");
            Run("click m_zoneHendle", "wait 60");
            Assert.Equal(c >= 2, GameState.Has("35_mg_simafor_first_win_com"));
            Assert.Equal(c == 5, GameState.Has("105_mg_semaphore_complete"));
        }
        Assert.True(GameState.Has("105_mg_simofor_complete"));
        Assert.Empty(errors);
    }

    [Fact]
    public void SunIsSolvedByUndoingItsScrambleAndOpensOnce()
    {
        int wins = 0;
        Application.LogCallback count = (text, trace, type) => { if (text.StartsWith("win!")) wins++; };
        Application.logMessageReceived += count;
        Start("36_mg_sun");
        Run("wait 5");
        Give("38_staff");
        Take("38_staff");
        Run("click m_zoneApplySunrays", "wait 10");

        // The staff scrambles the disc by the swaps 1-5, 3-5, 2-4, 4-6; the triangles undo them.
        foreach (string triangle in new[] { "02", "06", "01", "03" })
            Run("click m_zoneTriangle" + triangle, "wait 40");
        Run("wait 20");
        Application.logMessageReceived -= count;
        Assert.Equal(1, wins);
        Assert.True(GameState.Has(Scene_36_mg_sun.GS_UNLOCKED));
        Assert.Empty(errors);
    }

    [Fact]
    public void CypherIsSolvedByDraggingBothCardsOntoTheirPlaces()
    {
        Start("16_mg_cypher");
        Run("wait 5");
        Give("16_decoder").piecesFound = 2;
        Take("16_decoder");
        Run("click m_zoneClickToComplite", "wait 10");

        // The cards' places are the code's own: (1452, 299) and (738, 552) in the 1920x1080 view.
        Run("drag m_layerD_1 968 199", "wait 30");
        Assert.True(GameState.Has("m_layerD_1_in_finish"));
        Assert.False(GameState.Has("m_layerD_2_in_finish"));
        Run("drag m_layerD_2 492 368", "wait 100");
        Assert.Equal("tool_found_screen", App.screenStack.Top().name);
        Run("click m_btOk", "wait 30");
        Assert.True(GameState.Has(Scene_16_mg_cypher.GS_MG_CYPHER_COMPLITE));
        Assert.True(Tools.Have("16_paper_cod"));
        Assert.Empty(errors);
    }

    [Fact]
    public void GlobeIsSolvedByClickingItsThreeCountriesInOrder()
    {
        // The globe answers clicks once the book of 02_zoom_book is open: a save that has it.
        Start("02_zoom_globe");
        GameState.Set("02_zoom_book_open_book", true);
        Profiles.Save();
        Start("02_zoom_globe");
        Run("wait 5");

        // A wrong country puts the lit ones out after 0.3 s and the order starts again.
        Run("click m_parts[6]", "click m_parts[3]", "wait 15");
        Assert.False(GameState.Has("08_mg_globe_solved"));
        Run("click m_parts[6]", "click m_parts[12]", "click m_parts[16]", "wait 60");
        Assert.True(GameState.Has("08_mg_globe_solved"));
        // A country clicked after the win changes nothing.
        Run("click m_parts[3]", "wait 15");
        Run("click m_zoneFindBluekey", "wait 30", "click m_btOk", "wait 100");
        Assert.True(Tools.Have("02_blue_key"));
        Assert.True(GameState.Has(minigame_08_globe.GS_ZOOM_CLOSE));
        Assert.Empty(errors);
    }
}

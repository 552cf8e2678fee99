/*
 * Plays hidden-object scenes and their minigames by clicking and dragging named objects. It then
 * checks the crossed-off texts, visibility, game-state keys, tools won and the screen left on top.
 * The helpers find the last object of a name and read a list text's colour or a piece's quarter
 * turns. Some tests save a state, restart at the level and play on from there, and every test ends
 * by asserting that no error was logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HiddenObjectTests : GameTest
{
    /// <summary>
    /// Last picks the latest object of that name when several share it.
    /// </summary>
    static GameElement Element(string name)
    {
        return Engine.objects.Last(o => o.name == name).GetComponent<GameElement>();
    }

    static Color TextColor(int i)
    {
        return Engine.objects.Last(o => o.name == "m_texts[" + i + "]").GetComponent<TextMesh>().renderer.material.color;
    }

    /// <summary>
    /// Folds the angle into quarter turns from 0 to 3, negative angles included: -90 gives -1 % 4 =
    /// -1, then adding 4 and taking % 4 gives 3.
    /// </summary>
    static int Turns(GameObject piece)
    {
        return ((int)Mathf.Round(piece.GetComponent<Sprite>().angle / 90f) % 4 + 4) % 4;
    }

    [Fact]
    public void ListSceneCrossesOffFoundItemsResetsOnAWrongOneAndGivesItsReward()
    {
        Start("109_ho");
        Run("wait 5");
        // Two true items grey their texts and hide the second item. The false one clicked next
        // brings them all back, so the list starts over.
        Run("click m_itemsTrue[0]", "click m_itemsTrue[1]");
        Assert.Equal(Color.gray, TextColor(0));
        Assert.Equal(Color.white, TextColor(2));
        Assert.False(Element("m_itemsTrue[1]").visible);

        Run("click m_itemsFalse[0]");
        Assert.Equal(Color.white, TextColor(0));
        Assert.True(Element("m_itemsTrue[1]").visible);

        for (int i = 0; i < 12; i++)
            Run("click m_itemsTrue[" + i + "]");
        Run("wait 5");
        Assert.True(GameState.Has("109_ho_part_solved"));
        Run("click m_zoneFindKirka", "wait 5");
        Assert.True(Tools.Have("109_mine_pick"));
        Assert.Equal("tool_found_screen", App.screenStack.Top().name);
        Assert.Empty(errors);
    }

    [Fact]
    public void SymbolSceneFillsItsSlotsWithPiecesUsesTheWholeItemAndReturnsToItsRoom()
    {
        Start("01_ho");
        Run("wait 5");
        SymbolHOPanel panel = GenericPanel<SymbolHOPanel>.instance;
        SymbolHOSlot slot = panel.slots[0];
        Assert.Equal("01_needle,01_keys,01_corkscrew_handle,01_pincers,01_box_handle,01_scissors,01_head",
            string.Join(",", panel.slots.Where(s => s.item != null).Select(s => s.item.name)));

        Run("click m_layerNeedles[0]", "click m_layerNeedles[1]", "wait 30");
        // Skip(1) drops the first sprite in the slot's hierarchy. Two clicked needle pieces appear
        // as sprites beside the item, and once all five are found only the item remains.
        Assert.Equal("item_01_needle,piece_01_needle_1,piece_01_needle_2",
            string.Join(",", slot.GetComponentsInChildren<Sprite>().Skip(1).Select(s => s.name)));
        for (int i = 2; i < 5; i++)
            Run("click m_layerNeedles[" + i + "]");
        Run("wait 30");
        Assert.Equal("item_01_needle", string.Join(",", slot.GetComponentsInChildren<Sprite>().Skip(1).Select(s => s.name)));

        // Using the finished needle sets its state, moves the keys up into the first slot and
        // shows the corkscrew handle's layer.
        Run("click m_slots[0]", "click m_applyNeedles", "wait 10");
        Assert.True(GameState.Has("01_ho_needles_used"));
        Assert.Equal("01_keys", panel.slots[0].item.name);
        Assert.True(Element("m_layerCorkscrewHandle[0]").visible);
        Run("click m_returnButton", "wait 30");
        Assert.Equal("01_princess_room", Scene.CurrentScene.name);
        Assert.Empty(errors);
    }

    [Fact]
    public void TheStatuettePieceIsKeptWhenTheGameClosesOnItsFoundScreen()
    {
        Start("08_ho");
        // Setting the wheel as used and saving, then starting again, enters the scene with that
        // state already loaded.
        GameState.Set("08_ho_Wheel_used");
        Profiles.Save();
        Start("08_ho");
        Run("wait 5", "click m_zoneFindStatouette", "wait 5");
        Assert.Equal("tool_found_screen", App.screenStack.Top().name);
        // Quitting while the found screen is still on top, then starting another level, must keep
        // both the scene's completion and the statuette piece.
        Run("quit");
        Start("08_fisher_house");
        Assert.True(GameState.Has("08_ho_complete"));
        Assert.Equal(1, Tools.Get("06_statuette").piecesFound);
        Assert.Empty(errors);
    }

    [Fact]
    public void MinigameTurnsAPieceAQuarterAClickAndTheSolvedBoardCompletesIt()
    {
        Start("28_mg_secret");
        Run("wait 5");
        // Each piece by its path: the puzzles' pieces share their names.
        GameObject[] pieces = Engine.objects.Where(o => o.name.StartsWith("m_pieces[")).ToArray();
        // The parent's name plus the piece's name gives each piece a click path of its own.
        string[] paths = pieces.Select(p => p.transform.parent.name + "/" + p.name).ToArray();
        int before = Turns(pieces[0]);
        Run("click " + paths[0], "wait 10");
        Assert.Equal((before + 1) % 4, Turns(pieces[0]));

        for (int i = 0; i < pieces.Length; i++)
        {
            // Each piece is clicked until it stands at 0 turns. After the second piece, puzzle 0
            // must be complete but not the whole minigame.
            while (Turns(pieces[i]) != 0)
                Run("click " + paths[i], "wait 10");
            if (i == 1)
            {
                Run("wait 60");
                Assert.True(GameState.Has("28_mg_puzzle_0_complete"));
                Assert.False(GameState.Has("28_mg_secret_complete"));
            }
        }
        Run("wait 60");
        Assert.True(GameState.Has("28_mg_secret_complete"));
        Assert.True(Tools.Have("28_perfocard"));
        Assert.Equal("tool_found_screen", App.screenStack.Top().name);
        Assert.Empty(errors);
    }

    [Fact]
    public void MinigameSkipWorksOnlyAfterItsCooldownAndOnceConfirmed()
    {
        // With the mode's skip option off the panel shows no skip button.
        Start("28_mg_secret");
        // The option is saved, and the level started again, before the button is checked.
        Profiles.current.options.showSkip = false;
        Profiles.Save();
        Start("28_mg_secret");
        Run("wait 5");
        Assert.False(MinigamePanel.instance.btnSkip.visible);
        Profiles.current.options.showSkip = true;
        Profiles.Save();

        Start("28_mg_secret");
        Run("wait 5");
        Run("click m_skipButton", "wait 5");
        Assert.Equal("28_mg_secret", App.screenStack.Top().name);

        // A skip clicked before the cooldown leaves the minigame on top. After waiting the
        // cooldown at 30 steps a second, the next click opens the confirmation dialog, and OK
        // completes the minigame.
        Run("wait " + (int)(MinigamePanel.s_skipCooldownTime * 30), "click m_skipButton", "wait 5");
        Assert.Equal("yesno_dialog", App.screenStack.Top().name);
        Run("click m_btnOk", "wait 5");
        Assert.True(GameState.Has("28_mg_secret_complete"));
        Assert.True(Tools.Have("28_perfocard"));
        Assert.Equal("tool_found_screen", App.screenStack.Top().name);
        Assert.Empty(errors);
    }

    [Fact]
    public void SecretMinigameEnteredAgainGoesOnWithThePuzzleAfterTheSolvedOnes()
    {
        Start("28_mg_secret");
        GameState.Set("28_mg_puzzle_0_complete");
        Profiles.Save();
        Start("28_mg_secret");
        Run("wait 60");
        // With puzzle 0 saved as solved, the scene opens on puzzle 1.
        Assert.False(Element("m_pazles[0]").visible);
        Assert.True(Element("m_pazles[1]").visible);
        Assert.Empty(errors);
    }

    [Fact]
    public void TowerListSceneUndoesItsPicksOnADecoyAndTenItemsOpenTheSmithy()
    {
        Start("18_ho");
        Give("20_sandpaper");
        Run("wait 10", "click tool_20_sandpaper", "click m_zoneApplySandpaper", "wait 60");
        Run("click m_itemsTrue[0]", "click m_itemsTrue[1]");
        Assert.Equal(Color.gray, TextColor(1));
        // A picked true item takes no more clicks until a decoy undoes the picks.
        Assert.True(Element("m_itemsTrue[0]").ignoreMouse);

        Run("click m_itemsFalse[0]");
        Assert.Equal(Color.white, TextColor(0));
        Assert.Equal(Color.white, TextColor(1));
        Assert.False(Element("m_itemsTrue[0]").ignoreMouse);

        for (int i = 0; i < 10; i++)
            Run("click m_itemsTrue[" + i + "]");
        Run("wait 30");
        Assert.True(GameState.Has("18_ho_part_solved"));
        Assert.Equal("18_entrance_tower", Scene.CurrentScene.name);
        Assert.Empty(errors);
    }

    [Fact]
    public void HatchMinigameIsSolvedByDraggingItsFiguresAlongTheirPaths()
    {
        Start("08_mg_hatch");
        Give("06_statuette").piecesFound = 2;
        Run("wait 10", "click tool_06_statuette", "click m_zoneApplyTables", "wait 30");
        // A figure keeps to its own paths: a rogue one has none from cell 1 to cell 8.
        Vector2 before = Element("m_items[1]").pos;
        // Dropping the figure on a cell its paths cannot reach must leave its position unchanged.
        Run("drag m_items[1] m_cells[8]", "wait 5");
        Assert.Equal(before, Element("m_items[1]").pos);

        // Each entry is item>cell, dragged in order with a short wait in between; the last move
        // completes the board.
        foreach (string move in "0>4 1>5 2>6 1>9 0>5 2>10 4>8 4>4 1>8 1>12 4>0 5>9 7>11 7>7 7>6 3>7 3>11 3>15 7>2 0>6 5>5 2>9 2>13 5>1 6>10 6>11 0>10 0>14 6>7 6>3".Split(' '))
        {
            string[] itemCell = move.Split('>');
            Run("drag m_items[" + itemCell[0] + "] m_cells[" + itemCell[1] + "]", "wait 5");
        }
        Run("wait 30");
        Assert.True(GameState.Has("08_mf_complit"));
        Assert.True(GameState.Has("08_mg_hatch_complete"));
        Assert.Equal("08_fisher_house", Scene.CurrentScene.name);
        Assert.Empty(errors);
    }
}

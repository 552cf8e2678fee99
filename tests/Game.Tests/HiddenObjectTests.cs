using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HiddenObjectTests : GameTest
{
    // The scene file's layout: blank art all sits at the origin, so each test spreads out what it clicks.
    static GameElement Place(string name, float x, float y)
    {
        GameElement e = Engine.objects.Last(o => o.name == name).GetComponent<GameElement>();
        e.transform.position = new Vector3(x, y, e.transform.position.z);
        return e;
    }

    static Color TextColor(int i)
    {
        return Engine.objects.Last(o => o.name == "m_texts[" + i + "]").GetComponent<TextMesh>().renderer.material.color;
    }

    static int Turns(GameObject piece)
    {
        return ((int)Mathf.Round(piece.GetComponent<Sprite>().angle / 90f) % 4 + 4) % 4;
    }

    [Fact]
    public void ListSceneCrossesOffFoundItemsResetsOnAWrongOneAndGivesItsReward()
    {
        Start("109_ho");
        Run("wait 5");
        for (int i = 0; i < 12; i++)
            Place("m_itemsTrue[" + i + "]", 150 + i * 140, 700);
        Place("m_itemsFalse[0]", 300, 450);
        Place("m_zoneFindKirka", 900, 500);

        Run("click m_itemsTrue[0]", "click m_itemsTrue[1]");
        Assert.Equal(Color.gray, TextColor(0));
        Assert.Equal(Color.white, TextColor(2));
        Assert.False(Place("m_itemsTrue[1]", 290, 700).visible);

        Run("click m_itemsFalse[0]");
        Assert.Equal(Color.white, TextColor(0));
        Assert.True(Place("m_itemsTrue[1]", 290, 700).visible);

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
    public void SymbolSceneFillsItsSlotsWithPiecesAndUsesTheWholeItem()
    {
        Start("01_ho");
        Run("wait 5");
        for (int i = 0; i < 8; i++)
            Place("m_slots[" + i + "]", 400 + i * 130, 80);
        for (int i = 0; i < 5; i++)
            Place("m_layerNeedles[" + i + "]", 200 + i * 150, 600);
        Place("m_applyNeedles", 1400, 500);
        SymbolHOPanel panel = GenericPanel<SymbolHOPanel>.instance;
        SymbolHOSlot slot = panel.slots[0];
        Assert.Equal("01_needle,01_keys,01_corkscrew_handle,01_pincers,01_box_handle,01_scissors,01_head",
            string.Join(",", panel.slots.Where(s => s.item != null).Select(s => s.item.name)));

        Run("click m_layerNeedles[0]", "click m_layerNeedles[1]", "wait 30");
        Assert.Equal("item_01_needle,piece_01_needle_1,piece_01_needle_2",
            string.Join(",", slot.GetComponentsInChildren<Sprite>().Skip(1).Select(s => s.name)));
        for (int i = 2; i < 5; i++)
            Run("click m_layerNeedles[" + i + "]");
        Run("wait 30");
        Assert.Equal("item_01_needle", string.Join(",", slot.GetComponentsInChildren<Sprite>().Skip(1).Select(s => s.name)));

        Run("click m_slots[0]", "click m_applyNeedles", "wait 10");
        Assert.True(GameState.Has("01_ho_needles_used"));
        Assert.Equal("01_keys", panel.slots[0].item.name);
        Assert.True(Place("m_layerCorkscrewHandle[0]", 700, 300).visible);
        Assert.Empty(errors);
    }

    [Fact]
    public void MinigameTurnsAPieceAQuarterAClickAndTheSolvedBoardCompletesIt()
    {
        Start("28_mg_secret");
        Run("wait 5");
        GameObject[] pieces = Engine.objects.Where(o => o.name.StartsWith("m_pieces[")).ToArray();
        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i].name = "piece" + i;
            Place("piece" + i, 200 + i * 250, 600);
        }
        int before = Turns(pieces[0]);
        Run("click piece0", "wait 10");
        Assert.Equal((before + 1) % 4, Turns(pieces[0]));

        for (int i = 0; i < pieces.Length; i++)
        {
            while (Turns(pieces[i]) != 0)
                Run("click piece" + i, "wait 10");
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
        Start("28_mg_secret");
        Run("wait 5");
        Place("m_skipButton", 1700, 100);
        Run("click m_skipButton", "wait 5");
        Assert.Equal("28_mg_secret", App.screenStack.Top().name);

        Run("wait " + (int)(MinigamePanel.s_skipCooldownTime * 30), "click m_skipButton", "wait 5");
        Assert.Equal("yesno_dialog", App.screenStack.Top().name);
        Place("m_btnOk", 800, 400);
        Run("click m_btnOk", "wait 5");
        Assert.True(GameState.Has("28_mg_secret_complete"));
        Assert.True(Tools.Have("28_perfocard"));
        Assert.Equal("tool_found_screen", App.screenStack.Top().name);
        Assert.Empty(errors);
    }

    // A hidden-object level as the code expects one: it names its tool and its way back, and lists its items as it starts.
    class TestHOScene : HiddenObjectScene
    {
        public override void Awake() { base.Awake(); m_returnLocationID = "109_elevator"; m_targetToolID = "109_mine_pick"; }
        public override void Start() { base.Start(); PrepareTaskList(3, new List<string>()); StoreTaskList(); TaskListGenerated(); }
    }

    [Fact]
    public void HiddenObjectSceneCrossesOffFoundItemsPunishesQuickMisclicksAndGivesItsTool()
    {
        Start("109_elevator");
        Run("wait 5");
        // The level's root and its items, built inactive as a scene file is, then woken by the engine.
        string[] items = { "cup", "key", "lamp" };
        GameObject root = new GameObject("test_ho");
        root.SetActive(false);
        root.AddComponent<TestHOScene>();
        for (int i = 0; i < items.Length; i++)
        {
            HOItem item = new GameObject(items[i]).AddComponent<HOItem>();
            item.transform.parent = root.transform;
            item.transform.position = new Vector3(300 + i * 300, 500, 0);
            item.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        }
        root.SetActive(true);
        Run("wait 5");
        Assert.Equal("test_ho", App.screenStack.Top().name);
        Assert.True(HiddenObjectPanel.visible);
        Assert.Equal("cup,key,lamp", string.Join(",", items.Select(n => HiddenObjectPanel.GetTaskDestription(n).text)));
        System.Func<string, bool> crossedOff = n => HiddenObjectPanel.GetTaskDestription(n).renderer.material.color == Color.gray;

        Run("click cup", "wait 75");
        Assert.True(crossedOff("cup"));
        Assert.False(crossedOff("key"));
        Assert.False(Place("cup", 300, 500).visible);

        // Two misclicks are let go; a third within half a second blocks every click for 2.5 s.
        Run("click 640 200", "click 640 200", "click key", "wait 75");
        Assert.True(crossedOff("key"));
        Run("click 640 200", "click 640 200", "click 640 200", "click lamp", "wait 75");
        Assert.False(crossedOff("lamp"));
        Run("click lamp", "wait 75");
        Assert.True(GameState.Has("test_ho[lamp]fnd"));
        Assert.True(Tools.Have("109_mine_pick"));
        Assert.Equal("tool_found_screen", App.screenStack.Top().name);
        Assert.Empty(errors);
    }

    // A serialized value as the scene file holds it.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    [Fact]
    public void SequencePasswordTakesTheRightOrderAndOnlyReportsAWrongStep()
    {
        Start("109_elevator");
        Run("wait 5");
        GameObject root = new GameObject("lock");
        root.SetActive(false);
        root.transform.parent = App.screenStack.Top().transform;
        SequencePassword password = root.AddComponent<SequencePassword>();
        SequencePasswordElement[] elements = new SequencePasswordElement[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject digit = new GameObject("digit" + i);
            digit.transform.parent = root.transform;
            digit.transform.position = new Vector3(600 + i * 300, 600, -50);
            digit.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
            elements[i] = digit.AddComponent<SequencePasswordElement>();
            Set(elements[i], "m_selfElement", digit.AddComponent<ActiveZone>());
            Set(elements[i], "m_prev", i > 0 ? elements[i - 1] : null);
            Set(elements[i], "m_isStartElement", i == 0);
            Set(elements[i], "m_isFinalElement", i == 2);
        }
        Set(password, "m_elements", elements);
        root.SetActive(true);
        Run("wait 2");
        List<string> wrong = new List<string>();
        foreach (SequencePasswordElement e in elements)
            e.OnError = r => wrong.Add(r.name);
        int finished = 0;
        password.OnFinish = p => finished++;

        // A step out of order only raises OnError: the steps already done stay done (a level resets them itself).
        Run("click digit0", "click digit2", "wait 2");
        Assert.Equal("digit2", string.Join(",", wrong));
        Assert.True(elements[0].Done);
        Assert.False(elements[2].Done);
        Assert.False(password.Done);

        Run("click digit1", "click digit2", "wait 2");
        Assert.Equal(1, finished);
        Assert.True(GameState.Has("109_elevator_lock_pass_done"));
        Assert.Empty(errors);
    }
}

/*
 * Drives the engine's building blocks on a freshly started game: timed actions, click picking,
 * inherited opacity, compositions and key animation, profile saving across a restart, sounds,
 * music volume, the purchase answer, tasks and the screen stack. Each test calls Start, advances
 * time and input through Run, and then asserts on the objects it built.
 */
using System.Collections.Generic;
using System.IO;
using Actions;
using LevelBase;
using UnityEngine;
using Xunit;

public class FrameworkTests : GameTest
{
    /// <summary>
    /// Builds a 200 by 200 sprite from the test texture "test/" plus its name and places it at the
    /// given position; the click and opacity tests use it.
    /// </summary>
    static Sprite MakeSprite(string name, Vector3 position)
    {
        Sprite sprite = Sprite.Create(name, null, WebPTexturesCache.GetTexture("test/" + name), new Vector2(200, 200));
        sprite.transform.position = position;
        return sprite;
    }

    [Fact]
    public void ActionSequenceRunsItsStepsInOrderAndCallsBackOnce()
    {
        Start();
        List<string> calls = new List<string>();
        int ticks = 0;
        GameContainer element = new GameObject("mover").AddComponent<GameContainer>();
        // CallFunc runs between the two moves, so it records x exactly once, at 100. The final
        // position adds MoveBy's 50 on y to MoveTo's target.
        element.RunAction(Sequence.Create(MoveTo.Create(0.5f, new Vector3(100, 0, 0)),
            CallFunc.Create(() => calls.Add("moved to " + element.transform.position.x)),
            MoveBy.Create(0.5f, new Vector3(0, 50, 0))));
        // Repeat with -1 runs until it is removed, ticking every 0.1 s alongside the sequence on
        // the same element.
        Actions.Action endless = element.RunAction(Repeat.Create(Sequence.Create(Nop.Create(0.1f), CallFunc.Create(() => ticks++)), -1));
        // At 30 wait steps a second, the rate the skip test's seconds-times-30 wait assumes, 45
        // steps are 1.5 s. That is about 15 ticks, and the sequence's 1 s is over by then; the ten
        // steps after removal must add none.
        Run("wait 45");
        element.actionManager.RemoveAction(endless);
        int ticksWhenRemoved = ticks;
        Run("wait 10");

        Assert.Equal(new List<string> { "moved to 100" }, calls);
        Assert.Equal(new Vector3(100, 50, 0), element.transform.position);
        Assert.InRange(ticksWhenRemoved, 13, 15);
        Assert.Equal(ticksWhenRemoved, ticks);
    }

    [Fact]
    public void AClickReachesOnlyTheFrontmostShownElement()
    {
        Start();
        List<string> clicks = new List<string>();
        Sprite back = MakeSprite("back", new Vector3(960, 540, 0));
        Sprite front = MakeSprite("front", new Vector3(960, 540, -10));
        back.onMouseClick += r => clicks.Add("back");
        front.onMouseClick += r => clicks.Add("front");
        // Click coordinates are two thirds of the 1920x1080 view, so 640, 360 hits both sprites at
        // 960, 540. Front, at z -10, takes the first click. Once it ignores the mouse, the next
        // click falls through to back, and hidden back takes none, which gives exactly front,
        // back.
        Run("wait 2", "click 640 360");
        front.ignoreMouse = true;
        Run("click 640 360");
        back.Hide();
        Run("click 640 360");

        Assert.Equal(new List<string> { "front", "back" }, clicks);
    }

    [Fact]
    public void ParentOpacityReachesTheChildren()
    {
        Start();
        GameContainer parent = new GameObject("parent").AddComponent<GameContainer>();
        Sprite child = MakeSprite("child", Vector3.zero);
        child.transform.parent = parent.transform;
        // Opacities multiply down the hierarchy: 0.5 on the parent times 0.5 on the child gives
        // alpha 0.25.
        parent.opacity = 0.5f;
        child.opacity = 0.5f;
        Run("wait 1");

        Assert.Equal(0.25f, child.renderer.material.color.a, 3);
    }

    [Fact]
    public void CompositionFinishesOnceOrLoopsWhenCyclicAndItsKeysInterpolate()
    {
        Start();
        int finished = 0, looped = 0;
        CompositionSequence once = CompositionSequence.Create();
        once.manualUpdate = false;
        once.onFinish += s => finished++;
        once.Play();
        CompositionSequence cyclic = CompositionSequence.Create();
        cyclic.manualUpdate = false;
        cyclic.duration = 0.2f;
        // A cyclic composition starts over instead of finishing. Over its 0.2 s loops onFinish
        // must stay at zero, while the one-shot raises it exactly once.
        cyclic.cyclic = true;
        cyclic.onFinish += s => looped++;
        cyclic.Play();
        GameContainer moved = new GameObject("moved").AddComponent<GameContainer>();
        Animator animator = moved.gameObject.AddComponent<Animator>();
        // The keys go from (0, 0) at time 0 to (300, 60) at time 1. Wait 15 is half a second at 30
        // steps a second, which gives (150, 30), checked to whole units.
        animator.SetKey(Animator.Trace.Position, 0f, new Vector2(0, 0));
        animator.SetKey(Animator.Trace.Position, 1f, new Vector2(300, 60));
        animator.Play();
        Run("wait 15");

        Assert.Equal(1, finished);
        Assert.Equal(0, looped);
        Assert.Equal(150f, moved.pos.x, 0);
        Assert.Equal(30f, moved.pos.y, 0);
    }

    [Fact]
    public void AProfileKeepsItsProgressAcrossARestartAndACorruptOneIsReported()
    {
        Start();
        Profiles.AddProfile("Anna", true);
        GameState.Set("door_open", true);
        // SetIfNot writes only a key that is absent and reports whether it wrote, so the second
        // call returns false and visits stays 3.
        Assert.True(GameState.SetIfNot("visits", 3));
        Assert.False(GameState.SetIfNot("visits", 4));
        Tools.Add(new List<string>(Tools.Registered().Keys)[0]);
        string tool = Tools.GetAllAliveNames()[0];
        Profiles.Save();
        Engine.Reset();
        // A truncated file, listed in profiles.xml, makes one unreadable profile beside Anna's.
        // Loading must report it in corruptProfiles and still restore Anna as current, with her
        // state and her tool.
        File.WriteAllText(Path.Combine(dataDir, "profiles", "Broken.xml"), "<profile");
        File.WriteAllText(Path.Combine(dataDir, "profiles.xml"),
            File.ReadAllText(Path.Combine(dataDir, "profiles.xml")).Replace("</profiles>", "<profile name=\"Broken\" /></profiles>"));

        Start();

        Assert.Equal("Anna", Profiles.current.name);
        Assert.True((bool)GameState.Get("door_open"));
        Assert.Equal(3, GameState.Get("visits"));
        Assert.True(Tools.Have(tool));
        Assert.Contains("Broken", Profiles.corruptProfiles);
    }

    [Fact]
    public void ALoopingSoundPlaysUntilStoppedAndAOneShotEndsByItself()
    {
        Start();
        AudioItem loop = AudioSystem.PlaySound("common/loop", true);
        AudioItem once = AudioSystem.PlaySound("common/click");
        Run("wait 5");
        Assert.True(loop.isPlaying);
        // The one-shot may already be destroyed when checked, hence the null check before
        // isPlaying.
        Assert.False(once != null && once.isPlaying);
        AudioSystem.StopSound("common/loop");
        Run("wait 1");
        Assert.False(loop != null && loop.isPlaying);
    }

    [Fact]
    public void AMusicVolumeFromTheOptionsReachesThePlayingMusic()
    {
        Start();
        Profiles.AddProfile("Anna", true);
        AudioSystem.PlayMusic("track_main_menu");
        Profiles.current.options.musicVolume = 0.3f;
        Profiles.ApplyCurrent();
        Run("wait 2");

        Assert.Equal(0.3f, AudioSystem.Instance.currentMusic.GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void APurchaseIsAnsweredUnpaid()
    {
        Start();
        IAPDelegate iap = Object.FindObjectOfType<IAPDelegate>();
        List<TransactionResult> results = new List<TransactionResult>();
        iap.onTransactionComplete += (type, result) => results.Add(result);
        iap.PurchaseProduct(App.PurchaseName);
        Run("wait 2");

        Assert.Equal(new List<TransactionResult> { TransactionResult.FAILED }, results);
        Assert.False(new OnePF.Inventory(new OnePF.Purchase[0]).HasPurchase(App.PurchaseName));
    }

    [Fact]
    public void ATaskCompletesOnceAndItsParentWithTheLastSubtask()
    {
        Start();
        int raised = 0, parentRaised = 0;
        Task parent = new Task("test_parent");
        parent.onComplete += t => parentRaised++;
        Task first = new Task("test_first"), second = new Task("test_second");
        first.onComplete += t => raised++;
        parent.AddSubtask(first);
        parent.AddSubtask(second);
        // Setting complete to true a second time raises onComplete no more, and the parent stays
        // open until its last subtask is done.
        first.complete = true;
        first.complete = true;
        Assert.Equal(1, raised);
        Assert.False(parent.complete);
        second.complete = true;

        Assert.True(parent.complete);
        Assert.Equal(1, parentRaised);
        Assert.True(GameState.Has("test_first"));
    }

    [Fact]
    public void APushedScreenFreezesTheOneUnderItUntilPopped()
    {
        Start();
        Screen under = new GameObject("under").AddComponent<Screen>();
        Run("wait 1");
        Screen over = new GameObject("over").AddComponent<Screen>();
        Run("wait 1");
        Assert.True(under.frozen);
        Assert.Same(over, App.screenStack.Top());
        App.screenStack.Pop(over);
        Run("wait 10");

        Assert.False(under.frozen);
        Assert.Same(under, App.screenStack.Top());
        // Pop destroys the screen. Unity's overloaded == reports a destroyed object as null, which
        // a plain reference check would not.
        Assert.True(over == null);
    }
}

/*
 * Runs a hidden-object scene built as a chain of item uses. Each correct item plays an animation
 * and reveals the object that the next step needs, and the chain ends with a statuette piece that
 * sends the player back to the fisher house. Awake puts every piece into its unsolved look. Start
 * restores solved steps from GameState through ValidateLayers, then sets up the tips, the
 * statuette trigger and the seven item callbacks. Each Use method stores a flag that
 * ValidateLayers reads on a later visit, so the flag strings in the two places must match exactly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_08_ho : SymbolHOScene
{
    private List<string> randomMusic = new List<string> { "track105", "track102" };
    
    [SerializeField]
    private CompositionSequence m_animLampFiring;
    [SerializeField]
    private CompositionSequence m_animLampIdle;
    [SerializeField]
    private CompositionSequence m_animChestOpen;
    [SerializeField]
    private CompositionSequence m_animCoverOpen;
    [SerializeField]
    private CompositionSequence m_animGateOpen;
    [SerializeField]
    private CompositionSequence m_animBoatOpen;
    [SerializeField]
    private CompositionSequence m_animRobotFire;
    [SerializeField]
    private CompositionSequence m_animWheel;
    [SerializeField]
    private CompositionSequence m_animLoco;
    [SerializeField]
    private Sprite m_layerSaber;
    [SerializeField]
    private Sprite m_layerStar;
    [SerializeField]
    private Sprite m_layerFlag;
    [SerializeField]
    private List<GameContainer> m_layerSailorsInstalled;
    [SerializeField]
    private GameContainer m_layerGun;
    [SerializeField]
    private Sprite m_layerWheel;
    [SerializeField]
    private Sprite m_layerMouse;
    [SerializeField]
    private List<Sprite> m_hoMatches;
    [SerializeField]
    private List<Sprite> m_hoSaber;
    [SerializeField]
    private List<Sprite> m_hoStar;
    [SerializeField]
    private List<Sprite> m_hoFlag;
    [SerializeField]
    private List<Sprite> m_hoSailor;
    [SerializeField]
    private List<Sprite> m_hoGun;
    [SerializeField]
    private List<Sprite> m_hoWheel;
    [SerializeField]
    private ActiveZone m_zoneApplyMatches;
    [SerializeField]
    private ActiveZone m_zoneApplySaber;
    [SerializeField]
    private ActiveZone m_zoneApplyStar;
    [SerializeField]
    private ActiveZone m_zoneApplyFlag;
    [SerializeField]
    private ActiveZone m_zoneApplySailors;
    [SerializeField]
    private ActiveZone m_zoneApplyGun;
    [SerializeField]
    private ActiveZone m_zoneApplyWheel;
    [SerializeField]
    private ActiveZone m_zoneFindStatouette;
    [SerializeField]
    private ActiveZone m_zonePortalBack;

    public override void Awake()
    {
        base.Awake();

        // The return location and the back portal both point at the fisher house, which is also
        // the level the statuette trigger loads when the scene is finished.
        m_returnLocationID = "08_fisher_house";
        CreateLevelLink(m_zonePortalBack, "08_fisher_house", Cursor.Type.MoveDown);

        m_animLampFiring.StopAndHide();
        m_animLampIdle.StopAndHide();
        // The sailor list needs at least four entries because indices 2 and 3 are used. This one
        // stays hidden until the lamp step finishes.
        m_hoSailor[2].Hide();

        // Each group below pairs a step's animation with the object it reveals and the layer it
        // installs. The animation is stopped so it waits for its item, and the rewards start
        // hidden.
        m_animCoverOpen.Stop();
        m_hoFlag[0].Hide();
        m_layerStar.Hide();

        m_animChestOpen.Stop();
        m_hoStar[0].Hide();
        m_layerSaber.Hide();

        m_animGateOpen.Stop();
        m_hoSailor[3].Hide();
        m_layerFlag.Hide();

        m_animBoatOpen.Stop();
        m_hoGun[0].Hide();
        foreach (var sailorInstalled in m_layerSailorsInstalled)
        {
            sailorInstalled.Hide();
        }

        m_animRobotFire.Stop();
        m_layerGun.Hide();
        m_hoWheel[0].Hide();

        m_animLoco.Stop();
        m_layerWheel.Hide();

        // The statuette zone stays hidden until the locomotive animation ends, or until
        // ValidateLayers finds the wheel flag.
        m_zoneFindStatouette.Hide();
    }

    public override void Start()
    {
        base.Start();
        
        AudioSystem.PlayMusic("track103", randomMusic);

        // Solved steps are restored before the tips and item callbacks are registered, so a
        // revisit starts from the saved progress.
        ValidateLayers();

        // Each apply zone shows its own hint when clicked. The matching Use method hides the zone
        // once its item is accepted.
        ShowTipOnClick(this.m_zoneApplyMatches, new[] { "08_ho_lamp_click" });
        ShowTipOnClick(this.m_zoneApplySaber, new[] { "08_ho_pirate_click" });
        ShowTipOnClick(this.m_zoneApplyGun, new[] { "08_ho_no_gun" });
        ShowTipOnClick(this.m_zoneApplyFlag, new[] { "08_ho_no_flag" });
        ShowTipOnClick(this.m_zoneApplySailors, new[] { "08_ho_ship_click" });
        ShowTipOnClick(this.m_zoneApplyStar, new[] { "08_ho_slot_click" });
        ShowTipOnClick(this.m_zoneApplyWheel, new[] { "08_ho_loco_click" });

        AddTriggerTask(this.m_zoneFindStatouette, delegate(Task task)
        {
            m_zoneFindStatouette.Hide();
            m_layerMouse.Hide();

            // A statuette tool that is already held is reused rather than added again. The
            // increment below therefore adds to any pieces that tool already counts.
            Tool statouetteTool = (!Tools.Have("06_statuette")) ? Tools.Add("06_statuette") : Tools.Get("06_statuette");

            // The completion flag and the piece are set before the found screen appears, so
            // leaving mid-screen still counts the scene as done and keeps the piece.
            GameState.Set("08_ho_complete");
            statouetteTool.piecesFound++;
            ToolFoundScreen.Show(statouetteTool, delegate(ToolFoundScreen finish)
            {
                // The inventory is reloaded to show the piece once the found screen is dismissed.
                InventoryPanel.Reload(true);
                // The 0.4-second timer delays the level change slightly after the found screen
                // closes.
                AddTimer(0.4f, delegate (Timer t)
                {
                    App.LoadLevel("08_fisher_house");
                });
            });
        }, new Cursor.Type?(Cursor.Type.HandAnimated));

        // Each call ties an inventory tool id to its sprite list, the zone where it is applied,
        // and the callback that receives whether the use was right plus an index.
        RegisterItem("08_matches", this.m_hoMatches, this.m_zoneApplyMatches, new Action<bool, int>(UseMatches));
        RegisterItem("08_saber", this.m_hoSaber, this.m_zoneApplySaber, new Action<bool, int>(UseSaber));
        RegisterItem("08_star", this.m_hoStar, this.m_zoneApplyStar, new Action<bool, int>(UseStar));
        RegisterItem("08_flag", this.m_hoFlag, this.m_zoneApplyFlag, new Action<bool, int>(UseFlag));
        RegisterItem("08_sailors", this.m_hoSailor, this.m_zoneApplySailors, new Action<bool, int>(UseSailors));
        RegisterItem("08_gun", this.m_hoGun, this.m_zoneApplyGun, new Action<bool, int>(UseGun));
        RegisterItem("08_wheel", this.m_hoWheel, this.m_zoneApplyWheel, new Action<bool, int>(UseWheel));
        
        // This is set last, once restored state, tips and every item callback are in place.
        readyToPlay = true;
    }

    /// <summary>
    /// In the lamp step the flag is stored first, then the firing animation plays. Any wrong item
    /// here or in the other Use methods shows the next wrong-use tip.
    /// </summary>
    private void UseMatches(bool rightUse, int index)
    {
        if (rightUse)
        {
            GameState.Set("08_ho_matches_used");
            this.m_zoneApplyMatches.Hide();
            this.m_animLampFiring.ShowAndPlay();
            AudioSystem.PlaySound("08/ho/apply_match");
            // The lamp switches to its idle loop and sailor index 2 appears only after firing
            // ends. ValidateLayers goes straight to the idle loop for a restored scene.
            this.m_animLampFiring.onFinish += delegate(CompositionSequence finish)
            {
                this.m_hoSailor[2].Show();
                this.m_animLampFiring.StopAndHide();
                this.m_animLampIdle.ShowAndPlay();
            };
        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
    }

    /// <summary>
    /// The saber installs its layer and opens the chest, which reveals the first star for the star
    /// step.
    /// </summary>
    private void UseSaber(bool rightUse, int index)
    {
        if (rightUse)
        {
            this.m_zoneApplySaber.Hide();
            GameState.Set("08_ho_saber_used");
            this.m_layerSaber.Show();
            AudioSystem.PlaySound("08/ho/apply_saber");
            AudioSystem.PlaySound("08/ho/open_chest");
            this.m_hoStar[0].Show();
            this.m_animChestOpen.Play();
        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
    }

    /// <summary>
    /// The star installs its layer and opens the cover, which reveals the first flag for the flag
    /// step.
    /// </summary>
    private void UseStar(bool rightUse, int index)
    {
        if (rightUse)
        {
            this.m_zoneApplyStar.Hide();
            GameState.Set("08_ho_star_used");
            this.m_layerStar.Show();
            this.m_hoFlag[0].Show();
            AudioSystem.PlaySound("08/ho/apply_star");
            this.m_animCoverOpen.Play();
        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
    }

    /// <summary>
    /// The flag installs its layer and opens the gate, which reveals sailor index 3.
    /// </summary>
    private void UseFlag(bool rightUse, int index)
    {
        if (rightUse)
        {
            this.m_zoneApplyFlag.Hide();
            GameState.Set("08_ho_flag_used");
            this.m_layerFlag.Show();
            this.m_hoSailor[3].Show();
            AudioSystem.PlaySound("08/ho/apply_flag");
            this.m_animGateOpen.Play();
        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
    }

    /// <summary>
    /// Every installed-sailor container is shown, and the opening boat reveals the first gun.
    /// </summary>
    private void UseSailors(bool rightUse, int index)
    {
        if (rightUse)
        {
            GameState.Set("08_ho_sailors_used");
            this.m_zoneApplySailors.Hide();
            this.m_hoGun[0].Show();
            foreach (var sailorInstalled in this.m_layerSailorsInstalled)
            {
                sailorInstalled.Show();
            }
            AudioSystem.PlaySound("08/ho/apply_sailors");
            this.m_animBoatOpen.Play();
        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
    }

    private void UseGun(bool rightUse, int index)
    {
        if (rightUse)
        {
            GameState.Set("08_ho_gun_used");
            this.m_zoneApplyGun.Hide();
            this.m_layerGun.Show();
            AudioSystem.PlaySound("08/ho/fire_gun");
            this.m_animRobotFire.Play();
            // When the robot's shot ends, the wheel animation is hidden and the static wheel
            // object is shown. ValidateLayers repeats both of these directly because no animation
            // runs on restore.
            this.m_animRobotFire.onFinish += delegate(CompositionSequence finish)
            {
                this.m_animWheel.StopAndHide();
                this.m_hoWheel[0].Show();
            };
        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
    }

    private void UseWheel(bool rightUse, int index)
    {
        if (rightUse)
        {
            // This key uses a capital W, and ValidateLayers checks the same spelling. Changing
            // only one of them would leave a solved wheel step unrestored.
            GameState.Set("08_ho_Wheel_used");
            this.m_zoneApplyWheel.Hide();
            this.m_layerWheel.Show();
            AudioSystem.PlaySound("08/ho/apply_wheel");
            this.m_animLoco.Play();
            AudioSystem.PlaySound("08/ho/train");
            // The train sound started above stops only when the locomotive finishes, which is also
            // when the statuette becomes findable.
            this.m_animLoco.onFinish += delegate(CompositionSequence finish)
            {
                AudioSystem.StopSound("08/ho/train");
                this.m_zoneFindStatouette.Show();
            };
        }
        else
        {
            ShowTip(m_wrongTipInfo.GetNext());
        }
    }

    /// <summary>
    /// Rebuilds solved steps from GameState flags. Each flag is checked on its own, so any mix of
    /// solved steps is restored. Each block reproduces the end state of its Use method without
    /// playing sounds or waiting for animations.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();

        if (GameState.Has("08_ho_matches_used"))
        {
            this.m_zoneApplyMatches.Hide();
            this.m_hoSailor[2].Show();
            // The lamp goes straight to its idle loop instead of replaying the firing animation.
            this.m_animLampIdle.ShowAndPlay();
        }
        if (GameState.Has("08_ho_saber_used"))
        {
            this.m_zoneApplySaber.Hide();
            this.m_layerSaber.Show();
            this.m_hoStar[0].Show();
            this.m_animChestOpen.Rewind();
            this.m_animChestOpen.Rewind(true);
        }
        if (GameState.Has("08_ho_star_used"))
        {
            this.m_zoneApplyStar.Hide();
            this.m_layerStar.Show();
            this.m_hoFlag[0].Show();
            this.m_animCoverOpen.Rewind();
            this.m_animCoverOpen.Rewind(true);
        }
        if (GameState.Has("08_ho_flag_used"))
        {
            this.m_zoneApplyFlag.Hide();
            this.m_layerFlag.Show();
            this.m_hoSailor[3].Show();
            this.m_animGateOpen.Rewind(true);
        }
        if (GameState.Has("08_ho_sailors_used"))
        {
            this.m_zoneApplySailors.Hide();
            this.m_hoGun[0].Show();
            foreach (var sailorInstalled in m_layerSailorsInstalled)
            {
                sailorInstalled.Show();
            }
            this.m_animBoatOpen.Rewind();
            this.m_animBoatOpen.Rewind(true);
        }
        if (GameState.Has("08_ho_gun_used"))
        {
            this.m_zoneApplyGun.Hide();
            this.m_layerGun.Show();
            this.m_animRobotFire.Rewind(true);
            this.m_animWheel.StopAndHide();
            m_hoWheel[0].Show();

        }
        // Restoring the wheel step shows the statuette zone right away, so the statuette can still
        // be collected on a later visit.
        if (GameState.Has("08_ho_Wheel_used"))
        {
            this.m_zoneApplyWheel.Hide();
            this.m_animLoco.Rewind();
            this.m_animLoco.Rewind(true);
            this.m_zoneFindStatouette.Show();
        }
    }
}

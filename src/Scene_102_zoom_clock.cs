/*
 * Clock puzzle with four digit plates. The handle opens the clock door, and the hoover then clears
 * the mechanism and reveals the plates. Each click on a plate advances its digit through 0 to 9
 * with an animation, and half a second later CheckWin compares all four indices to 1, 0, 0, 0. On
 * a match it sets the flags that open the cashbox in the port and door scenes. The digit index
 * fields are the state shared by Start, PlateChange and CheckWin, and each one picks a texture
 * from m_digits.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_102_zoom_clock : ZoomSceneWide
{
    /// <summary>
    /// The port's ValidateLayers reads both keys to swap the panel and time sprites.
    /// </summary>
    public const string GS_CLOCK_CORRECT = "102_port_clock_correct";
    public const string GS_CLOCK_OPENED = "102_port_clock_opened";

    [SerializeField] ActiveZone m_zoneUseHandle,
                                m_zoneUseHoover,
                                m_zoneBrokenClock,
                                m_zonePlate1,
                                m_zonePlate2,
                                m_zonePlate3,
                                m_zonePlate4;
    [SerializeField] CompositionSequence m_lock2,
                                         m_open1,
                                         m_motor14,
                                         m_animPlate1,
                                         m_animPlate2,
                                         m_animPlate3,
                                         m_animPlate4;
    [SerializeField] Sprite m_layerDigit1,
                            m_layerDigit2,
                            m_layerDigit3,
                            m_layerDigit4;
    /// <summary>
    /// Indexed by digit value 0 to 9, so it needs at least ten textures in order.
    /// </summary>
    [SerializeField] List<Texture> m_digits;

    /// <summary>
    /// The display starts at 2, 1, 4, 7; Start applies these indices to the sprites.
    /// </summary>
    int digit_1_index = 2;
    int digit_2_index = 1;
    int digit_3_index = 4;
    int digit_4_index = 7;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("start_102_zoom_cloc");
        // The hoover zone, the plates and the broken-clock tip stay hidden until the handle and
        // hoover tasks reveal them.
        m_zoneUseHoover.Hide();
        m_motor14.Stop();
        m_open1.Stop();
        m_animPlate1.Stop();
        m_animPlate2.Stop();
        m_animPlate3.Stop();
        m_animPlate4.Stop();
        m_zonePlate1.Hide();
        m_zonePlate2.Hide();
        m_zonePlate3.Hide();
        m_zonePlate4.Hide();
        m_zoneBrokenClock.Hide();
    }

    public override void Start()
    {
        base.Start();
        m_layerDigit1.texture = m_digits[digit_1_index];
        m_layerDigit2.texture = m_digits[digit_2_index];
        m_layerDigit3.texture = m_digits[digit_3_index];
        m_layerDigit4.texture = m_digits[digit_4_index];

        GlobalHint.RegisterMiniQuestInfo(name, m_zonePlate2.name, "mq_102_need_to_set_clock", true);
        ShowTipOnClick(m_zoneBrokenClock, "102_clock_is_broken");
        ShowTipOnClick(m_zoneUseHandle, "102_clock_need_handle");
        // The opened flags are set before the branch, so they exist even if the door animation
        // never finishes; "102_zoom_clock_door_opened" hides the handle pick zone in the door
        // zoom.
        AddApplyToolTask("102_door_handle", m_zoneUseHandle, (task) => {
            m_zoneUseHandle.Hide();
            GameState.SetIfNot(GS_CLOCK_OPENED);
            GameState.Set("102_zoom_clock_door_opened");
            m_zoneBrokenClock.Show();
            if (!task.complete) {
                AudioSystem.PlaySound("102/102_open_clock");
                m_open1.Play();
                m_open1.onFinish += (CompositionSequence fin) => {
                    m_zoneUseHoover.Show();
                    GameState.SetIfNot(GS_CLOCK_OPENED);
                };
                
            } else {
                m_open1.Rewind(true);
                m_zoneUseHoover.Show();
                GameState.SetIfNot(GS_CLOCK_OPENED);
            }
        } );

        ShowTipOnClick(m_zoneUseHoover, "102_clock_need_hoover");
        // Sets the set-the-clock hint on, then reveals the four plates after the motor animation,
        // or at once when task.complete is true.
        AddApplyToolTask("102_hoover", m_zoneUseHoover, (task) => {
            m_zoneUseHoover.Hide();
            m_zoneBrokenClock.Hide();
            if (!task.complete) {
                GameState.Set("mq_102_need_to_set_clock", true);
                AudioSystem.PlaySound("102/102_vacuum_cleaner");
                 m_motor14.Play();
                m_motor14.onFinish += (CompositionSequence fin) => {
                    m_zonePlate1.Show();
                    m_zonePlate2.Show();
                    m_zonePlate3.Show();
                    m_zonePlate4.Show();
                };
            } else {
                m_motor14.Rewind(true);
                m_zonePlate1.Show();
                m_zonePlate2.Show();
                m_zonePlate3.Show();
                m_zonePlate4.Show();
            }
        } ); 

        // One handler serves all four plates and picks the plate by zone name, so a click on a
        // zone whose name matches no case changes nothing, but CheckWin still runs.
        m_zonePlate1.onMouseClick += PlateChange;
        m_zonePlate2.onMouseClick += PlateChange;
        m_zonePlate3.onMouseClick += PlateChange;
        m_zonePlate4.onMouseClick += PlateChange;

    }

    private void PlateChange(MouseResponder plate) {
        switch(plate.name){
            case "zone_plate_1":
            // Wraps around, so 9 plus one gives 10, which is reset to 0.
            digit_1_index++;
            if (digit_1_index > 9) {
                digit_1_index = 0;
            }
            m_layerDigit1.Hide();
            // The animation is rewound to its start so repeated clicks replay it; the digit stays
            // hidden until onFinish applies the new texture.
            m_animPlate1.Rewind(false);
            m_animPlate1.Play();
            AudioSystem.PlaySound("102/102_clokc_fig");
            m_animPlate1.onFinish += (CompositionSequence finish) => {
                m_layerDigit1.texture = m_digits[digit_1_index];
                m_layerDigit1.Show();
            };            
            break;
            case "zone_plate_2":
            digit_2_index++;
            if (digit_2_index > 9) {
                digit_2_index = 0;
            }
            m_layerDigit2.Hide();
            m_animPlate2.Rewind(false);
            m_animPlate2.Play();
            AudioSystem.PlaySound("102/102_clokc_fig");
            m_animPlate2.onFinish += (CompositionSequence finish) => {
                m_layerDigit2.texture = m_digits[digit_2_index];
                m_layerDigit2.Show();
            };     
            break;
            case "zone_plate_3":
            digit_3_index++;
            if (digit_3_index > 9) {
                digit_3_index = 0;
            }
            m_layerDigit3.Hide();
            m_animPlate3.Rewind(false);
            m_animPlate3.Play();
            AudioSystem.PlaySound("102/102_clokc_fig");
            m_animPlate3.onFinish += (CompositionSequence finish) => {
                m_layerDigit3.texture = m_digits[digit_3_index];
                m_layerDigit3.Show();
            };     
            break;
            case "zone_plate_4":
            digit_4_index++;
            if (digit_4_index > 9) {
                digit_4_index = 0;
            }
            m_layerDigit4.Hide();
            m_animPlate4.Rewind(false);
            m_animPlate4.Play();
            AudioSystem.PlaySound("102/102_clokc_fig");
            m_animPlate4.onFinish += (CompositionSequence finish) => {
                m_layerDigit4.texture = m_digits[digit_4_index];
                m_layerDigit4.Show();
            };     
            break;
        }
        // The check is delayed 0.5 s and runs after any plate click.
        AddTimer(0.5f, t => {
            CheckWin();
        });
    }
    private void CheckWin() {
        // From the start 2, 1, 4, 7, reaching the target takes 9 clicks on plate 1 (2 through 9,
        // then 0, then 1), 9 on plate 2, 6 on plate 3 and 3 on plate 4.
        if (digit_1_index == 1 && digit_2_index == 0 && digit_3_index == 0 && digit_4_index == 0) {
            GameState.SetIfNot(GS_CLOCK_CORRECT);
            // This key equals the door zoom's GS_CAHSBOX_DOOR_OPENED and triggers the cashbox
            // animation in the port; the hint is switched off at the same time.
            GameState.Set("102_port_cashbox_open");
            GameState.Set("mq_102_need_to_set_clock",false);
            Disable();
        }
     }
     public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
    }
}

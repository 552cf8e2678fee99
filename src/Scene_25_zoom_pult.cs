/*
 * Runs the control-panel close-up. A key card opens the link to the snake minigame, a paper code
 * opens a ten-key keypad whose four-digit entry stops the propeller, and a bobbin can be picked
 * up. Progress is kept in GameState flags: Start registers the tasks, and ValidateLayers rebuilds
 * the hatch and disabled state from those flags each time it runs. Typed digits pass from
 * DigitMouseDown through ProceedDigit, which tracks slot position and correctness in two counters
 * that Backspace unwinds. CheckWin starts the propeller animation once the whole code matches, and
 * the scene disables itself when both the propeller is stopped and the bobbin is found.
 */
using System;
using UnityEngine;

public class Scene_25_zoom_pult : ZoomSceneWide {
public const string GS_CP_OPEN_WAY_TO_26 = "25_control_panel_open_way_to_26";
public const string GS_CP_PROPELLER_STOPPED = "25_control_panel_propeller_stoped";
public const string GS_CP_CARD_USED = "25_control_panel_card_used";
public const string GS_CP_CODE_PAPER_USED = "25_control_panel_code_used";
public const string GS_CP_BOBBIN_FINDED = "25_control_panel_bobbin_finded";

/// <summary>
/// The expected keypad code. ProceedDigit compares each typed digit with the character at the same
/// position.
/// </summary>
const string passNumber = "1589";
[SerializeField] ActiveZone m_zone_MGTransition;
[SerializeField] ActiveZone m_zoneUsedCard;
[SerializeField] ActiveZone m_zoneUseNumberCode;
[SerializeField] ActiveZone[] m_numbers;
[SerializeField] private ActiveZone m_zoneNumEnter;
[SerializeField] ActiveZone m_zoneFindBobbin;


[SerializeField] Sprite m_layerCodeNumber;
[SerializeField] Sprite m_mg5;
/// <summary>
/// Highlight sprites indexed the same way as m_digits: indices 0 to 9 are the digit keys, and
/// Backspace uses index 10.
/// </summary>
[SerializeField] Sprite[] m_pressedButtons;

/// <summary>
/// Indexed by digit value 0 to 9 for the slot textures. Backspace writes index 10 into a cleared
/// slot.
/// </summary>
[SerializeField] Texture[] m_digits;
[SerializeField] Sprite[] m_digitContainers;
[SerializeField] Sprite m_greenButton;
[SerializeField] Sprite m_redButton;

[SerializeField] GameContainer m_layerBobbin;
[SerializeField] CompositionSequence m_cardInsert4;
[SerializeField] CompositionSequence m_openHatch00297;
[SerializeField] CompositionSequence m_propStop00446;
[SerializeField] CompositionSequence m_ventilyator2;

/// <summary>
/// Number of digits in the four display slots, 0 to 4. It is also the slot that the next digit goes
/// into.
/// </summary>
private int indexDigit = 0;
/// <summary>
/// Length of the correct prefix typed so far, capped at 3 because the last match sets trueNumber
/// instead. While it equals indexDigit, every typed digit is right; otherwise the red light is on.
/// Example: typing 1, 5, 7 leaves it at 2 while indexDigit is 3.
/// </summary>
private int rightDigit = 0;
/// <summary>
/// Set when the fourth correct digit lands, and read by CheckWin.
/// </summary>
bool trueNumber;
    TriggerTask m_numTask;
	public override void Awake() 
    {
        base.Awake();
        // The enter-code mini-quest starts off and is switched on only after the paper code is
        // applied. Its hint is tied to the name of the zone at index 5 of m_numbers.
        GameState.Set("mq_25_zoom_pult_need_to_enter_code", false);
        GlobalHint.RegisterMiniQuestInfo(name, m_numbers[5].name , "mq_25_zoom_pult_need_to_enter_code");
        
        // Every animation, overlay and keypad zone starts hidden. The tasks in Start and
        // ValidateLayers reveal the ones that the saved flags call for.
        m_cardInsert4.StopAndHide();
        m_openHatch00297.StopAndHide();
        m_propStop00446.StopAndHide();
        m_ventilyator2.StopAndHide();

        m_mg5.Hide();
        m_layerCodeNumber.Hide();
        m_zone_MGTransition.Hide();
        m_greenButton.Hide();
        m_redButton.Hide();

            foreach (var number in m_numbers)
            {
                number.Hide();
            }
            
            m_zoneNumEnter.Hide();
            
            foreach (var button in m_pressedButtons)
            {
                button.Hide();
            }
            

        CreateMGLink(m_zone_MGTransition,"24_mg_snake", Cursor.Type.Zoom);
        Debug.Log("startLoc25zoompult");
	}


    public override void Start()

    {

        base.Start();

        // The bobbin pickup records its own flag, so ValidateLayers can disable the scene once the
        // propeller is also stopped.
        AddFindToolTask("27_spool", m_layerBobbin.gameObject, m_zoneFindBobbin, task => {
             GameState.SetIfNot(GS_CP_BOBBIN_FINDED);
             ValidateLayers();
          });
      
        ShowTipOnClick(m_zoneUsedCard, "25_need_card");
        // When the task is not yet complete, the card-insert animation plays first, and only its
        // finish hides the digit slots and shows the minigame zone and overlay. When the task is
        // already complete, the animation is shown rewound with true and the minigame link opens
        // at once.
        AddApplyToolTask("25_key_card", m_zoneUsedCard , task=> {
            m_zoneUsedCard.Hide();
            if (!task.complete)
            {
                m_zoneUsedCard.Hide();
                GameState.SetIfNot(GS_CP_CARD_USED);
                m_cardInsert4.ShowAndPlay();
                AudioSystem.PlaySound("25/25_card_insert");
                m_cardInsert4.onFinish += finish =>
                {
                    foreach (var digitContainer in m_digitContainers)
                    {
                        digitContainer.Hide();
                        }
                    m_zone_MGTransition.Show();
                    m_mg5.Show();
                    
                } ;

            } 
            else
            {
                m_cardInsert4.Show();
                m_cardInsert4.Rewind(true);
                GameState.SetIfNot(GS_CP_CARD_USED);
                m_zone_MGTransition.Show();
                m_mg5.Show();
            }
        });
    

            ShowTipOnClick(m_zoneUseNumberCode, "25_need_numbers");
            // Applying the paper always shows the code overlay, but the keypad is only opened
            // while the propeller flag is absent.
            AddApplyToolTask("26_paper_code", m_zoneUseNumberCode, task => {
                GameState.SetIfNot(GS_CP_CODE_PAPER_USED);
                m_zoneUseNumberCode.Hide();
                m_layerCodeNumber.Show();
                AudioSystem.PlaySound("25/25_insert_paper");
                // Once the code has stopped the propeller the keypad stays closed.
                if (GameState.Has(GS_CP_PROPELLER_STOPPED))
                    return;

            foreach ( var number in m_numbers)
            {
                number.Show();
                number.onMouseDown += DigitMouseDown;
            }

            m_zoneNumEnter.Show();
            // Turns on the mini-quest registered in Awake, so the hint points at the keypad.
            GameState.Set("mq_25_zoom_pult_need_to_enter_code", true);
            

            });

            // Backspace is subscribed regardless of progress, while its zone is only shown when
            // the keypad opens.
            m_zoneNumEnter.onMouseClick += Backspace;

            // Runs after every task is registered, so a revisit restores the hatch and the
            // disabled state from the saved flags.
            ValidateLayers();
      
    }

      /// <summary>
      /// Maps the clicked zone's name, zone_num_0 to zone_num_9, to its digit value and passes it
      /// on.
      /// </summary>
      private void DigitMouseDown (MouseResponder mr)
    {
        AudioSystem.PlaySound("25/25_button_pressed");
        var digit = -1;
        
        switch(mr.name) {
                case "zone_num_1": digit = 1; break;
                case "zone_num_2": digit = 2; break;
                case "zone_num_3": digit = 3; break;
                case "zone_num_4": digit = 4; break;
                case "zone_num_5": digit = 5; break;
                case "zone_num_6": digit = 6; break;
                case "zone_num_7": digit = 7; break;
                case "zone_num_8": digit = 8; break;
                case "zone_num_9": digit = 9; break;
                case "zone_num_0": digit = 0; break;
        }
        ProceedDigit(digit);

    }

    private void ProceedDigit(int digit)
    {
        // Flashes the pressed key for 0.2 seconds whether or not a slot is free.
        m_pressedButtons[digit].Show();
        AddTimer(0.2f, timer=> {
            m_pressedButtons[digit].Hide();
        });

        // Once four digits are shown, further presses only flash the key until Backspace frees a
        // slot. A stored digit hides the minigame overlay and hatch layer first.
        if(indexDigit < 4) 
        {  
            m_mg5.Hide();
            m_openHatch00297.Hide();
            m_digitContainers[indexDigit].Show();
            m_digitContainers[indexDigit]
            .renderer.material.mainTexture =
                m_digits[digit];
            // A digit counts as right only if every earlier digit was right and it matches the
            // code character at its position. With 1589, typing 1, 5 and 8 raises rightDigit to 1,
            // 2 and 3, and the 9 sets trueNumber. Typing 2 first lights the red button and leaves
            // rightDigit at 0, so no later digit counts until the 2 is erased.
            if(rightDigit == indexDigit && passNumber[indexDigit].Equals(digit.ToString()[0]) )
            {
                Debug.Log("right number " + digit);
                if(rightDigit == passNumber.Length - 1)
                {
                    Debug.Log("have working password");
                   trueNumber = true;
                }
                else
                {
                    rightDigit++;
                }
            }
          
            else  
            {
                m_redButton.Show();
            }
            indexDigit++;
            // Called after every stored digit, but it only acts once trueNumber is set.
            CheckWin();
        }
    }

     /// <summary>
     /// Clears the last filled slot and steps indexDigit back; rightDigit drops too when the
     /// removed digit was part of the correct prefix. The red light goes off once the remaining
     /// digits are all correct. Example: after 2 then 5, rightDigit is 0 and indexDigit is 2. One
     /// backspace leaves indexDigit at 1 with the light on, and a second leaves both at 0 and turns
     /// the light off.
     /// </summary>
     private void Backspace(MouseResponder mr)
    {
        AudioSystem.PlaySound("25/25_button_pressed");
        m_pressedButtons[10].Show();
        AddTimer(0.2f, timer=> {
            m_pressedButtons[10].Hide();
        });
        if(indexDigit>0)
        {
            m_digitContainers[indexDigit - 1]
            .renderer.material.mainTexture =
                m_digits[10];
                Debug.Log("iD = " + indexDigit);
                Debug.Log("rD = " + rightDigit);
                   if( indexDigit == rightDigit)
                   {
                        rightDigit--;
                   }
                indexDigit--;
                if(indexDigit == rightDigit)
                {
                    m_redButton.Hide();
                }
        }
    }

    /// <summary>
    /// On a full match, marks the code solved, moves the mini-quests on to the propeller, removes
    /// the keypad and slots, lights the green button and plays the fan animation. The
    /// propeller-stopped flag is set only when that animation finishes, after which ValidateLayers
    /// may disable the scene.
    /// </summary>
    private void CheckWin()
    {
        if(trueNumber)
        {
            {
                    GameState.Set("25_zoom_pult_code_solved");
                    GameState.Set("mq_25_zoom_pult_need_to_enter_code", false);
                    GameState.Set("mq_23_need_to_look_on_propeller", true);
                    foreach (var buttonI in m_numbers)
                    {
                        buttonI.Hide();
                    }
                    m_zoneNumEnter.Hide();
                    m_greenButton.Show();
                   
                     foreach (var digitContainer in m_digitContainers)
                    {
                         digitContainer.Hide();
                        }
                    m_ventilyator2.ShowAndPlay();

                    m_ventilyator2.onFinish += finish =>
                    {
                        m_ventilyator2.Stop();
                        ShowTip("25_propeller_is_stoped");
                        GameState.SetIfNot(GS_CP_PROPELLER_STOPPED);

                        ValidateLayers();
                    };
            }
        }
    }
	public override void OnLeave()
    {
        base.OnLeave();
    }

    /// <summary>
    /// Re-derives the scene from flags. Disable runs once both the propeller flag and the bobbin
    /// flag are set, whichever arrives last.
    /// </summary>
    public override void ValidateLayers()
    {
        base.ValidateLayers();
        if(GameState.Has("25_control_panel_propeller_stoped") && GameState.Has("25_control_panel_bobbin_finded") ) 
        {
            Disable();
        }

        // The first time the snake minigame is complete, the hatch-opening animation plays. The
        // open-way flag is set before the animation ends, so later calls take the static branch
        // below instead of playing it again.
        if(GameState.Has("24_mg_snake_complete") && !GameState.Has(GS_CP_OPEN_WAY_TO_26)) 
        {
            m_zone_MGTransition.Hide();
            m_mg5.Hide();
            m_openHatch00297.ShowAndPlay();
            GameState.SetIfNot(GS_CP_OPEN_WAY_TO_26);
            m_openHatch00297.onFinish += finish =>
            {
                GameState.SetIfNot(GS_CP_OPEN_WAY_TO_26);
                // Also marks the hole location as the next place to visit. The tip has its own
                // flag, so it appears once across both branches.
                GameState.Set("mq_24_hole_need_to_visit", true);
                m_openHatch00297.Stop();
                if(!GameState.Has("25_hatch_open_tip_shown"))
                    {
                        ShowTip("25_hatch_is_opened");
                        GameState.SetIfNot("25_hatch_open_tip_shown");
                    }
                // The hatch is left rewound to 0.99f, the same position the static branch uses.
                m_openHatch00297.Rewind(0.99f);
            };
       }
        else if(GameState.Has("24_mg_snake_complete") && GameState.Has(GS_CP_OPEN_WAY_TO_26)) 
        {         
            // Revisit after the hatch has opened: the hatch is shown at its resting position
            // without playing, and the tip still appears if it was never shown.
            m_zone_MGTransition.Hide();
            m_mg5.Hide();
            m_openHatch00297.Show();
            GameState.SetIfNot(GS_CP_OPEN_WAY_TO_26);
            if(!GameState.Has("25_hatch_open_tip_shown"))
                {
                    ShowTip("25_hatch_is_opened");
                    GameState.SetIfNot("25_hatch_open_tip_shown");
                }
                m_openHatch00297.Rewind(0.99f);
       }
    }
   
}

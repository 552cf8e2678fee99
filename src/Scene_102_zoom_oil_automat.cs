/*
 * Oil vending machine. The player installs a canister, which opens the gold coin slot, and the
 * coin starts pour and change-drop animations that make the full canister and a quarter findable.
 * Each step sets a flag, and the port scene reads the same keys to show its coin and jug sprites.
 * ValidateLayers shows the coin zone between canister and coin, and disables the zoom once both
 * items are taken.
 */
using UnityEngine;

public class Scene_102_zoom_oil_automat : ZoomSceneTall
{
    public const string GS_APPLY_KANISTER = "102_zoom_oil_apply_canister";
    public const string GS_KANISTER_FIND = "102_zoom_oil_kanister_find";
    public const string GS_QUARTER_ENABLED = "102_zoom_oil_quarter_enabled";
    public const string GS_QUARTER_FIND = "102_zoom_oil_quarter_find";

    [SerializeField] ActiveZone m_zoneFindQuarter,
                                m_zoneUseGoldCoin,
                                m_zoneUseKanister,
                                m_zoneFindFullCanister;
    [SerializeField] Sprite m_Coin25;
    [SerializeField] CompositionSequence m_jar8,
                                         m_GoldKoin2,
                                         m_KoinSilver4,
                                         m_Kuvshin1,
                                         m_Oil3;
    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc102_zoom_oil_automat");
        // The coin zone and both find zones start hidden; ValidateLayers and the coin task reveal
        // them.
        m_zoneUseGoldCoin.Hide();
        m_zoneFindQuarter.Hide();
        m_zoneFindFullCanister.Hide();
        m_Kuvshin1.StopAndHide();
        m_GoldKoin2.StopAndHide();      
        m_KoinSilver4.StopAndHide();
        m_Oil3.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneUseKanister, "102_oil_automat_need_kanister");
        // Clears the canister hint, then sets GS_APPLY_KANISTER and re-validates, after the jug
        // animation or at once, so the coin zone appears.
        AddApplyToolTask("104_canister", m_zoneUseKanister, (task) => {
            GameState.Set("mq_102_need_apply_canister", false);
            m_zoneUseKanister.Hide();
            if (!task.complete) {
                AudioSystem.PlaySound("102/102_kanister_instal");
                m_Kuvshin1.ShowAndPlay();
                m_Kuvshin1.onFinish += (CompositionSequence fin) => {
                GameState.SetIfNot(GS_APPLY_KANISTER);
                Debug.Log("сейчас проиграет");
                ValidateLayers();
                };
            } else {
                m_Kuvshin1.Show();
                m_Kuvshin1.Rewind(true);
                GameState.SetIfNot(GS_APPLY_KANISTER);
                Debug.Log("сейчас проиграет2");
                ValidateLayers();                
            }
        } );

        ShowTipOnClick(m_zoneUseGoldCoin, "102_oil_automat_need_coin");
        // The chain runs in order. When the gold coin animation ends, oil starts pouring, the
        // silver coin drops one second later and the jug is hidden. When the oil ends the full
        // canister becomes findable, and when the silver coin ends the quarter becomes findable
        // and GS_QUARTER_ENABLED is set.
        AddApplyToolTask("103_golden_coin", m_zoneUseGoldCoin, (task) => {
            
            GameState.Set("mq_102_need_apply_coin", false);
            m_zoneUseGoldCoin.Hide();
            if (!task.complete) {
                AudioSystem.PlaySound("102/102_machine pours");
                m_GoldKoin2.ShowAndPlay();
                m_GoldKoin2.onFinish += (CompositionSequence fin) => {
                    Debug.Log("oil_start");
                    m_Oil3.ShowAndPlay();
                    AddTimer(1.0f, timer => {
                        m_KoinSilver4.ShowAndPlay();
                   });
                    m_Kuvshin1.StopAndHide();
                    m_Oil3.onFinish += (CompositionSequence finish) => {  
                        m_zoneFindFullCanister.Show();
                    };
                    m_KoinSilver4.onFinish += (CompositionSequence finish2) => {
                        m_zoneFindQuarter.Show();
                        GameState.SetIfNot(GS_QUARTER_ENABLED);
                        Debug.Log("Киножка падает");
                    };
                };
            } else {
                // Each sequence is rewound to its start and then to its end, leaving it on its
                // final frame without animating.
                m_GoldKoin2.Rewind(false);
                m_GoldKoin2.Rewind(true);
                Debug.Log("oil_start");
                m_Oil3.Show();
                m_Oil3.Rewind(false);
                m_Oil3.Rewind(true);
                m_KoinSilver4.Show();
                m_KoinSilver4.Rewind(false);
                m_KoinSilver4.Rewind(true);
                m_Kuvshin1.StopAndHide();
                m_zoneFindFullCanister.Show();
                m_zoneFindQuarter.Show();
                GameState.SetIfNot(GS_QUARTER_ENABLED);
                             }
        } );

        // GS_QUARTER_FIND makes the port hide its coin sprite.
        AddFindToolTask("102_fiftycent_coin", m_Coin25.gameObject, m_zoneFindQuarter, (task2) => {
            m_zoneFindQuarter.Hide();
            GameState.SetIfNot(GS_QUARTER_FIND);
            ValidateLayers();
        });

        // Taking the canister also hides the oil stream; GS_KANISTER_FIND makes the port hide its
        // jug sprite.
        AddFindToolTask("102_oil_canister", m_jar8.gameObject, m_zoneFindFullCanister, (task3) => {
            m_zoneFindFullCanister.Hide();
            m_Oil3.StopAndHide();
            GameState.SetIfNot(GS_KANISTER_FIND);
            ValidateLayers();
        });
        ValidateLayers();
    }


    public override void ValidateLayers()
    {
        base.ValidateLayers();
         // GS_QUARTER_ENABLED is set only after the coin is used, so this shows the coin zone just
         // between the two steps.
         if (GameState.Has(GS_APPLY_KANISTER) && !GameState.Has(GS_QUARTER_ENABLED)) {
            m_zoneUseGoldCoin.Show();
        }
        // Both items must be taken before the zoom is disabled; either one alone leaves it active.
        if(GameState.Has(GS_KANISTER_FIND) && GameState.Has(GS_QUARTER_FIND)) {
            Disable();
        }
    }
}

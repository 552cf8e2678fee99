using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Three-stage lock puzzle. Each solved stage reveals the next puzzle and opens one lock. The last
/// stage hands out the punched card and loads the enterpot scene.
/// </summary>
public class minigame_28_secret : MinigameScene
{
    public const string GS_ENTERPOT_MG_DONE = "28_enterpot_MG_done";

    [SerializeField]
    private CompositionSequence m_anim_lockButtom;
    [SerializeField]
    private CompositionSequence m_anim_lockMiddle;
    [SerializeField]
    private CompositionSequence m_anim_lockTop;
    [SerializeField]
    private CompositionSequence m_anim_leftTubeFiling;
    [SerializeField]
    private CompositionSequence m_anim_leftTubeFlowing;
    [SerializeField]
    private CompositionSequence m_anim_greenBoil;
    [SerializeField]
    private CompositionSequence m_anim_moonSunAction;
    [SerializeField]
    private CompositionSequence m_anim_moonSunFinal;

    [SerializeField]
    private Sprite m_retortaSprite;

    [SerializeField]
    private List<mg12_pazle> m_pazles;

    [SerializeField]
    private Sprite m_card;

    public mg12_pazle currentPazle;
    /// <summary>
    /// Count of lock stages already opened. Values 0, 1 and 2 pick the bottom, middle and top lock
    /// animation.
    /// </summary>
    private int m_currentLock;

    public void OpenLock()
    {
        // Values outside 0 to 2 play nothing, but the counter below still advances.
        switch (m_currentLock)
        {
            case 0:
                m_anim_lockButtom.Play();
                break;
            case 1:
                m_anim_lockMiddle.Play();
                break;
            case 2:
                m_anim_lockTop.Play();
                break;
        }
        m_currentLock++;
    }

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "28_enterpot";
    }

    public override void Start()
    {
        base.Start();

        // Moves the return portal 130 units down from its placed position, for this scene only.
        m_returnPortal.transform.position += new Vector3(0, -130, 0);

        GameState.Set("mq_28_need_to_solve_secret", false);
        
        // Play always starts on puzzle 0. Every puzzle is reshuffled, and only index 0 stays
        // visible.
        currentPazle = m_pazles[0];
        foreach (var item in m_pazles)
        {
            item.Randoming();
            if (item.index != 0)
                item.Hide();
        }

        m_anim_lockButtom.Stop();
        m_anim_lockMiddle.Stop();
        m_anim_lockTop.Stop();

        m_anim_leftTubeFiling.StopAndHide();
        m_anim_leftTubeFlowing.StopAndHide();

        m_anim_greenBoil.StopAndHide();

        m_anim_moonSunAction.Stop();
        m_anim_moonSunFinal.StopAndHide();

        m_retortaSprite.Hide();

        // When the filling animation finishes, it is replaced by the flowing loop, so the tube
        // stays animated after filling.
        m_anim_leftTubeFiling.onFinish = (a) =>
        {
            m_anim_leftTubeFiling.StopAndHide();
            m_anim_leftTubeFlowing.ShowAndPlay();
        };

        // Stages 0 and 1 move on when the win animation starts, so the next puzzle appears during
        // it. The last stage waits for the win animation to end.
        m_pazles[0].onStartWinAnim = (a) =>
        {
            PlaySound( m_sounds[ "update_field" ], loop:false );
            // This flag lets Start hide the solved puzzle when the scene is entered again.
            GameState.Set("28_mg_puzzle_0_complete");
            m_pazles[1].Show();
            currentPazle = m_pazles[1];
            m_anim_moonSunAction.Rewind(false);
            PlayAnimWithSound(m_anim_moonSunAction, m_sounds["moon_and_sun"], false);
            OpenLock();
        };

        m_pazles[1].onStartWinAnim = (a) =>
        {
            PlaySound( m_sounds[ "update_field" ], loop:false );
            GameState.Set("28_mg_puzzle_1_complete");
            m_pazles[2].Show();
            currentPazle = m_pazles[2];
            m_anim_moonSunAction.Rewind(false);
            PlayAnimWithSound(m_anim_moonSunAction, m_sounds["moon_and_sun"], false);
            OpenLock();
        };

        // Swaps the repeating moon and sun animation for the final one, then opens the third lock.
        m_pazles[2].onEndWinAnim = (a) =>
        {
            m_anim_moonSunAction.StopAndHide();

            m_anim_moonSunFinal.Rewind(false);
            PlayAnimWithSound(m_anim_moonSunFinal, m_sounds["moon_and_sun"],false);

            OpenLock();

            SetComplete();
            GameState.SetIfNot(GS_ENTERPOT_MG_DONE);
            m_card.Hide();
            // Reuses the card if the player already holds it, so repeated completion or skip never
            // adds a second one.
            Tool tool = Tools.Have("28_perfocard") ? Tools.Get("28_perfocard") : Tools.Add("28_perfocard");
            ToolFoundScreen.Show(tool, (ToolFoundScreen finish) =>
            {
                InventoryPanel.Reload(true);
                // The 0.3 s delay comes after the inventory reload and before the scene changes.
                AddTimer(0.3f, (Timer t) =>
                {
                    App.LoadLevel("28_enterpot");
                });
            });
        };

        m_anim_greenBoil.ShowAndPlay();
        m_retortaSprite.Show();
        m_retortaSprite.ignoreMouse = true;

        m_anim_leftTubeFiling.ShowAndPlay();

        GenericPanel<MinigamePanel>.Show();
        GenericPanel<InventoryPanel>.Hide();

        if ( IngamePanel.instance != null )
            IngamePanel.instance.HideGadgets();

        // Input is enabled before saved progress is applied below.
        readyToPlay = true;

        // Restores earlier progress from the saved flags. Puzzle 0 is hidden once stage 0 is done.
        // Once stage 1 is done, puzzles 0 and 1 are both hidden.
        if (GameState.Has("28_mg_puzzle_0_complete")&&!GameState.Has("28_mg_puzzle_1_complete"))
        {
            Debug.Log("puzz 0 complete");
            m_pazles[0].HideInstantly();
            m_pazles[1].Show();
            currentPazle = m_pazles[1];
            OpenLock();
        }

        if (GameState.Has("28_mg_puzzle_1_complete"))
        {
            Debug.Log("puzz 1 complete");
            m_pazles[0].HideInstantly();
            m_pazles[1].HideInstantly();
            m_pazles[2].Show();
            currentPazle = m_pazles[2];
            OpenLock();
            OpenLock();
        }
    }

    /// <summary>
    /// Skipping gives the same result as finishing the last stage: the done flag and the card. No
    /// lock or moon and sun animation plays.
    /// </summary>
    public override void OnSkip()
    {
        SetComplete();
        GameState.SetIfNot(GS_ENTERPOT_MG_DONE);
        m_card.Hide();
        Tool tool = Tools.Have("28_perfocard") ? Tools.Get("28_perfocard") : Tools.Add("28_perfocard");
        ToolFoundScreen.Show(tool, (ToolFoundScreen finish) =>
        {
            InventoryPanel.Reload(true);
            AddTimer(0.3f, (Timer t) =>
            {
                App.LoadLevel("28_enterpot");
            });
        });
    }
}

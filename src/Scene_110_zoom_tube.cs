/*
 * Zoomed view of a tube that opens in two tool steps. Applying "109_mine_pick" plays the rod
 * sequence and sets GS_AXE_INSTALLED, which lets ValidateLayers show the hammer zone. Applying
 * "106_hammer" then plays the opening sequence, sets GS_TUBE_OPENED and disables the view. Each
 * callback either animates a new action or jumps to the end state for an already-complete task.
 */
using UnityEngine;

public class  Scene_110_zoom_tube : ZoomSceneTall
{
    public const string GS_TUBE_OPENED = "110_tube_opened";
    public const string GS_AXE_INSTALLED = "110_axe_installed";
    [SerializeField] private ActiveZone m_zoneUseMinePick;
    [SerializeField] private ActiveZone m_zoneUseHammer;
    [SerializeField] private CompositionSequence m_animOpening2;
    [SerializeField] private CompositionSequence m_animRod1;
    public override void Awake()
    {
        base.Awake();

        Debug.Log("startLoc110_zoom_tube");

        // The hammer zone stays hidden until ValidateLayers finds GS_AXE_INSTALLED set.
        m_zoneUseHammer.Hide();
        m_animOpening2.StopAndHide();
        m_animRod1.Stop();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneUseMinePick, "110_tube_need_pick");

        AddApplyToolTask("109_mine_pick",m_zoneUseMinePick,task =>
        {
            m_zoneUseMinePick.Hide();
            if (!task.complete)
            {

                m_animRod1.Play();
                AudioSystem.PlaySound("110/110_tools");

                // Assigned with =, so this replaces any earlier handler. Afterwards the opening
                // sequence is shown but stopped, ready for the hammer.
                m_animRod1.onFinish = fin =>
                {
                    m_animRod1.StopAndHide();
                    m_animOpening2.Show();
                    m_animOpening2.Stop();
                    // SetIfNot leaves an existing flag unchanged. ValidateLayers then reveals the
                    // hammer zone.
                    GameState.SetIfNot(GS_AXE_INSTALLED);
                    ValidateLayers();
                };



            }
            else
            {
                m_animRod1.StopAndHide();
                m_animOpening2.Show();
                m_animOpening2.Stop();
                GameState.SetIfNot(GS_AXE_INSTALLED);
                ValidateLayers();
            }
        },false);

        ShowTipOnClick(m_zoneUseHammer,"110_tube_need_hammer");

        AddApplyToolTask("106_hammer",m_zoneUseHammer,
            task =>
            {
                if (!task.complete)
                {
                    m_animOpening2.Play();
                    AudioSystem.PlaySound("110/110_tools_hammer");

                    m_animOpening2.onFinish = fin =>
                    {
                        GameState.SetIfNot(GS_TUBE_OPENED);
                        // The view closes half a second after the opening sequence ends.
                        AddTimer(.5f, result => { Disable(); });
                    };

                }
                else
                {
                    GameState.SetIfNot(GS_TUBE_OPENED);
                    Disable();
                }
            },false);

    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // Checked on every validation, so a saved GS_AXE_INSTALLED also reveals the hammer zone on
        // a later visit.
        if (GameState.Has(GS_AXE_INSTALLED))
        {
            m_zoneUseHammer.Show();
        }
    }
}

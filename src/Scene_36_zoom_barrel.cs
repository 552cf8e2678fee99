/*
 * Runs the barrel zoom as an ordered chain. Applying "34_hammer" plays the hammer animation, sets
 * "36_zoom_barrel_crushed" and reveals the spike find zone. Picking up "36_spike_nail" reveals the
 * fruit zone and hides the shadow. Awake hides both find zones, so each step unlocks only the
 * next.
 */
using UnityEngine;

public class Scene_36_zoom_barrel : ZoomSceneTall
{
    public const string GS_BARREL_CRUSHED = "36_zoom_barrel_crushed";

    #region Links

    #region Zones

    [SerializeField]
    private ActiveZone m_zoneUseHammer;

    [SerializeField]
    private ActiveZone m_zoneFindSpike;

    [SerializeField]
    private ActiveZone m_zoneFindFructs;

    #endregion

    #region Layers

    [SerializeField]
    private Sprite m_kostyl10;

    [SerializeField]
    private Sprite m_shadow111;

    #endregion

    #region Animations

    [SerializeField]
    private CompositionSequence m_Hammer1;

    #endregion

    #endregion //Links

    #region Unity
    public override void Awake()
    {
        base.Awake();

        Debug.Log("startLoc36_zoom_barrel");

        // The hammer animation is held until the tool is applied.
        m_Hammer1.Stop();
        m_zoneFindFructs.Hide();
        m_zoneFindSpike.Hide();
    }
    #endregion

    #region ZoomScene
    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zoneUseHammer, "36_barrel_tip");

        // The complete path rewinds the animation with its composition disabled and reveals the
        // spike zone directly. Both paths set the flag that Scene_36_ogre reads to show its
        // crushed barrel layer.
        AddApplyToolTask("34_hammer", m_zoneUseHammer, delegate(Task task)
        {
            m_zoneUseHammer.Hide();
            if (!task.complete)
            {
                InventoryPanel.instance.DropActiveTool();
                m_Hammer1.Play();
                AudioSystem.PlaySound("36/36_hit_barrel");
                m_Hammer1.onFinish += (delegate(CompositionSequence finishHammer)
                {
                    m_zoneFindSpike.Show();
                    GameState.SetIfNot("36_zoom_barrel_crushed");
                });
            }
            else
            {
                m_Hammer1.Rewind(disableComposition: true);
                m_zoneFindSpike.Show();
                GameState.SetIfNot("36_zoom_barrel_crushed");
            }
        }, true);

        AddFindToolTask("36_spike_nail", m_kostyl10.gameObject, m_zoneFindSpike, delegate
        {
            m_zoneFindFructs.Show();
            m_shadow111.Hide();
        });

        // "36_fruct" is later consumed by the bucket shot in Scene_36_ogre, along with the loaded
        // slingshot.
        AddFindToolTask("36_fruct", m_zoneFindFructs, delegate
        {
            Debug.Log("fruct picked");
        });
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

    }

    #endregion //ZoomScene
}

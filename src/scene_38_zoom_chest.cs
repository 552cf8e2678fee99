/*
 * Applying "39_clip" opens the chest and sets "38_chest_opened", which the magic machine scene
 * uses to swap its chest sprites. A fresh use plays a sound and the lid animation and reveals the
 * gloves when the animation finishes. An already completed task rewinds the animation and shows
 * the gloves at once. Picking up "38_gloves" disables the zoom.
 */
using UnityEngine;

public class Scene_38_zoom_chest : ZoomSceneRound
{

    public const string GS_CHEST_OPEN = "38_chest_opened";

    [SerializeField]
    private ActiveZone m_zoneFindGloves;

    [SerializeField]
    private ActiveZone m_zoneUsedClip;

    [SerializeField]
    private CompositionSequence m_glove12;

    [SerializeField]
    private CompositionSequence m_sundukOpen1;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc38_zoom_chest");
        m_zoneFindGloves.Hide();
        m_sundukOpen1.Stop();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneUsedClip, new string[]
        {
            "38_chest_is_closed"
        });
        AddApplyToolTask("39_clip", m_zoneUsedClip, delegate(Task task)
        {
            m_zoneUsedClip.Hide();
            // Set on both paths, so the outer scene shows the open chest whether the task is fresh
            // or restored.
            GameState.SetIfNot(Scene_38_zoom_chest.GS_CHEST_OPEN);
            if (!task.complete)
            {
                AudioSystem.PlaySound("38/38_cheast_open", false);
                m_sundukOpen1.Play();
                m_sundukOpen1.onFinish += delegate(CompositionSequence fin)
                {
                    m_zoneFindGloves.Show();
                };
                return;
            }
            m_sundukOpen1.Rewind(true);
            m_zoneFindGloves.Show();
        }, false);
        AddFindToolTask("38_gloves", m_glove12.gameObject, m_zoneFindGloves, delegate(Task task)
        {
            Disable();
        });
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

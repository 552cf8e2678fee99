/*
 * A table where the lens "39_lence" frees a clip. A fresh use plays a sound and the clip
 * animation, then shows the clip zone when it finishes. A completed task rewinds and shows the
 * zone at once. Taking "39_clip", which the scene 38 chest needs, disables the zoom. A note zone
 * opens a postcard, and DoUpdate changes the lens zone's depth each frame depending on the active
 * tool.
 */
using UnityEngine;

public class scene_39_zoom_table : ZoomSceneWide
{

    [SerializeField]
    private ActiveZone m_zoneFindClip;

    [SerializeField]
    private ActiveZone m_zoneUseLence;

    [SerializeField]
    private ActiveZone m_zoneNote391;

    [SerializeField]
    private Sprite m_clinch11;

    [SerializeField]
    private CompositionSequence m_lens5;

    [SerializeField]
    private CompositionSequence m_skrepka1;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc24");
        m_skrepka1.Stop();
        m_zoneFindClip.Hide();
        m_lens5.Hide();
    }

    public override void Start()
    {
        base.Start();
        ShowTipOnClick(m_zoneUseLence, new string[]
        {
            "39_need_lence_tip"
        });
        m_zoneNote391.onMouseClick = delegate(MouseResponder click)
        {
            // Sets no state, so the postcard can be opened any number of times.
            ShowPostCard("post_39_1", null);
        };
        AddApplyToolTask("39_lence", m_zoneUseLence, delegate(Task task)
        {
            m_zoneUseLence.Hide();
            m_lens5.Show();
            if (!task.complete)
            {
                AudioSystem.PlaySound("39/39_plavlenie", false);
                m_skrepka1.Play();
                m_skrepka1.onFinish += delegate(CompositionSequence finish)
                {
                    m_zoneFindClip.Show();
                };
            }
            else
            {
                m_skrepka1.Rewind(false);
                m_skrepka1.Rewind(true);
                m_zoneFindClip.Show();
            }
        }, false);
        AddFindToolTask("39_clip", m_clinch11.gameObject, m_zoneFindClip, delegate(Task task)
        {
            Disable();
        });
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        // Checked every frame. The zone's z is -50 only while the active tool is named "39_lence",
        // and 0 otherwise.
        if (GenericPanel<InventoryPanel>.instance.activeTool != null && GenericPanel<InventoryPanel>.instance.activeTool.name == "39_lence")
        {
            m_zoneUseLence.z = -50f;
        }
        else
        {
            m_zoneUseLence.z = 0f;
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

/*
 * A scene where the staff is pulled out of a machine. The machine must first be turned off in the
 * agregat zoom, and then gloves from the chest zoom are applied. Awake links back to
 * 37_career_bottom and to both zooms, and it hides the glove zone, the open chest and the detail
 * layer. Start registers the mini-quest hint, tips, the lamp hover and the glove task.
 * ValidateLayers reads the flags the two zooms set, and OnZoomClose re-runs it after either zoom
 * closes.
 */
using UnityEngine;

public class Scene_38_magic_machine : QuestScene
{

    [SerializeField]
    private ActiveZone m_zonePortalBack;

    [SerializeField]
    private ActiveZone m_zoneZoomAgregat;

    [SerializeField]
    private ActiveZone m_zoneZoomChest;

    [SerializeField]
    private ActiveZone m_zoneUseGloves;

    [SerializeField]
    private ActiveZone m_zoneStuffTip;

    [SerializeField]
    private ActiveZone m_zoneLamp;

    [SerializeField]
    private Sprite m_posoh9;

    [SerializeField]
    private Sprite m_layerChestClosed;

    [SerializeField]
    private Sprite m_layerChestOpen;

    [SerializeField]
    private Sprite m_layerDetail;

    [SerializeField]
    private CompositionSequence m_pribor1;

    [SerializeField]
    private CompositionSequence m_Anim_Lampa1;

    /// <summary>
    /// Kept only on this instance and never saved. During this visit it stops ValidateLayers from
    /// showing the glove zone again after the staff is taken.
    /// </summary>
    private bool m_staffTaken;

    public override void Awake()
    {
        base.Awake();
		m_returnLocationID = "37_career_bottom";
        CreateLevelLink(m_zonePortalBack, "37_career_bottom", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomAgregat, "38_zoom_agregat");
        CreateZoomLink(m_zoneZoomChest, "38_zoom_chest");
        Debug.Log("startLoc38");
        m_zoneUseGloves.Hide();
        m_layerChestOpen.Hide();
        m_Anim_Lampa1.Stop();
        m_layerDetail.Hide();
    }

    public override void Start()
    {
        base.Start();
        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("38/38_internoise");
        // Ties the hint to the agregat zone and the "mq_38_need_to_turn_off" flag. ValidateLayers
        // sets that flag, and the agregat zoom's EndGame clears it.
        GlobalHint.RegisterMiniQuestInfo(base.name, m_zoneZoomAgregat.name, "mq_38_need_to_turn_off", true);
        ShowTipOnClick(m_zoneStuffTip, new string[]
        {
            "38_stuff_tip"
        });
        // The zone hides while the animation plays so hovering cannot restart it. onFinish is
        // assigned with "=", so repeated hovers replace the handler instead of stacking it.
        m_zoneLamp.onMouseEnter += delegate(MouseResponder enter)
        {
            m_zoneLamp.Hide();
            m_Anim_Lampa1.Play();
            AudioSystem.PlaySound("38/38_lamp", false);
            m_Anim_Lampa1.onFinish = delegate(CompositionSequence fin)
            {
                m_zoneLamp.Show();
            };
        };
        ShowTipOnClick(m_zoneUseGloves, new string[]
        {
            "38_staff_need_gloves"
        });
        // Hiding the zones and setting m_staffTaken happen on every call. The sound, the
        // mini-quest flag, the staff tool and goal 12 only happen when the task was not already
        // complete.
        AddApplyToolTask("38_gloves", m_zoneUseGloves, delegate(Task task)
        {
            m_staffTaken = true;
            m_zoneUseGloves.Hide();
            m_posoh9.Hide();
            m_pribor1.Hide();
            if (!task.complete)
            {
                AudioSystem.PlaySound("38/38_eject_posoh", false);
                GameState.Set("mq_36_need_to_apply_magic_staff", true);
                ToolFoundScreen.Show(Tools.Add("38_staff"), null);
                if (IngamePanel.instance != null)
                {
                    IngamePanel.instance.CompleteGoal(12, 1);
                }
            }
        }, false);
        ValidateLayers();
    }

    public override void OnLeave()
    {
        base.OnLeave();
        AudioSystem.StopInternoise();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
        // "Turned off" takes priority through the else-if, so the mini-quest flag is only set
        // while the detail is inserted but the machine is still running.
        if (GameState.Has("38_zoom_agregat_off"))
        {
            m_pribor1.StopAndHide();
            m_zoneStuffTip.Hide();
            if (!m_staffTaken)
            {
                m_zoneUseGloves.Show();
            }
        }
        else if (GameState.Has("38_zoom_agregat_detail_insert"))
        {
            GameState.Set("mq_38_need_to_turn_off", true);
        }
        if (GameState.Has("38_chest_opened"))
        {
            m_layerChestClosed.Hide();
            m_layerChestOpen.Show();
        }
        // This is a separate check, so the inserted detail stays visible after the machine is
        // turned off as well.
        if (GameState.Has("38_zoom_agregat_detail_insert"))
        {
            m_layerDetail.Show();
        }
    }
}

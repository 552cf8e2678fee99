/*
 * Shows a demo screen with eight clickable zones, each revealing one image from a list. Awake
 * hides the images, and Start wires each zone to a fixed list index. LoadFrame clears the survey
 * text, the background and every image before showing the chosen one.
 */
using System.Collections.Generic;
using UnityEngine;

public class demo_screen : Screen
{
    [SerializeField] private Button m_btnMainMenu;

    [SerializeField] private ActiveZone m_zoneFrame1;
    [SerializeField] private ActiveZone m_zoneFrame2;
    [SerializeField] private ActiveZone m_zoneFrame3;
    [SerializeField] private ActiveZone m_zoneFrame4;
    [SerializeField] private ActiveZone m_zoneFrame5;
    [SerializeField] private ActiveZone m_zoneFrame6;
    [SerializeField] private ActiveZone m_zoneFrame7;
    [SerializeField] private ActiveZone m_zoneFrame8;
    /// <summary>
    /// Must hold at least eight entries, because the zones use indices 0 to 7.
    /// </summary>
    [SerializeField] private List<Sprite> m_frames;
    [SerializeField] private Sprite m_frameBg;
    [SerializeField] private LocalizedText m_surveyText;


    public override void Awake()
    {
        base.Awake();

        foreach (var spr in m_frames)
        {
            spr.Hide();
        }
    }

    public override void Start()
    {
        base.Start();

        IngamePanel.Hide();
        InventoryPanel.Hide();

        m_btnMainMenu.onMouseClick += responder => { App.LoadLevel("main_menu");};

        // The zone-to-index mapping is deliberately not in order, so zone 1 opens list entry 7.
        m_zoneFrame1.onMouseClick += click => { LoadFrame(7); };
        m_zoneFrame2.onMouseClick += click => { LoadFrame(1);};
        m_zoneFrame3.onMouseClick += click => { LoadFrame(6);};
        m_zoneFrame4.onMouseClick += click => { LoadFrame(4);};
        m_zoneFrame5.onMouseClick += click => { LoadFrame(2);};
        m_zoneFrame6.onMouseClick += click => { LoadFrame(3);};
        m_zoneFrame7.onMouseClick += click => { LoadFrame(0);};
        m_zoneFrame8.onMouseClick += click => { LoadFrame(5);};
    }

    /// <summary>
    /// Only one image is visible after each call. Once hidden, the survey text and background stay
    /// hidden.
    /// </summary>
    private void LoadFrame(int index)
    {
        AudioSystem.PlaySound("common/btn_click_sound", false);

        m_surveyText.Hide();
        m_frameBg.Hide();
        foreach (var spr in m_frames)
        {
            spr.Hide();
        }
        m_frames[index].Show();
    }
}

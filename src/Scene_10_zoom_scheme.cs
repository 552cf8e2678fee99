/*
 * Runs a wide zoom with two steps: touching a spot grants pushpin pieces and uncovers the scheme,
 * and the scheme can then be collected as a found tool. The find-zone trigger grants five pieces
 * only while the GS_BUTTONS_PICKED flag is absent, so any later run of the callback only restores
 * what is visible. CheckPinPieces is static and shared: it turns the pushpin parts into the full
 * pushpin when the count hits the target. Both flag names are public constants, so other classes
 * can read them.
 */
using UnityEngine;

using System;

public class Scene_10_zoom_scheme : ZoomSceneWide
{
    public const string GS_SCHEME_DOWN = "10_zoom_scheme_scheme_down";
    public const string GS_BUTTONS_PICKED = "10_zoom_scheme_buttons_picked";

    [SerializeField]
    ActiveZone m_zoneScheme;

    [SerializeField]
    ActiveZone m_zoneButtonFind;

    [SerializeField]
    Sprite m_layerScheme;

    [SerializeField]
    GameContainer m_layerBatton1;


    public override void Awake()
    {
        base.Awake();

        // The scheme zone stays hidden until the find-zone trigger shows it, so the scheme can't
        // be collected before the pushpin step.
        m_zoneScheme.Hide();
    }

    public override void Start()
    {
		base.Start();

        AddTriggerTask(m_zoneButtonFind, task =>
            {
                if(!task.complete)
                {
                    // The flag makes the reward one-time; without it every run would add another
                    // five pieces and show the found screen again.
                    if(GameState.Has(GS_BUTTONS_PICKED) == false)
                    {
                        ToolFoundScreen.Show(Tools.Add("10_pushpin_part"), null);

                        Tool tool = Tools.Get("10_pushpin_part");
                        tool.piecesFound += 5;

                        GameState.SetIfNot(GS_BUTTONS_PICKED);

                        InventoryPanel.Reload();

                        m_layerBatton1.Hide();
                        m_zoneButtonFind.Hide();
                        m_zoneScheme.Show();

                        CheckPinPieces();
                    }
                    else
                    {
                        m_layerBatton1.Hide();
                        m_zoneButtonFind.Hide();
                        m_zoneScheme.Show();
                    }
                    CheckPinPieces();
                }
                else
                {
                    // When task.complete is true, the same flag check decides whether the reward
                    // still has to be granted before the end layout is restored.
                    if(GameState.Has(GS_BUTTONS_PICKED) == false)
                    {
                        ToolFoundScreen.Show(Tools.Add("10_pushpin_part"), null);

                        Tool tool = Tools.Get("10_pushpin_part");
                        tool.piecesFound += 5;

                        GameState.SetIfNot(GS_BUTTONS_PICKED);
                        CheckPinPieces();
                        InventoryPanel.Reload();

                        m_layerBatton1.Hide();
                        m_zoneButtonFind.Hide();
                        m_zoneScheme.Show();
                    }
                    else
                    {
                        m_layerBatton1.Hide();
                        m_zoneButtonFind.Hide();
                        m_zoneScheme.Show();
                    }
                }
            
            },Cursor.Type.HandAnimated);

        AddFindToolTask("10_scheme", m_layerScheme.gameObject, m_zoneScheme, task =>
        {
            GameState.SetIfNot(GS_SCHEME_DOWN);

            // Closing the zoom waits one second after the scheme is taken.
            AddTimer(1f, timer =>
                {
                    Disable();
                });
        });
    }

    public static void CheckPinPieces()
    {
        Tool toolPins = Tools.Get("10_pushpin_part");
        Debug.Log(toolPins.piecesFound + " pins found");

        // The check is exact equality, so the count must land on 12: for example, 7 + 5 = 12
        // triggers it, but a total that jumps past 12 does not.
        if (toolPins.piecesFound == 12)
        {
            toolPins.state = 0; 
            // The Have check stops a second call at a count of 12 from adding the full pushpin
            // twice.
            if (!Tools.Have("10_pushpin_full"))
                Tools.Add("10_pushpin_full");

        }
    }
}

/*
 * Handles a two-step palm puzzle. Applying the garden knife to the palm plays the cut animation
 * and reveals the resin zone. Applying the pipette there replaces it with a resin-filled pipette
 * tool and closes the view. Cutting sets GS_KNEFE_PALM_USED. Once the compass scene's knife flag
 * is also set, ValidateLayers sets the knife tool's state to 0.
 */
using UnityEngine;

public class Scene_29_zoom_palm : ZoomSceneRound
{
    public const string GS_PALM_RESIN_PICKED = "29_palm_resin_finds";
    public const string GS_KNEFE_PALM_USED = "29_palm_knife_used";

    [SerializeField]
    private ActiveZone m_zonePalmCutting;

    [SerializeField]
    private ActiveZone m_zonePickResin;

    [SerializeField]
    private CompositionSequence m_palmCutting2;

    [SerializeField]
    private CompositionSequence m_resinIdle3;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc29_zoom_palm");

        // Both animation sequences start stopped and hidden; the resin zone appears only after the
        // cut.
        m_palmCutting2.StopAndHide();
        m_resinIdle3.StopAndHide();


        m_zonePickResin.Hide();
    }

    public override void Start()
    {
        base.Start();

        ShowTipOnClick(m_zonePalmCutting, "29_zoom_palm_click");


        AddApplyToolTask("29_garden_knife", m_zonePalmCutting, delegate(Task task)
            {
                if (InventoryPanel.instance != null)
                    InventoryPanel.instance.DropActiveTool();

                // The flag is set before ValidateLayers so the shared-knife check counts this use.
                GameState.SetIfNot(GS_KNEFE_PALM_USED);
                ValidateLayers();

                if (!task.complete)
                {
                    m_zonePalmCutting.Hide();
                    m_palmCutting2.ShowAndPlay();

                    AudioSystem.PlaySound("29/29_rejem_palma");

                    if (InventoryPanel.instance != null)
                        InventoryPanel.instance.DropActiveTool();

                    m_zonePickResin.Show();
                }
                else
                {
                    m_zonePalmCutting.Hide();
                    // For an already complete task the cut is restored by showing and rewinding
                    // the sequence instead of playing it, with no sound.
                    m_palmCutting2.Show();
                    m_palmCutting2.Rewind();
                    m_zonePickResin.Show();
                }
                
            }, true);



        ShowTipOnClick(m_zonePickResin, "29_zoom_palm_resin_click");

        AddApplyToolTask("29_pipetka", m_zonePickResin, delegate(Task task)
            {
                m_zonePickResin.Hide();
                m_zonePalmCutting.Hide();

                GameState.SetIfNot(GS_PALM_RESIN_PICKED);
                if (!task.complete)
                {
                    // Tools.Add result is shown on the found screen; reloading the inventory and
                    // disabling the view wait for that screen's callback.
                    ToolFoundScreen.Show(Tools.Add("29_resin_pipetka"), delegate(ToolFoundScreen taskresin)
                    {
                        InventoryPanel.Reload();
                        Disable();
                    });
                }
                else
                {
                    // The already-complete path closes at once without granting the tool again.
                    Disable();
                }

            });




    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

			// The knife state changes only after it has been used both here and on the compass;
			// Scene_30_zoom_compass runs the same check, so whichever use comes last triggers it.
			if((GameState.Has(GS_KNEFE_PALM_USED))&&(GameState.Has("30_compass_knife_used")))
			{
				Tools.Get("29_garden_knife").state = 0;
				InventoryPanel.Reload();
			}



    }
}

/*
 * Runs a wide zoom where an opening animation reveals a battery, which is taken before the
 * animation plays backwards. The open zone plays the animation, and its finish shows the battery
 * zone. Taking the battery shows the found screen, reverses the animation and closes the zoom when
 * that ends. Both steps share one CompositionSequence.
 */
using UnityEngine;


public class Scene_10_zoom_skolopendra : ZoomSceneWide
{
    [SerializeField]
    ActiveZone m_zoneFindBattery;

    [SerializeField]
    ActiveZone m_zoneOpenClick;

    [SerializeField]
    Sprite m_layerBattery;

    [SerializeField]
    private CompositionSequence m_anim_skolopendra_open;

    public override void Awake()
    {
        base.Awake();

        Debug.Log("startLoc10_zoom_skolopendra");

        // The animation is stopped and the battery zone hidden, so nothing can be picked up until
        // the open step runs.
        m_anim_skolopendra_open.Stop();
        m_zoneFindBattery.Hide();
        
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneOpenClick, (Task task) =>
            {
                // Hiding the open zone first blocks a second trigger while the animation plays.
                m_zoneOpenClick.Hide();

                if(!task.complete)
                {
                    m_anim_skolopendra_open.Play();
                AudioSystem.PlaySound("10/10_open_skolopendra",false);
                
                // onFinish is assigned with = rather than +=, so this handler replaces any earlier
                // one; the battery step later swaps in its own close handler the same way.
                m_anim_skolopendra_open.onFinish = (CompositionSequence fin) =>
                {
                    m_zoneFindBattery.Show();
                };
                }
                else
                {
                    // When task.complete is true, playback and sound are skipped and the battery
                    // zone is shown at once.
                    m_anim_skolopendra_open.Rewind();
                    m_anim_skolopendra_open.Rewind(true);
                    m_zoneFindBattery.Show();
                }


            });

        AddTriggerTask(m_zoneFindBattery,task =>
			{
                m_zoneFindBattery.Hide();
                    m_layerBattery.Hide();

                // The battery is reused if already held and added otherwise, so it isn't added
                // twice.
                Tool battery = Tools.Have("09_battery") ? Tools.Get("09_battery") : Tools.Add("09_battery");

                
                // Reversal, sound and closing run only in the found screen's callback, after the
                // battery has been shown.
                ToolFoundScreen.Show(battery, finish =>
                {
                    InventoryPanel.Reload();
                    m_anim_skolopendra_open.PlayBackwards();
                    AudioSystem.PlaySound("10/10_open_skolopendra",false);
                   
                    m_anim_skolopendra_open.onFinish = (CompositionSequence fin2) =>
                        {
                            Disable();
                        };
                });
                
			},Cursor.Type.HandAnimated);
            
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

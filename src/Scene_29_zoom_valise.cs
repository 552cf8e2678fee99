/*
 * Opens a valise in two clicks: the lock zone flips the latch sprite and enables the open zone.
 * The open zone swaps in the open-valise sprite and reveals the stethoscope and pipette find
 * zones. Each find sets its flag and calls ValidateLayers, which closes the view two seconds after
 * both items are found. The already-complete branches restore the same visuals without sound.
 */
using UnityEngine;

public class Scene_29_zoom_valise : ZoomSceneWide
{
    public const string GS_VALISE_SHETOSCOPE_FINDS = "29_valise_stetoscope_finds";
    public const string GS_VALISE_PIPETKA_FINDS = "29_valise_pipetka_finds";
    public const string GS_VALISE_GLOVES_FINDS = "29_valise_gloves_finds";
    public const string GS_VALISE_OPEN = "29_valise_open";

    [SerializeField]
    private ActiveZone m_zoneClickLock;

    [SerializeField]
    private ActiveZone m_zoneOpenValise;

    [SerializeField]
    private ActiveZone m_zoneFindPipetka;

    [SerializeField]
    private ActiveZone m_zoneFindStetoscope;

    [SerializeField]
    private Sprite m_layerLockClosed;

    [SerializeField]
    private Sprite m_layerLockOpen;

    [SerializeField]
    private Sprite m_layerValiseClosed;

    [SerializeField]
    private Sprite m_layerValiseOpen;

    [SerializeField]
    private Sprite m_layerSthetoscope;

    [SerializeField]
    private Sprite m_layerPipetka;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc29_zoom_valise");

        // Only the lock zone is clickable at first; later zones are revealed step by step.
        m_zoneOpenValise.Hide();
        m_zoneFindStetoscope.Hide();
        m_zoneFindPipetka.Hide();

        m_layerLockOpen.Hide();
        m_layerValiseOpen.Hide();
    }

    public override void Start()
    {
        base.Start();


        AddTriggerTask(m_zoneClickLock, delegate(Task task)
            {
                // Both branches hide the lock zone and show the open zone, so the valise can only
                // open after the latch.
                m_zoneClickLock.Hide();
                m_zoneOpenValise.Show();
                m_layerLockClosed.Hide();

                if (!task.complete)
                {
                    m_layerLockOpen.Show();
                    AudioSystem.PlaySound("29/29_zashelka");
                }
                else
                {
                    m_layerLockOpen.Show();
                }
            });


        AddTriggerTask(m_zoneOpenValise, delegate(Task task)
            {
                GameState.SetIfNot(GS_VALISE_OPEN);

                // The open lock sprite is hidden along with the closed valise, leaving only the
                // open valise sprite.
                m_zoneOpenValise.Hide();
                m_layerLockOpen.Hide();
                m_layerValiseClosed.Hide();

                if (!task.complete)
                {
                    m_layerValiseOpen.Show();

                    AudioSystem.PlaySound("29/29_open_valise");

                    m_zoneFindStetoscope.Show();
                    m_zoneFindPipetka.Show();
                }
                else
                {
                    m_layerValiseOpen.Show();
                    m_zoneFindStetoscope.Show();
                    m_zoneFindPipetka.Show();
                }
            });


        // The stethoscope sprite's object is handed to the find task together with its zone.
        AddFindToolTask("29_stetoscope", m_layerSthetoscope.gameObject, m_zoneFindStetoscope, delegate(Task task)
            {
                GameState.SetIfNot(GS_VALISE_SHETOSCOPE_FINDS);
                ValidateLayers();
            });


        AddFindToolTask("29_pipetka", m_layerPipetka.gameObject, m_zoneFindPipetka, delegate(Task task)
                            {
                                GameState.SetIfNot(GS_VALISE_PIPETKA_FINDS);
                                ValidateLayers();
                            });




    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();

        // Runs after each find, but the timer is added only when both flags are present; e.g.
        // finding the pipette first does nothing here.
        if ((GameState.Has(GS_VALISE_PIPETKA_FINDS))&&(GameState.Has(GS_VALISE_SHETOSCOPE_FINDS)))
        {
        AddTimer(2f, delegate(Timer timer)
        {
            Disable();
            
        });
        }

    }
}

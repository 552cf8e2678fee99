/*
 * Runs a close-up of a sprayer with two items to collect. The pestle can be collected from the
 * start, while the filled sprayer needs a chain of steps. Applying the watering can shows the can
 * and opens the zone for the 33_otvar tool. Pouring that opens the cover trigger, which fits the
 * spray head and reveals the sprayer to find. ValidateLayers disables the zoom once both picked
 * flags are set, whichever order they came in.
 */
using UnityEngine;

public class Scene_33_zoom_spray : ZoomSceneTall
{
    // static
    public const string GS_SPRAY_PICKED = "33_zoom_spray_picked";
    public const string GS_SPRAY_OTVAR_OK = "33_zoom_spray_otvar_ok";
    public const string GS_SPRAY_WATERCAN_OK = "33_zoom_spray_watercan_ok";
    public const string GS_SPRAY_HEAD_OK = "33_zoom_spray_head_ok";
    public const string GS_PONDER_PICKED = "33_zoom_spray_ponder_picked";
	
	[SerializeField] private ActiveZone m_zoneFindPonder;
	[SerializeField] private ActiveZone m_zoneFindSpray;
	[SerializeField] private ActiveZone m_zoneUsedCan;
    [SerializeField] private ActiveZone m_zoneUsedOtvar;
    [SerializeField] private ActiveZone m_zoneCover;
    [SerializeField] private ActiveZone m_zoneCoverTip;

    [SerializeField] private GameContainer m_layerPonder;
    [SerializeField] private Sprite m_layerSpray;

    [SerializeField] private CompositionSequence m_wateringcan5;
    [SerializeField] private Sprite m_wateringcanMask4;
    [SerializeField] private Sprite m_sprayer28;

    [SerializeField] private CompositionSequence m_nalivanie2;
    [SerializeField] private CompositionSequence m_pulevizator1;

    // ################################################
    // scene methods

    // awake
    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc32_zoom_spray");

        // At first only the can zone and the pestle are usable; each later zone stays hidden until
        // the step before it is done.
        m_zoneUsedOtvar.Hide();
        m_zoneCover.Hide();
        m_zoneFindSpray.Hide();
        m_layerSpray.Hide();

        m_wateringcan5.Hide();
        m_wateringcanMask4.Hide();

        m_nalivanie2.Stop();
        m_pulevizator1.StopAndHide();

        m_sprayer28.Show();
    }

    // start
    public override void Start()
    {
        base.Start();
        
        AddFindToolTask("33_ponder", m_layerPonder.gameObject, m_zoneFindPonder, delegate(Task task)
        {
            GameState.SetIfNot(GS_PONDER_PICKED);
            ValidateLayers();
        });
        
        m_zoneCoverTip.onMouseClick += delegate(MouseResponder click)
        {
            ShowTip("33_spray_cover_tip");
        };
        
        ShowTipOnClick(m_zoneUsedCan, "33_spray_can_need");
        AddApplyToolTask("32_water_can", m_zoneUsedCan, delegate(Task task)
        {
            GameState.SetIfNot(GS_SPRAY_WATERCAN_OK);
            m_zoneUsedCan.Hide();
            m_wateringcanMask4.Show();
            m_wateringcan5.Show();
            m_zoneUsedOtvar.Show();
			if(false == task.complete){
				AudioSystem.PlaySound("33/33_insert_leyka");
			}
        });
        
        ShowTipOnClick(m_zoneUsedOtvar, "33_spray_cover_tip");
        AddApplyToolTask("33_otvar", m_zoneUsedOtvar, delegate(Task task)
        {
            GameState.SetIfNot(GS_SPRAY_OTVAR_OK);
            Debug.Log("otvar_in_the_bottle");
            m_zoneUsedOtvar.Hide();
            m_zoneCoverTip.Hide();
			// On a first run the pour plays with sound. The can mask starts fading 4.5 seconds in
			// and fades over 1.5 seconds, and the cover zone opens when pouring ends. If the task
			// is already complete, the scene goes straight to the end state.
			if(false == task.complete){
				m_nalivanie2.Play();
				AudioSystem.PlaySound("33/33_nalivaem_otvar");

				AddTimer(4.5f, delegate(Timer timer)
				{
                    m_wateringcanMask4.FadeOut(1.5f);
				});
				m_nalivanie2.onFinish += delegate(CompositionSequence nalili)
				{
					m_zoneCover.Show();
				};
			}else{
				m_nalivanie2.Rewind();
				m_zoneCover.Show();
                m_wateringcanMask4.Hide();
			}
        }, false);

        AddTriggerTask(m_zoneCover, delegate(Task task)
        {
            GameState.SetIfNot(GS_SPRAY_HEAD_OK);
            m_zoneCover.Hide();
            // The pour sequence is removed before the spray head sequence takes its place.
            m_nalivanie2.StopAndHide();
			if(false == task.complete){
                m_pulevizator1.ShowAndPlay();
                AudioSystem.PlaySound("33/33_insert_spray_head");
				m_pulevizator1.onFinish += delegate(CompositionSequence pulv_ok)
				{
					m_zoneFindSpray.Show();
				};
			}else{
				m_pulevizator1.Show();
				m_pulevizator1.Rewind();
				m_zoneFindSpray.Show();
			}
            // This runs in both branches, so the sprayer layer is shown whether or not the
            // animation played.
            m_layerSpray.Show();
        });

		AddFindToolTask("33_spray_otvar", m_zoneFindSpray, delegate(Task task)
        {
            m_pulevizator1.StopAndHide();
            GameState.SetIfNot(GS_SPRAY_PICKED);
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
        // The two picks can come in either order, because each find handler calls this check.
        if(GameState.Has(GS_PONDER_PICKED) && GameState.Has(GS_SPRAY_PICKED))
        {
            Disable();
        }
    }
}

/*
 * Sets up the window close-up: a tip zone, a background bird animation, and a fixed chain of
 * thread zone, then pliers, then postcard. Each later zone starts hidden in Awake and is shown
 * only by the previous step's handler.
 */
using UnityEngine;

public class Scene_02_zoom_window : ZoomSceneTall {

    [SerializeField]
    ActiveZone m_zoneWindowTip;
    [SerializeField]
    ActiveZone m_zoneThreads;
    [SerializeField]
    ActiveZone m_zonePostcard;
    [SerializeField]
    ActiveZone m_zoneFindPliers;
    [SerializeField]
    Sprite m_pliers5;
    [SerializeField]
    Sprite m_pliersShadow6;

    [SerializeField]
    CompositionSequence m_anim_birdsFon7;
    [SerializeField]
    CompositionSequence m_anim_otrivKarmana1;

    public override void Awake()
    {
        base.Awake();
        m_zoneFindPliers.Hide();
        m_zonePostcard.Hide();
        m_anim_otrivKarmana1.Stop();
        m_anim_birdsFon7.StopAndHide();
        Debug.Log("startLoc24");
    }
	
	public override void Start() {
		base.Start();
	
		PlayRandomAnimation(m_anim_birdsFon7, new Vector2(4.2f, 12));
		
		ShowTipOnClick(m_zoneWindowTip, "02_window_hole_tip");
		
		AddTriggerTask(m_zoneThreads, delegate(Task task)
		{
			m_zoneThreads.Hide();
			
			if (!task.complete)
			{
				m_anim_otrivKarmana1.Play();
				AudioSystem.PlaySound("02/02_karman");
				// The sound started above is stopped here, and the pliers zone appears only after
				// the animation ends.
				m_anim_otrivKarmana1.onFinish = delegate (CompositionSequence fin) {
					AudioSystem.StopSound("02/02_karman");
					m_zoneFindPliers.Show();
				};
			}
			else
			{
				// On a reload with the task already complete, the animation is rewound instead of
				// played, and the pliers zone appears at once without sound.
				m_anim_otrivKarmana1.Rewind(false);
				m_anim_otrivKarmana1.Rewind(true);
				m_zoneFindPliers.Show();
			}
		});
		
		AddFindToolTask("02_pliers", m_pliers5.gameObject, m_zoneFindPliers, delegate(Task task)
		{
			if (!task.complete)
			{
				GameState.Set("tutor_back_flag_1");
            }
			
			// Taking the pliers removes their shadow sprite and opens the postcard zone, whether
			// or not the task was already complete.
			m_pliersShadow6.Hide();
			m_zonePostcard.Show();
		});
		
		m_zonePostcard.onMouseClick += delegate(MouseResponder click) {
            ShowPostCard("post_02_4");  
        };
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

/*
 * Sets up a zoom view with a tip zone, a pliers find task and a scroll zone that opens a postcard.
 */
using UnityEngine;

public class Scene_03_zoom_trup : ZoomSceneTall 
{
	[SerializeField]
	private ActiveZone m_zoneBlyaha;
	[SerializeField]
	private ActiveZone m_zoneSvitok;
	[SerializeField]
	private ActiveZone m_zoneFindPliers;
	[SerializeField]
	private Sprite m_layerPliers;
	
	public override void Awake()
	{
		base.Awake();
		Debug.Log("startLoc_3_zoom_trup");
	}
	
	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneBlyaha, "03_zoom_trup_tip");
		
		AddFindToolTask("03_coal_tongs",
			m_layerPliers.gameObject,
			m_zoneFindPliers,
			(task) => {
				// The journal flag is set only on a fresh find, not when the task is restored as
				// already complete.
				if (!task.complete)
				{
					// открыть страницу дневника
					GameState.Set("mq_02_zoom_fireplace_need_to_find_coal", true);
				}
			}
		);
		
		m_zoneSvitok.onMouseClick += (click) => {
			ShowPostCard("post_03_1");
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

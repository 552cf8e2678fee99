/*
 * Zoom onto the scheme, holding two findable tools, 37_detail_mashine and 37_knife_broken,
 * registered as find tasks in Start. Finding the knife clears the mq_37_need_to_take_knife hint
 * flag that the parent location sets and hides m_nog1. Closing a nested zoom runs ValidateLayers
 * again.
 */
using UnityEngine;

public class Scene_37_zoom_scheme : ZoomSceneWide {
	[SerializeField]
	private ActiveZone m_zoneFindDetail;
	[SerializeField]
	
	private ActiveZone m_zoneFindKnife;
	[SerializeField]
	
	private GameContainer m_layerDetail;
	[SerializeField]
	
	private Sprite m_layerKnife;
	[SerializeField]
	private CompositionSequence m_nog1;

	public override void Awake () {
		base.Awake();
		Debug.Log("startLoc37zoom1");
		
		m_nog1.Stop();
	}
	public override void Start () {
		base.Start();
			
		AddFindToolTask("37_detail_mashine",m_layerDetail.gameObject,m_zoneFindDetail,delegate(Task task) {
		});
		AddFindToolTask("37_knife_broken",m_zoneFindKnife,delegate(Task task) {
			GameState.Set("mq_37_need_to_take_knife", false);
			m_nog1.Hide();
		});
			
	}
		public override void OnLeave () {
			base.OnLeave();
	}
	public override void OnZoomClose (ZoomScene zoom) {
		base.OnZoomClose(zoom);
		this.ValidateLayers();
	}
	
	public override void ValidateLayers () {
		base.ValidateLayers();
		if (Tools.Have("37_knife") && Tools.Have("37_detail_mashine")) {
		}
	}
}

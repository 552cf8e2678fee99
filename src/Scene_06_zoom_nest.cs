/*
 * Counts tool pickups in a wide zoom. Each of the two find-tool callbacks in Start adds one to
 * m_toolIndex, and DoUpdate disables the zoom once the count equals 2.
 */
using UnityEngine;

public class Scene_06_zoom_nest: ZoomSceneWide
{
	[SerializeField] GameContainer m_layerBarrette;
	[SerializeField] GameContainer m_layerScissors;
	[SerializeField] ActiveZone m_takeBarette;
	[SerializeField] ActiveZone m_takeScissors;

	/// <summary>
	/// Starts at 0, and only the two pickup callbacks change it.
	/// </summary>
	private int m_toolIndex;
	
    public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();

		AddFindToolTask("06_barette", m_layerBarrette.gameObject, m_takeBarette, (Task task)=>{
			m_toolIndex += 1;
		});

		AddFindToolTask( "06_scissors", m_layerScissors.gameObject, m_takeScissors, (Task task)=>{
			m_toolIndex += 1;
		});
	}

	public override void DoUpdate( float timeDelta )
	{
		base.DoUpdate( timeDelta );

		// When we have all tools - disable the scene
		if (m_toolIndex == 2)
			Disable();
	}
}

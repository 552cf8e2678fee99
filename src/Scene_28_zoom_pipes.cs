/*
 * A pipe zoom where the 28_clamp tool is applied to each steam leak. Every application hides its
 * zone and steam, shows its clamp sprite and sets a per-index installed flag, which the location
 * scene reads to stop its own steam animations. Check counts the applications and, once the count
 * equals the number of zones, stops the steam sound, finishes the pipes and disables the zoom.
 */
using UnityEngine;

public class Scene_28_zoom_pipes : ZoomSceneTall	// zoom view
{
	[SerializeField] private CompositionSequence[] m_steamAnims;
	[SerializeField] private Sprite[] m_spritesClamp;
	[SerializeField] private ActiveZone[] m_zonesClamp;

	int m_toolIndex;

	
	public const string GS_ENTERPOT_PIPES_FINISH = "28_pipes_finish";
	
	public override void Awake()
	{
		base.Awake();
		foreach(Sprite spr in m_spritesClamp) 
		{
			spr.Hide();
		}
	}
	
	public override void Start()
	{
		base.Start ();
		AudioSystem.PlaySound("28/28_steam_idle", true);
		for(int i = 0; i < m_zonesClamp.Length; i++) 
		{
			// A copy of i for the closure. Capturing i itself would give every callback its final
			// value, m_zonesClamp.Length, which is past the end of the arrays. The three arrays
			// are indexed together, so they must be the same length.
			int tempCounter = i;
			Debug.Log("temp counter = " + tempCounter);
			ShowTipOnClick(m_zonesClamp[tempCounter], "28_tubes_steam");
			
			AddApplyToolTask("28_clamp", m_zonesClamp[tempCounter], 
			                 delegate(Task task) 
			                 {
				AudioSystem.PlaySound("28/28_insert_clamp");
				m_zonesClamp[tempCounter].Hide();
				m_steamAnims[tempCounter].StopAndHide();
				m_spritesClamp[tempCounter].Show();
				GameState.Set ("28_zoom_pipes_clamp_" + tempCounter  + "_installed");
				Debug.Log ("28_zoom_pipes_clamp_" + tempCounter + "_installed");
				m_toolIndex++;
				Check ();
			}, true);
		}
	}

	public override void OnLeave()
	{
		base.OnLeave();
		AudioSystem.StopSound("28/28_steam_idle");
	}

	/// <summary>
	/// Finishes when the count reaches the number of clamp zones, if all callbacks only count fresh
	/// installs; the clamp tool is dropped and reset to state 0 and the secret mini-game hint is
	/// enabled.
	/// </summary>
	void Check()
	{
		if(m_toolIndex == m_zonesClamp.Length) 
		{
			GameState.SetIfNot("28_zoom_pipes_steam_stopped");
			AudioSystem.StopSound("28/28_steam_idle");
			if(GenericPanel<InventoryPanel>.instance.activeTool != null) 
			{
				GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
			}
			Tools.Get("28_clamp").state = 0;
			InventoryPanel.Reload(true);
			GameState.SetIfNot(GS_ENTERPOT_PIPES_FINISH);
			GameState.Set("mq_28_need_to_solve_secret", true);
			Disable();
		}
	}
}

/*
 * A zoom with a mini-game trigger. Finishing the mini-game reveals the perfocard, and picking the
 * perfocard up sets GS_ENTERPOT_MG_DONE and then, after a two-second timer, loads 28_enterpot.
 */
using UnityEngine;

public class Scene_28_zoom_agregat : QuestScene
{
	[SerializeField] private ActiveZone m_zoneFindCard;
	[SerializeField] private ActiveZone m_zone_MG;
	[SerializeField] private ActiveZone m_zonePortalBack;

	[SerializeField] private Sprite m_layerCard;

	public const string GS_ENTERPOT_MG_DONE = "28_enterpot_MG_done";
	
	public override void Awake()
	{
		base.Awake ();
		Debug.Log("startLoc28_zaglushka_MG");
		CreateLevelLink(m_zonePortalBack, "28_enterpot", Cursor.Type.MoveDown);

		m_zoneFindCard.Hide();
		m_layerCard.Hide();

	}
	
	public override void Start()
	{
		base.Start ();
		// The card zone and sprite stay hidden from Awake until this trigger completes.
		AddTriggerTask(m_zone_MG, delegate(Task task) {

				Debug.Log("MG_finished");
				m_zoneFindCard.Show();
				m_layerCard.Show();
			}
			  );


		// The location shows its mechanism zoom only while the perfocard is not held, so after
		// this pickup that link stays hidden.
		AddFindToolTask("28_perfocard", m_zoneFindCard, delegate(Task task) {

			GameState.SetIfNot(GS_ENTERPOT_MG_DONE);
			AddTimer(2f,  delegate(Timer timer) {
				
				App.LoadLevel("28_enterpot");
			}) ;		
		});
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

/*
 * Sets up a close-up view that returns to "01_princess_room", with a tip, a back link, a postcard
 * click and the pickup of dial piece "01_dial#1". The pickup callback sets progress flags only
 * when task.complete is false.
 */
using UnityEngine;

public class Scene_01_zoom_bed : QuestScene
{
	[SerializeField] private Sprite 		m_tool;
	[SerializeField] private ActiveZone 	zone_takeDial;	// Команда toolfound зона для сбора
	[SerializeField] private ActiveZone 	m_zonePortalBack;	// Портал назад
	[SerializeField] private ActiveZone		m_zoneTips;
	[SerializeField] private ActiveZone		m_zonePostcardScroll;
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "01_princess_room";
	}
	public override void Start()
	{
		base.Start();

		ShowTipOnClick(m_zoneTips, "01_zoom_princes_click");
		CreateLevelLink(m_zonePortalBack, "01_princess_room", Cursor.Type.MoveDown);
		
		m_zonePostcardScroll.onMouseClick += (MouseResponder click) =>
		{
			ShowPostCard("post_01_1", null);
		};
		
		AddFindToolTask("01_dial#1", m_tool.gameObject, zone_takeDial, delegate(Task task)
		{
			if (!task.complete)
			{
				// Диск №1
				GameState.Set("tutor_move_flag_2");
				// The flag is raised only when the powder brush is held and the held "01_dial"
				// reports exactly 4 pieces found; with 3 pieces nothing is set here.
				if(Tools.Have("01_brush_powder") && Tools.Have("01_dial") && Tools.Get("01_dial").piecesFound == 4)
				{
					GameState.Set("mq_02_zoom_book_need_apply_powder_brush", true);
				}
			}
		});
	}
}

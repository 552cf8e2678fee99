/*
 * Applying "01_ho_key" here shows the shifted mechanism layer, sets GS_HO_LOCK_OPEN and
 * "mq_01_need_to_do_ho", then disables the scene after a 0.4 timer.
 */
using UnityEngine;

public class Scene_01_zoom_lock : ZoomSceneRound
{
	public const string			GS_HO_LOCK_OPEN	  	= "01_ho_lock_opened";				// Замок Хо открыт? true = звезда найдена

	[SerializeField] private  ActiveZone			m_zoneUsePart;			//Зона использования ключа
	[SerializeField]private  Sprite 				m_layerPart;			//Сладой сдвинутого механизма
	
	public override void Awake()
	{
		base.Awake();
		// The moved mechanism layer starts hidden and is shown only from the key callback.
		m_layerPart.Hide();
		Debug.Log("startLoc01_zoom_lock_ho");
	}
	public override void Start()
	{
		base.Start();
		ShowTipOnClick(m_zoneUsePart, "01_zoom_lock_ho_tip");
		AddApplyToolTask("01_ho_key", m_zoneUsePart, delegate(Task task)
		{
			m_zoneUsePart.Hide();
			AudioSystem.PlaySound("01/01_insert_ho_key", false);
			GameState.SetIfNot(GS_HO_LOCK_OPEN);
			Debug.Log("lock_ho_open");
			m_layerPart.Show();
			
			GameState.Set("mq_01_need_to_do_ho", true);
			
			AddTimer(0.4f, delegate (Timer timer)
				{
					Disable();	
				});
			
		},false);
	}
	/// <summary>
	/// OnLeave and ValidateLayers add nothing and only forward to the base class.
	/// </summary>
	public override void OnLeave()
	{
		base.OnLeave();
	}
	public override void ValidateLayers()
	{
		base.ValidateLayers();
	}
}

/*
 * Drives a pair of left/right buttons that step an index through itemsCount entries. A click
 * changes the index through the currIndex setter, then onButtonLeft or onButtonRight gets the new
 * index and onToggle gets the old and new ones. In non-cycled mode the setter clamps the index and
 * the edge arrows are disabled. In cycled mode the index is wrapped instead. Start subscribes to
 * the clicks, so both serialized buttons must be assigned.
 */
using System;
using UnityEngine;

public class ArrowsSwitcher : MonoBehaviourEx
{
	[SerializeField] private Button m_btnLeft = null;
	[SerializeField] private Button m_btnRight = null;

	private bool m_cycledScroll = false;

	public Action<int> onButtonLeft;
	public Action<int> onButtonRight;

	public Action<int, int> onToggle;

	[SerializeField] private int m_currIndex = 0;
	[SerializeField] private int m_itemsCount = 0;
	private bool m_isEnabled = true;
	private bool m_isShowed = true;

	public Button btnLeft { get {return m_btnLeft;} }
	public Button btnRight { get {return m_btnRight;} }
	/// <summary>
	/// Switching cycling on or off re-enables both arrows without recomputing their states from the
	/// index.
	/// </summary>
	public bool cycledScroll { get {return m_cycledScroll;} set {m_cycledScroll=value; m_btnLeft.Enable(); m_btnRight.Enable();} }
	public bool isEnabled { get {return m_isEnabled;} }
	public bool isShowed { get {return m_isShowed;} }

	/// <summary>
	/// Non-cycled example: with 5 items, setting 7 stores 4 and then disables the right arrow.
	/// </summary>
	public int currIndex { get {return m_currIndex;} set {m_currIndex = m_cycledScroll ? value : Mathf.Clamp(value, 0, m_itemsCount-1); UpdateBtnStateAndCorrectIndex();} }
	public int itemsCount { get {return m_itemsCount;} set {m_itemsCount = value; UpdateBtnStateAndCorrectIndex();} }

	void Start()
	{
		m_btnLeft.onMouseClick += OnButtonLeft;
		m_btnRight.onMouseClick += OnButtonRight;

		UpdateBtnStateAndCorrectIndex();
	}

	private void UpdateBtnStateAndCorrectIndex()
	{
		// In cycled mode the arrows keep their current state; only the index is corrected.
		if(!m_cycledScroll)
		{
			if(m_currIndex <= 0)
				m_btnLeft.Disable();
			else
				m_btnLeft.Enable();

			if(m_currIndex >= m_itemsCount-1)
				m_btnRight.Disable();
			else
				m_btnRight.Enable();
		}
		else
		{
			// This is a single wrap step: with 5 items, -1 becomes 4 and 5 becomes 0.
			if(m_currIndex < 0)
				m_currIndex = m_itemsCount+m_currIndex;
			else if(m_currIndex >= m_itemsCount)
				m_currIndex = m_currIndex-m_itemsCount;
		}
	}

	private void OnButtonLeft(MouseResponder btn)
	{
		if(m_cycledScroll || m_itemsCount > 0)
		{
			var pastIdx = m_currIndex;
			currIndex--;
			if(onButtonLeft != null)
				onButtonLeft(m_currIndex);
			if(onToggle != null)
				onToggle(pastIdx, m_currIndex);
		}
	}

	private void OnButtonRight(MouseResponder btn)
	{
		if(m_cycledScroll || m_currIndex < m_itemsCount-1)
		{
			var pastIdx = m_currIndex;
			currIndex++;
			if(onButtonRight != null)
				onButtonRight(m_currIndex);
			if(onToggle != null)
				onToggle(pastIdx, m_currIndex);
		}
	}

	public void Enable()
	{
		if(m_cycledScroll)
		{
			m_btnLeft.Enable();
			m_btnRight.Enable();
		}
		// Recomputes the arrow states from the index, so that in non-cycled mode an arrow at the
		// edge stays disabled after re-enabling.
		UpdateBtnStateAndCorrectIndex();
		m_isEnabled = true;
	}

	public void Disable()
	{
		m_btnLeft.Disable();
		m_btnRight.Disable();
		m_isEnabled = false;
	}

	public void Show()
	{
		m_btnLeft.visible = true;
		m_btnRight.visible = true;

		m_btnLeft.ignoreMouse = false;
		m_btnRight.ignoreMouse = false;
		m_isShowed = true;
	}

	public void Hide()
	{
		m_btnLeft.visible = false;
		m_btnRight.visible = false;

		m_btnLeft.ignoreMouse = true;
		m_btnRight.ignoreMouse = true;
		m_isShowed = false;
	}
}

/*
 * Event arguments carrying the number of touches, fixed at construction.
 */
using System;

public class TouchEventArgs : EventArgs
{
	private int m_touchCount;

	public int touchCount
	{
		get
		{
			return m_touchCount;
		}
	}

	public TouchEventArgs(int aTouchCount)
	{
		m_touchCount = aTouchCount;
	}
}

/*
 * Base for tasks that, once triggered, play an optional start coroutine, mark themselves complete
 * in GameState, then play an optional end coroutine. A click starts this sequence only when
 * condition is unset or returns true. Otherwise onNotCondition is called with the task.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AnimatedTask : Task
{
	protected MouseResponder m_mouseTrigger;
	
	protected IEnumerator m_startCoroutine;
	protected IEnumerator m_endCoroutine;
	
	public AnimatedTask(string name) : base(name)
	{

	}
	
	public MouseResponder trigger
	{
		get { return m_mouseTrigger; }
	}

	public IEnumerator startCoroutine
	{
		get { return m_startCoroutine; }
		set { m_startCoroutine = value; }
	}

    public IEnumerator endCoroutine
	{
		get { return m_endCoroutine; }
		set { m_endCoroutine = value; }
	}
	
	private Func<bool> m_condition;
	public Func<bool> condition
	{
		get { return m_condition; }
		set { m_condition = value; }
	}
	
	private Action<Task> m_onNotCondition;
	public Action<Task> onNotCondition
	{
		get { return m_onNotCondition; }
		set { m_onNotCondition = value; }
	}

    /// <summary>
    /// Returns without waiting, because the sequence runs as a coroutine on the App instance.
    /// </summary>
    protected virtual void OnTriggerClick(MouseResponder trigger)
    {
		if (condition == null || condition())
		{
			App.instance.StartCoroutine(StartExecution());
		}
		else if (onNotCondition != null)
		{
			onNotCondition(this);
		}
    }

	protected virtual void Complete()
	{
		complete = true;
        GameState.Set(name, true);
	}
	
    /// <summary>
    /// Each step waits for the one before it, so Complete runs only after the start animation has
    /// ended.
    /// </summary>
    protected virtual IEnumerator StartExecution()
    {
		if (m_startCoroutine != null)
		{
			yield return App.instance.StartCoroutine(m_startCoroutine);
		}

		Complete();

		if (m_endCoroutine != null)
		{
			yield return App.instance.StartCoroutine(m_endCoroutine);
		}
	}
}

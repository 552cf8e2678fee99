/*
 * Wraps a parameterless action so it can be run later through Transaction.Execute.
 */
using System;

internal class SimpleTransaction : Transaction
{
	private System.Action m_action;

	public SimpleTransaction(System.Action action)
	{
		m_action = action;
	}

	public override void Execute()
	{
		m_action();
	}
}

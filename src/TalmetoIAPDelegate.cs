/*
 * Extends the store delegate so that a restore is cancelled if no purchase follows in time. When
 * restoring finishes, an action waits m_restoreTimeOut and then posts a canceled transaction of
 * any type; a purchase success that arrives first removes the pending action, so the cancel is not
 * posted.
 */
using UnityEngine;


class TalmetoIAPDelegate : IAPDelegate
{
    private const int m_restoreTimeOut = 15; //SEC
    /// <summary>
    /// True between the end of a restore and either a purchase success or the timeout.
    /// </summary>
    bool m_restoreTransactionsFinished = false;
    Actions.Action m_restoreTimeOutAction;

    #region IAPDelegate implementation

    protected override void purchaseSucceded(string productId)
    {
        base.purchaseSucceded(productId);
        m_restoreTransactionsFinished = false;
        // Removes the pending timeout so a purchase that arrives in time is not followed by a
        // canceled result.
        actionManager.RemoveAction(m_restoreTimeOutAction);
    }

    protected override void restoreTransactionsFinished()
    {
        base.restoreTransactionsFinished();
        m_restoreTransactionsFinished = true;
        DoRestoreAfterTimeOut();
    }

    protected override void restoreFailed(string productId)
    {
        base.restoreFailed(productId);
    }

    #endregion

    //Additional methods
    private void DoRestoreAfterTimeOut()
    {
        // Waits 15 units, the constant's comment says seconds, then clears the flag and reports
        // the transaction as canceled.
        m_restoreTimeOutAction = Actions.Sequence.Create(Actions.Nop.Create(m_restoreTimeOut),
        Actions.CallFunc.Create(
            () =>
            {
                m_restoreTransactionsFinished = false;
                PostTransactionComplete(TransactionType.ANY, TransactionResult.CANCELED);
            }));

        RunAction(m_restoreTimeOutAction);
    }
}

/// <summary>
/// Abstract unit of deferred work; each subclass decides what Execute runs.
/// </summary>
internal abstract class Transaction
{
	public abstract void Execute();
}

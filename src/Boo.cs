/*
 * Declares global-namespace delegates Action (no or two arguments) and Func (no or one argument),
 * separate from the System ones.
 */
#pragma warning disable 1591

public delegate void Action();

public delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);

public delegate TResult Func<out TResult>();

public delegate TResult Func<in T, out TResult>(T arg);

#pragma warning restore 1591

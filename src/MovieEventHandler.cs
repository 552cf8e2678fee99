/*
 * Declares the delegate for movie events, passing the sending Movie and typed event arguments.
 */
using System;

public delegate void MovieEventHandler<TEventArgs>(Movie sender, TEventArgs e) where TEventArgs : EventArgs;

/*
 * Declares a serializable mouse-event delegate carrying the sending MouseResponder and typed event
 * arguments.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public delegate void MouseEventHandler<TEventArgs>(MouseResponder sender, TEventArgs e) where TEventArgs : EventArgs;

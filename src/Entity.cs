/*
 * Declares the delegate type for handlers that receive a GameEvent.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public delegate void GameEventHandler(GameEvent gameEvent);

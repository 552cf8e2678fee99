/// <summary>
/// Enumerates traversal orders (start to end, ping-pong, end to start), each once or cycled, plus
/// None.
/// </summary>
public enum ChangeType
{
	StartToEnd,
	StartToEndCycled,
	PingPong,
	PingPongCycled,
	EndToStart,
	EndToStartCycled,
	None
}

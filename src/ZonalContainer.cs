/// <summary>
/// A group of elements laid over one zone of a location (the emitter over its hidden-object zone),
/// shown, hidden and faded together.
/// </summary>
public class ZonalContainer : GameContainer
{
}

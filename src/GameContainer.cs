/// <summary>
/// A group of elements: what it holds is shown, hidden, faded and moved with it (GameElement passes
/// visibility and opacity down).
/// </summary>
public class GameContainer : GameElement
{
}

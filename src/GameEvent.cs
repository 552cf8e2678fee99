/// <summary>
/// An event from a scene element to its handlers: a handler marks it processed, or keeps the held
/// tool with shouldDropTool.
/// </summary>
public class GameEvent {
  public MouseResponder author;
  public bool processed;
  public bool shouldDropTool = true;
}

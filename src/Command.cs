/// <summary>
/// A console command: the handler that runs it.
/// </summary>
public class Command {
  public CommandHandler handler;
}

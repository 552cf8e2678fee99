/// <summary>
/// A location's picture on a journal (map) page: greyed, locked or made a link by MapScreen.
/// </summary>
public class JournalPicture : Sprite
{
}

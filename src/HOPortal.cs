/// <summary>
/// The zone that leads into a hidden-object scene; the level links it like any active zone
/// (CreateHOLink).
/// </summary>
public class HOPortal : ActiveZone
{
}

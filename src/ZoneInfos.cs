/// <summary>
/// Plain data structs tying zones to tool tasks, zooms, portals and applied tools, each with an
/// availability flag, plus one linking an object to a named ready state and its value.
/// </summary>
public struct ToolTasksInfo
{
	public string zoneName;

	public bool available;
}

public struct ZoomsInfo
{
	public string zoomName;

	public string zoneName;

	public bool available;
}

public struct PortalsInfo
{
	public string levelName;

	public string zoneName;

	public bool available;
}

public struct MiniQuestsInfo
{
	public string objectName;

	public string readyStateName;

	public bool readyStateValue;
}

public struct ApplyToolTasksInfo
{
	public string zoneName;

	public string toolName;

	public bool available;
}

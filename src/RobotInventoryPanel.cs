/// <summary>
/// The robot's inventory, shown in place of the inventory panel while the robot is on the scene
/// (RobotAssistant.StartRobotInteractive); hidden, it is inactive.
/// </summary>
public class RobotInventoryPanel : GenericPanel<RobotInventoryPanel>
{
    private void Awake()
    {
        s_instance = this;
        Hide();
    }

    public override void ShowThis()
    {
        base.ShowThis();
        gameObject.SetActive(true);
    }

    public override void HideThis()
    {
        base.HideThis();
        gameObject.SetActive(false);
    }
}

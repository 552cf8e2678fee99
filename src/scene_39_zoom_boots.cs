/*
 * Finding "39_bootlace" clears the "mq_37_need_to_take_strings" mini-quest flag, plays a pickup
 * sound on fresh completion only, and disables the zoom.
 */
using UnityEngine;

public class scene_39_zoom_boots : ZoomSceneRound
{

    [SerializeField]
    private ActiveZone m_zoneFindBootlace;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc39_zoom_boots");
    }

    public override void Start()
    {
        base.Start();
        AddFindToolTask("39_bootlace", m_zoneFindBootlace, delegate(Task task)
        {
            GameState.Set("mq_37_need_to_take_strings", false);
            if (!task.complete)
            {
                AudioSystem.PlaySound("39/39_pick_bootlace", false);
            }
            Disable();
        });
    }

    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void ValidateLayers()
    {
        base.ValidateLayers();
    }
}

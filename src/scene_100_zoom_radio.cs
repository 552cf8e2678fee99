/*
 * A zoom holding one radio zone. Triggering it waits 0.1 seconds and plays the king dialog with
 * its voice. When the clip finishes, it sets "37_CE_king_talk_1_fin", which the career bottom
 * scene reads, and then calls Disable.
 */
using UnityEngine;

public class Scene_100_zoom_radio : ZoomSceneWide
{

    public const string GS_CE_KING_TALK_1_FIN = "37_CE_king_talk_1_fin";

    [SerializeField]
    private ActiveZone m_zoneRadio;

    public override void Awake()
    {
        base.Awake();
        Debug.Log("startLoc100_zoom_radio");
    }

    public override void Start()
    {
        base.Start();
        // Unlike the portal trigger in the bottom scene, this callback ignores task.complete, so
        // the dialog plays each time the callback runs.
        AddTriggerTask(m_zoneRadio, delegate(Task task)
        {
            base.AddTimer(0.1f, delegate(Timer timer)
            {
                PlayMovie("37_CE_king_dialog_1", 8.52f, "37_CE_king_dialog_1.srt", delegate
                {
                    PlayVoice("100/37_CE_king_dialog_1_voice");
                }).onFinish = delegate
                {
                    GameState.SetIfNot("37_CE_king_talk_1_fin");
                    Disable();
                };
            });
        }, null);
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

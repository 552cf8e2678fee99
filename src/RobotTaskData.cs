/*
 * Plain holder for one robot trip: forward and return sequences, trigger element, optional scroll
 * position, click and return callbacks.
 */
using UnityEngine;

public class RobotTaskData
{
    public CompositionSequence animationForward { get; set; }
    public CompositionSequence animationReturn { get; set; }
    public GameElement         trigger { get; set; }

    public Vector2?            scrollPosition { get; set; }
    public Action              onClick { get; set; }
    public Action              onReturned { get; set; }
}

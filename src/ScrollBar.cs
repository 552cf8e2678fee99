/// <summary>
/// A slider whose knob callers place themselves through UpdateKnobPosition (ArcSlider bends it on
/// an arc); the value, range, dragging and step buttons are LinearSlider's.
/// </summary>
public class ScrollBar : LinearSlider
{
}

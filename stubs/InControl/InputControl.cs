// Stand-in for InControl.InputControl (InControl input library, not available here): a named control of a pad
// (Action1, DPadUp, ...); all its behaviour is in OneAxisInputControl.
namespace InControl
{
    public class InputControl : InputControlBase
    {
    }
}

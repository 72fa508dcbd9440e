// Stand-in for InControl.InputControlBase (InControl input library, not available here): the base of a pad
// control; all its behaviour is in OneAxisInputControl.
namespace InControl
{
    public class InputControlBase : OneAxisInputControl
    {
    }
}

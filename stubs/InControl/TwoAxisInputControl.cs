// Stand-in for InControl.TwoAxisInputControl (InControl input library, not available here): a stick made of two
// axes; it is pressed while either axis is, and WasPressed in the frame it went from centred to pushed.
namespace InControl
{
    public class TwoAxisInputControl
    {
        readonly OneAxisInputControl x;
        readonly OneAxisInputControl y;

        internal TwoAxisInputControl(OneAxisInputControl x, OneAxisInputControl y)
        {
            this.x = x;
            this.y = y;
        }

        public bool WasPressed => (x.IsPressed || y.IsPressed) && !(x.wasDown || y.wasDown);
    }
}

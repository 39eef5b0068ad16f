using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
            // Label is never focusable by default; this plus TabStop lets tabbing reach it.
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }
    }
}

/*
 * A label that can take keyboard focus and be reached by Tab.
 */
namespace Com.daldaTia.WorkAddInRes
{
    using System.Windows.Forms;

    public class CustomLabel : Label
    {
        public CustomLabel()
        {
            // Labels are not selectable by default, so focus would skip this one.
            this.SetStyle(ControlStyles.Selectable, true);
            this.TabStop = true;
        }
    }
}

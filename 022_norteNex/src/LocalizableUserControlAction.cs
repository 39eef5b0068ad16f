using System.Drawing;
using System.Windows.Forms;

namespace norteNex
{
    /// <summary>
    /// Layout of the action bar: three buttons right-aligned (left, middle, right).
    /// </summary>
    public class LocalizableUserControlAction : UserControl
    {
        protected Button btnLeft;
        protected Button btnMiddle;
        protected Button btnRight;

        public LocalizableUserControlAction()
        {
            btnLeft = new Button { Name = "btnLeft", Size = new Size(100, 30), Location = new Point(226, 13), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            btnMiddle = new Button { Name = "btnMiddle", Size = new Size(100, 30), Location = new Point(336, 13), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            btnRight = new Button { Name = "btnRight", Size = new Size(100, 30), Location = new Point(446, 13), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            SuspendLayout();
            Size = new Size(560, 56);
            Name = "LocalizableUserControlAction";
            Controls.Add(btnLeft);
            Controls.Add(btnMiddle);
            Controls.Add(btnRight);
            ResumeLayout(false);
        }
    }
}

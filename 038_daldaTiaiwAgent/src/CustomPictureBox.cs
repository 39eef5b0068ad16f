using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    public class CustomPictureBox : PictureBox
    {
        public CustomPictureBox()
        {
            // PictureBox is not selectable by default, so without this style it cannot receive
            // focus even with TabStop set.
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        protected override System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
        {
            // Screen readers use this object, so the box is reported as a push button.
            return new CustomPictureBoxAccessibleObject(this);
        }
    }

    internal class CustomPictureBoxAccessibleObject : Control.ControlAccessibleObject
    {
        public CustomPictureBoxAccessibleObject(CustomPictureBox owner) : base(owner)
        {
        }

        public override string Name
        {
            get
            {
                // An empty AccessibleName still counts as set; only null falls back to Text.
                var value = Owner.AccessibleName;
                if (value != null)
                    return value;

                return ((CustomPictureBox)Owner).Text;
            }
            set
            {
                base.Name = value;
            }
        }
        public override AccessibleRole Role { get => AccessibleRole.PushButton; }
    }
}

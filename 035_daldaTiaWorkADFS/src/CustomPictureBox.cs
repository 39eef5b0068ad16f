/*
 * Makes a picture box present itself to accessibility clients as a push button, named by its
 * AccessibleName or, when that is null, by its Text.
 */
using System.Windows.Forms;

namespace daldaTia.Work.ADFS
{
    internal class CustomPictureBox : PictureBox
    {
        protected override AccessibleObject CreateAccessibilityInstance()
        {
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
            // Only a null AccessibleName falls back to Text, so an empty AccessibleName is still
            // returned as the name.
            get => Owner.AccessibleName ?? ((CustomPictureBox)Owner).Text; 
            set => base.Name = value; 
        }
        public override AccessibleRole Role => AccessibleRole.PushButton;
    }    
}

/*
 * Makes a label and a picture box reachable by keyboard focus. The label can raise an event when
 * it gets focus. The picture box reports itself to accessibility tools as a named push button.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace norteNex
{
    [ExcludeFromCodeCoverage]
    public class CustomLabel : Label
    {
        public CustomLabel()
        {
            // Setting the Selectable style together with TabStop puts the label into the tab
            // order, which a plain Label skips.
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        public bool AutoTabbing { get; set; }

        public event EventHandler TabbingOut;

        public void DisableEnhancedAccessibility()
        {
            // Undoes the constructor's settings, so the label stops taking focus; since TabStop is
            // then false, WndProc no longer raises TabbingOut.
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        /// <summary>
        /// TabbingOut fires only when both TabStop and AutoTabbing are true, and it fires before
        /// the base class handles the focus message.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // 7 is WM_SETFOCUS
            if ((m.Msg == 7) && TabStop && AutoTabbing)
            {
                TabbingOut?.Invoke(this, EventArgs.Empty);
            }
            base.WndProc(ref m);
        }
    }

    [ExcludeFromCodeCoverage]
    public class CustomPictureBox : PictureBox
    {
        private IContainer components;

        public CustomPictureBox()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            // Accessibility clients receive the custom object below instead of the default one.
            return new CustomPictureBoxAccessibleObject(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }

    [ExcludeFromCodeCoverage]
    class CustomPictureBoxAccessibleObject : System.Windows.Forms.Control.ControlAccessibleObject
	{
        public CustomPictureBoxAccessibleObject(CustomPictureBox owner)
            : base(owner)
        {
        }

		public override String Name {
			get {
				// When AccessibleName is null, the control's Text is used instead; for example,
				// with no AccessibleName and Text "Save", the name is "Save".
				var name = Owner.AccessibleName;
				if (name != null)
					return name;
				return ((CustomPictureBox)this.Owner).Text;
			}
			set {
				base.Name = value;
			}
		}

        public override AccessibleRole Role
        { 
            get
            {
                // The role is fixed, so assistive tools always announce the picture box as a
                // button.
                return AccessibleRole.PushButton;
            }
        }
    }

}

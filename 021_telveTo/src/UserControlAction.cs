/*
 * Shows a bar of three buttons: left, middle and right. Each property reads or writes its button
 * directly. Each button's Click is raised again as this control's own event, so callers never wire
 * up the buttons themselves. On Load, each button that is visible and has no text gets a default
 * localized label. The right button always falls back to the close label. Release detaches the
 * handlers that the constructor attached.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using norteNex;

namespace telveTo
{
    [ExcludeFromCodeCoverage]
    public class UserControlAction : LocalizableUserControlAction, IWUserControlAction
    {
        public string ButtonLeftText
        {
            get { return btnLeft.Text; }
            set { btnLeft.Text = value; }
        }

        public bool ButtonLeftEnabled
        {
            get { return btnLeft.Enabled; }
            set { btnLeft.Enabled = value; }
        }

        public bool ButtonLeftVisible
        {
            get { return btnLeft.Visible; }
            set { btnLeft.Visible = value; }
        }

        public string ButtonMiddleText
        {
            get { return btnMiddle.Text; }
            set { btnMiddle.Text = value; }
        }

        public bool ButtonMiddleEnabled
        {
            get { return btnMiddle.Enabled; }
            set { btnMiddle.Enabled = value; }
        }

        public bool ButtonMiddleVisible
        {
            get { return btnMiddle.Visible; }
            set { btnMiddle.Visible = value; }
        }

        public string ButtonRightText
        {
            get { return btnRight.Text; }
            // An empty or null value never leaves the right button blank. It becomes the close
            // label at once, so setting "" gives IDS_CLOSE.
            set
            {
                btnRight.Text = value;
                if (string.IsNullOrEmpty(value))
                {
                    btnRight.Text = LocalizableResources.IDS_CLOSE;
                }
            }
        }

        public bool ButtonRightEnabled
        {
            get { return btnRight.Enabled; }
            set { btnRight.Enabled = value; }
        }

        public bool ButtonRightVisible
        {
            get { return btnRight.Visible; }
            set { btnRight.Visible = value; }
        }

        public event EventHandler ButtonLeftClicked;

        public event EventHandler ButtonMiddleClicked;

        public event EventHandler ButtonRightClicked;

        public UserControlAction()
        {
            RegisterEventHandlers();
        }

        /// <summary>
        /// Hides the left and middle buttons and turns the right button into a close button whose
        /// enabled state the caller chooses.
        /// </summary>
        public void ShowOnlyClose(bool rightButtonEnabled)
        {
            btnLeft.Visible = false;
            btnMiddle.Visible = false;

            btnRight.Text = LocalizableResources.IDS_CLOSE;
            btnRight.Enabled = rightButtonEnabled;
            btnRight.Visible = true;
        }

        /// <summary>
        /// Unlike ShowOnlyClose, this leaves the right button's Enabled state as it was, so a
        /// button disabled earlier stays disabled.
        /// </summary>
        public void ShowOnlyCancel()
        {
            btnLeft.Visible = false;
            btnMiddle.Visible = false;

            btnRight.Text = LocalizableResources.IDS_CANCEL;
            btnRight.Visible = true;
        }

        private void RegisterEventHandlers()
        {
            Load += UserControlAction_Load;
            btnLeft.Click += BtnLeft_Click;
            btnMiddle.Click += BtnMiddle_Click;
            btnRight.Click += BtnRight_Click;
        }

        /// <summary>
        /// Each SetButton method reads its properties back from the same button, so the text,
        /// enabled and visible assignments keep their current values. What this step changes is the
        /// default text given to empty buttons.
        /// </summary>
        private void UserControlAction_Load(object sender, EventArgs e)
        {
            SetButtonLeft();
            SetButtonMiddle();
            SetButtonRight();
        }

        private void SetButtonLeft()
        {
            btnLeft.Text = ButtonLeftText;
            btnLeft.Enabled = ButtonLeftEnabled;
            btnLeft.Visible = ButtonLeftVisible;
            // The left button gets the repair label only when its text is empty and it is visible.
            // A hidden empty button stays empty.
            if (string.IsNullOrEmpty(ButtonLeftText) && btnLeft.Visible)
            {
                btnLeft.Text = LocalizableResources.IDS_REPAIR;
            }
        }

        private void SetButtonMiddle()
        {
            btnMiddle.Text = ButtonMiddleText;
            btnMiddle.Enabled = ButtonMiddleEnabled;
            btnMiddle.Visible = ButtonMiddleVisible;
            if (string.IsNullOrEmpty(ButtonMiddleText) && btnMiddle.Visible)
            {
                btnMiddle.Text = LocalizableResources.IDS_UNINSTALL;
            }
        }

        private void SetButtonRight()
        {
            btnRight.Text = ButtonRightText;
            btnRight.Enabled = ButtonRightEnabled;
            btnRight.Visible = ButtonRightVisible;
            // The right button gets the close label whenever its text is empty, whether it is
            // visible or not.
            if (string.IsNullOrEmpty(ButtonRightText))
            {
                btnRight.Text = LocalizableResources.IDS_CLOSE;
            }
        }

        private void BtnLeft_Click(object sender, EventArgs e)
        {
            // Passes the button itself as the sender, so subscribers see the inner button and not
            // this control.
            ButtonLeftClicked?.Invoke(sender, e);
        }

        private void BtnMiddle_Click(object sender, EventArgs e)
        {
            ButtonMiddleClicked?.Invoke(sender, e);
        }

        private void BtnRight_Click(object sender, EventArgs e)
        {
            ButtonRightClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Reverses RegisterEventHandlers one handler at a time, so after this call clicks and Load
        /// no longer reach this control.
        /// </summary>
        public void Release()
        {
            Load -= UserControlAction_Load;
            btnLeft.Click -= BtnLeft_Click;
            btnMiddle.Click -= BtnMiddle_Click;
            btnRight.Click -= BtnRight_Click;
        }
    }
}

/*
 * A modal dialog with a title, a message of up to three visible lines, a "don't show again" check
 * box and OK/Cancel buttons. The caller sets DialogTitle and DialogMessage, and optionally the
 * button captions, then calls ShowMessageBox. The Load handler checks those values, splits the
 * message into lines, widens the form to fit the text and folds all lines into one label that
 * paints them itself. After the dialog closes, the caller reads DoNotShowAgainOption, which the
 * FormClosed handler copies from the check box. When enhanced accessibility is on, the title and
 * first message label move focus on with a delayed Tab key.
 */
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
    public class WEditLinksToFilesMessageBox : LocalizableEditLinksToFilesMessageBox, IEditLinksToFilesMessageBox
    {
        #region Constructors
        /// <summary>
        /// Handlers are attached once here. Both the Cancel button and the Close button go through
        /// ButtonCancel_Click, so closing from the title bar area also returns Cancel.
        /// </summary>
        public WEditLinksToFilesMessageBox()
        {
            Load += new EventHandler(WLinkToFileMessageBox_Load);
            FormClosed += new FormClosedEventHandler(WEditLinksToFilesMessageBox_FormClosed);
            buttonOK.Click += new EventHandler(ButtonOK_Click);
            buttonCancel.Click += new EventHandler(ButtonCancel_Click);
            buttonClose.Click += new EventHandler(ButtonCancel_Click);
            labelTitle.MouseDown += new MouseEventHandler(LabelTitle_MouseDown);
            panelMessage.Paint += new PaintEventHandler(PanelMessage_Paint);
            labelLine1.Paint += new PaintEventHandler(LabelLine1_Paint);
            // The setting is read once, at construction, so changing it later has no effect on an
            // existing instance.
            if (WOptionsSettings.Accessibility.Enhanced)
            {
                labelLine1.AutoTabbing = true;
                labelLine1.TabbingOut += new EventHandler(LabelLine1_TabbingOut);
                labelTitle.AutoTabbing = true;
                labelTitle.TabbingOut += new EventHandler(LabelTitle_TabbingOut);
            }
            else
            {
                // With enhanced accessibility off, no TabbingOut handler is attached, so the
                // delayed Tab logic below never runs.
                labelTitle.DisableEnhancedAccessibility();
                labelLine1.DisableEnhancedAccessibility();
            }
        }
        #endregion  Constructors
        #region Methods   -- public static
        /// <summary>
        /// This method is used to return instance of an object that implements the interface
        /// IEditLinksToFilesMessageBox.
        /// </summary>
        /// <returns>
        /// This method returns an instance of WEditLinksToFilesMessageBox object.
        /// </returns>
        public static IEditLinksToFilesMessageBox CreateInstance()
        {
            return new WEditLinksToFilesMessageBox();
        }
        #endregion Methods   -- public static
        #region Properties -- public
        /// <summary>
        /// This property gets and sets the title of the dialog box.
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        /// This property gets and sets the text of the "Message" section for the dialog box UI.
        /// </summary>
        public string DialogMessage { get; set; }

        /// <summary>
        /// This property gets and sets the text of OK button.
        /// </summary>
        public string OkButtonCaption { get; set; }

        /// <summary>
        /// This property gets and sets the text of Cancel button.
        /// </summary>
        public string CancelButtonCaption { get; set; }

        /// <summary>
        /// This property gets whether user has selected the don't show this option.
        /// </summary>
        public bool DoNotShowAgainOption { get; private set; }

        #endregion Properties -- public

        #region Methods   -- public
        /// <summary>
        /// This method shows the dialog.  It needs to be called after the parameters are set for the caption and message.
        /// </summary>
        /// <returns>
        /// Whether user has pressed the OK button or not.
        /// </returns>
        public DialogResult ShowMessageBox()
        {
            // This blocks until a button handler closes the form, and returns the DialogResult set
            // by that handler.
            return ShowDialog();
        }

        #endregion Methods   -- public
        #region Methods   -- private
        private void WLinkToFileMessageBox_Load(object sender, EventArgs e)
        {
            // These checks run before the try block, so an empty title or message escapes to the
            // caller of ShowMessageBox instead of being logged.
            if (string.IsNullOrEmpty(DialogTitle))
                throw new MissingMemberException("DialogTitle is empty");

            if (string.IsNullOrEmpty(DialogMessage))
                throw new MissingMemberException("DialogMessage is empty");

            // Layout is resumed after the catch block, so it still runs when a step inside the try
            // block throws and that exception is logged.
            SuspendLayout();
            try
            {
                buttonClose.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Close);
                buttonClose.AccessibleName = LocalizableResources.labelClose;
                labelTitle.Text = DialogTitle;
                // The check box is reset on every load, so DoNotShowAgainOption is true only if
                // the user ticks it during this showing.
                checkBoxAskOption.Checked = false;

                // An empty or null caption keeps the button's existing text.
                if (!string.IsNullOrEmpty(OkButtonCaption))
                    buttonOK.Text = OkButtonCaption;

                if (!string.IsNullOrEmpty(CancelButtonCaption))
                    buttonCancel.Text = CancelButtonCaption;

                // Both the two-character escape sequence "\n" and a real newline split lines, so
                // "A\nB" from a resource string and a literal line break give the same two lines.
                // Only the first three lines are shown, but any extra lines still go into the
                // accessible name below.
                string[] messages = DialogMessage.Replace("\\n", "\n").Split('\n');
                labelLine1.Text = messages[0];
                labelLine2.Text = ((messages.Length > 1) ? messages[1] : string.Empty);
                labelLine3.Text = ((messages.Length > 2) ? messages[2] : string.Empty);

                using (Graphics g = this.CreateGraphics())
                {
                    SizeF sizeLine1 = g.MeasureString(labelLine1.Text, labelLine1.Font);
                    SizeF sizeLine2 = g.MeasureString(labelLine2.Text, labelLine2.Font);
                    SizeF sizeLine3 = g.MeasureString(labelLine3.Text, labelLine3.Font);
                    // The width of five capital letters is added as a margin to the widest line.
                    SizeF sizeIndent = g.MeasureString("AAAAA", labelLine3.Font);
                    // Each line width is rounded by adding 0.5 before the maximum is taken.
                    // Example: widths 200.3, 150 and 0 with an indent of 40 give (int)(200.8 + 40)
                    // = 240.
                    int textWidth = (int)(Math.Max(Math.Max(sizeLine1.Width + 0.5, sizeLine2.Width + 0.5), sizeLine3.Width + 0.5) + sizeIndent.Width);
                    // The form only grows, never shrinks. With the example above and labelLine1 at
                    // 220 wide, the form gains 20 pixels and labelLine1 becomes 240 wide.
                    if (textWidth > (labelLine1.Width))
                    {
                        Size = new Size(Width + textWidth - labelLine1.Width, Height);
                        labelLine1.Size = new Size(textWidth, labelLine1.Height);
                    }
                }
                // labelLine1 is made tall enough to hold all three lines, and the other two labels
                // are hidden. Their positions and text stay in place for LabelLine1_Paint to read.
                labelLine1.Size = new Size(labelLine1.Width, (labelLine1.Height + labelLine2.Height + labelLine3.Height));
                labelLine2.Visible = false;
                labelLine3.Visible = false;
                // Screen readers get the whole message as one string, including lines past the
                // third.
                labelLine1.AccessibleName = string.Join(" ", messages);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Irrelevant, ex);
            }
            ResumeLayout();
        }

        private void LabelLine1_Paint(object sender, PaintEventArgs e)
        {
            // The background is cleared first because the text is drawn directly rather than by
            // the label's normal rendering. The hidden labels' Location values, taken relative to
            // labelLine1, are reused as draw positions.
            e.Graphics.FillRectangle(SystemBrushes.Window, labelLine1.DisplayRectangle);
            // The first line is drawn at the label's own origin, and the others at their hidden
            // labels' offsets.
            e.Graphics.DrawString(labelLine1.Text, labelLine1.Font, SystemBrushes.ControlText, Point.Empty);
            e.Graphics.DrawString(labelLine2.Text, labelLine2.Font, SystemBrushes.ControlText, labelLine2.Location - new Size(labelLine1.Location));
            e.Graphics.DrawString(labelLine3.Text, labelLine3.Font, SystemBrushes.ControlText, labelLine3.Location - new Size(labelLine1.Location));
        }

        private void WEditLinksToFilesMessageBox_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // The result is captured on close so it can still be read after the form's
                // controls are gone.
                DoNotShowAgainOption = checkBoxAskOption.Checked;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Irrelevant, ex);
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult before Close makes ShowDialog return Cancel.
                DialogResult = DialogResult.Cancel;
                Close();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Irrelevant, ex);
            }
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult before Close makes ShowDialog return OK.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Irrelevant, ex);
            }
        }

        private void PanelMessage_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The pen is disposed after both lines are drawn.
                using (Pen pen = new Pen(Color.FromArgb(224, 224, 224)))
                {
                    e.Graphics.DrawLine(pen, new Point(0, 0), new Point(panelMessage.Width, 0));
                    // Height - 1 keeps the bottom border inside the panel's drawable area.
                    e.Graphics.DrawLine(pen, new Point(0, (panelMessage.Height - 1)), new Point(panelMessage.Width, (panelMessage.Height - 1)));
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Irrelevant, ex);
            }
        }

        private void LabelTitle_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Only presses that FormUtils.IsMouseClick accepts start the form message below.
                if (FormUtils.IsMouseClick(e.Button))
                {
                    // Mouse capture is released before the form processes the created message, so
                    // the label no longer holds the mouse input.
                    labelTitle.Capture = false;
                    Message msg = Message.Create(Handle, 161, new IntPtr(2), IntPtr.Zero);
                    WndProc(ref msg);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Irrelevant, ex);
            }
        }

        private void LabelLine1_TabbingOut(object sender, EventArgs e)
        {
            // The wait runs on a background task so the UI thread is not blocked during the
            // one-second delay.
            IWorkTask.Run_Async.Invoke(() =>
            {
                IWorkThread.Sleep.Invoke(1000);
                TryTabOut(labelLine1);
            });
        }

        private void LabelTitle_TabbingOut(object sender, EventArgs e)
        {
            IWorkTask.Run_Async.Invoke(() =>
            {
                IWorkThread.Sleep.Invoke(1000);
                TryTabOut(labelTitle);
            });
        }

        private void TryTabOut(CustomLabel label)
        {
            // Calls arriving from the background task are re-run on the UI thread, because focus
            // checks and SendKeys need the thread that owns the form.
            if (InvokeRequired)
            {
                Invoke(new Action(() => TryTabOut(label)));
                return;
            }
            try
            {
                // The Tab is sent only if the label still has focus after the delay. If the user
                // has moved focus on already, nothing happens.
                if (label.Focused && label.AutoTabbing)
                {
                    SendKeys.Send("{TAB}");
                    // AutoTabbing is switched off after the first automatic Tab, so each label
                    // tabs out at most once per dialog instance.
                    label.AutoTabbing = false;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Irrelevant, ex);
            }
        }
        #endregion Methods   -- private

    }
}

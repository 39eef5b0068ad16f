/*
 * A modal check-in dialog with Yes and No buttons, three radio options (replace the original, save
 * a new version, save a new document), an email-preview check box and a message label. It is the
 * passive view of the CoAuthorCheckinFormPresenter built in its constructor. The public option and
 * message properties forward to that presenter. Button clicks, loading and closing are raised
 * again as view events. The view methods below let the presenter read and set the controls; each
 * one re-runs itself on the UI thread through Invoke when called from another thread.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using SolleNix.Extension.CoAuthor.Properties;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class CoAuthorCheckinForm : LocalizableCoAuthorCheckinForm, IfCoAuthorCheckinForm, IfCoAuthorCheckinFormView
    {
        /// <summary>
        /// Callers get the dialog through this delegate, so assigning another Func swaps in a
        /// different IfCoAuthorCheckinForm; the default builds a new form on every call.
        /// </summary>
        public static Func<IfCoAuthorCheckinForm> CreateInstance { get; set; } = () => { return new CoAuthorCheckinForm(); };

        /// <summary>
        /// Holds the option and message state that the public properties below forward to.
        /// </summary>
        private CoAuthorCheckinFormPresenter Presenter { get; set; }
        public CoAuthorCheckinForm() 
        {
            // The presenter is created before the handlers are wired, so it already exists when
            // Load or a button click fires; it receives this form as its view.
            Presenter = new CoAuthorCheckinFormPresenter(this);
            RegisterEventHandlers();
        }

        /// <summary>
        /// ViewLoad fires only after the message label has been replaced in the Load handler;
        /// ViewClosing passes on the original FormClosingEventArgs.
        /// </summary>
        public event EventHandler ViewLoad;
        public event FormClosingEventHandler ViewClosing;
        public event EventHandler ButtonNoClicked;
        public event EventHandler ButtonYesClicked;

        /// <summary>
        /// Called once from the constructor; calling it again would subscribe each handler twice,
        /// and every event would then fire twice.
        /// </summary>
        private void RegisterEventHandlers()
        {
            buttonYes.Click += new EventHandler(buttonYes_Click);
            buttonNo.Click += new EventHandler(buttonNo_Click);

            FormClosing += CoAuthorCheckinForm_FormClosing;

            Load += CoAuthorCheckinForm_Load;
        }
        /// <summary>
        /// These seven properties keep no state in the form: each getter and setter goes straight
        /// to the presenter, so they report what the presenter holds and not the live control
        /// state.
        /// </summary>
        public bool ReplaceOriginalEnabled
        {
            get { return Presenter.ReplaceOriginalEnabled; }
            set { Presenter.ReplaceOriginalEnabled = value; }
        }
        public bool NewVersionEnabled
        {
            get { return Presenter.NewVersionEnabled; }
            set { Presenter.NewVersionEnabled = value; }
        }
        public bool NewDocumentEnabled
        {
            get { return Presenter.NewDocumentEnabled; }
            set { Presenter.NewDocumentEnabled = value; }
        }
        public string Message
        {
            get { return Presenter.Message; }
            set { Presenter.Message = value; }
        }
        public bool ReplaceOriginalChecked
        {
            get { return Presenter.ReplaceOriginalChecked; }
            set { Presenter.ReplaceOriginalChecked = value; }
        }
        public bool NewVersionChecked
        {
            get { return Presenter.NewVersionChecked; }
            set { Presenter.NewVersionChecked = value; }
        }
        public bool NewDocumentChecked
        {
            get { return Presenter.NewDocumentChecked; }
            set { Presenter.NewDocumentChecked = value; }
        }

        /// <summary>
        /// Explicit implementation, so callers holding the interface get the modal Form.ShowDialog;
        /// the result is the DialogResult that CloseView sets.
        /// </summary>
        DialogResult IfCoAuthorCheckinForm.ShowDialog()
        {
            return ShowDialog();
        }

        private void CoAuthorCheckinForm_Load(object sender, EventArgs e)
        {
            // Layout is suspended while the label is swapped, then resumed before ViewLoad is
            // raised.
            SuspendLayout();

            // The field is reassigned to the control that CustomLabel.Replace returns, so every
            // later method that uses labelMessage works on that returned control.
            labelMessage = CustomLabel.Replace(labelMessage);
            
            ResumeLayout();

            ViewLoad?.Invoke(this, EventArgs.Empty);
        }

        private void MoveControl(Control c, int hDist, int wDist = 0)
        {
            // move components relative to parent Form
            c.Location = new Point(c.Location.X + wDist, c.Location.Y + hDist);
        }

        private void CoAuthorCheckinForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            // The same event-args object is handed on, so a handler that sets Cancel on it affects
            // this close.
            ViewClosing?.Invoke(this, e);
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            ButtonNoClicked?.Invoke(this, e);
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
             ButtonYesClicked?.Invoke(this, e);
        }

        #region IfCoAuthorCheckinFormView

        public void CloseView(DialogResult result)
        {
            // Invoke blocks until the call has run on the UI thread; the return stops the control
            // from also being touched on the calling thread.
            if (InvokeRequired)
            {
                Invoke(new Action(() => { CloseView(result); }));
                return;
            }

            // DialogResult is set before Close, so ShowDialog returns this value.
            DialogResult = result;
            Close();
        }

        public bool IsOptionReplaceOriginalChecked()
        {
            var isChecked = false;

            // The lambda writes into the captured local, and Invoke returns only after it has run,
            // so the value read on the UI thread is in place before the return.
            if (InvokeRequired)
            {
                Invoke(new Action(() => { isChecked = IsOptionReplaceOriginalChecked(); }));
            }
            else
            {
                isChecked = radioButtonReplaceOriginal.Checked;
            }

            return isChecked;
        }
        public void EnableOptionReplaceOriginal(bool enable)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { EnableOptionReplaceOriginal(enable); }));
                return;
            }

            radioButtonReplaceOriginal.Enabled = enable;
        }
        public void CheckOptionReplaceOriginal(bool check)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { CheckOptionReplaceOriginal(check); }));
                return;
            }

            radioButtonReplaceOriginal.Checked = check;
        }

        public bool IsOptionNewVersionChecked()
        {
            var isChecked = false;

            if (InvokeRequired)
            {
                Invoke(new Action(() => { isChecked = IsOptionNewVersionChecked(); }));
            }
            else
            {
                isChecked = radioButtonNewVersion.Checked;
            }

            return isChecked;
        }
        public void EnableOptionNewVersion(bool enable)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { EnableOptionNewVersion(enable); }));
                return;
            }

            radioButtonNewVersion.Enabled = enable;
        }
        public void CheckOptionNewVersion(bool check)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { CheckOptionNewVersion(check); }));
                return;
            }

            radioButtonNewVersion.Checked = check;
        }

        public bool IsOptionNewDocumentChecked()
        {
            var isChecked = false;

            if (InvokeRequired)
            {
                Invoke(new Action(() => { isChecked = IsOptionNewDocumentChecked(); }));
            }
            else
            {
                isChecked = radioButtonNewDocument.Checked;
            }

            return isChecked;
        }
        public void EnableOptionNewDocument(bool enable)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { EnableOptionNewDocument(enable); }));
                return;
            }

            radioButtonNewDocument.Enabled = enable;
        }
        public void CheckOptionNewDocument(bool check)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { CheckOptionNewDocument(check); }));
                return;
            }

            radioButtonNewDocument.Checked = check;
        }
        /// <summary>
        /// Reads the check box rather than a radio button; unlike the three radio options, it has
        /// no enable method here.
        /// </summary>
        public bool IsOptionEmailPreviewChecked()
        {
            var isChecked = false;

            if (InvokeRequired)
            {
                Invoke(new Action(() => { isChecked = IsOptionEmailPreviewChecked(); }));
            }
            else
            {
                isChecked = checkBoxReviewInOutlook.Checked;
            }

            return isChecked;
        }
        public void CheckOptionEmailPreview(bool check)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { CheckOptionEmailPreview(check); }));
                return;
            }

            checkBoxReviewInOutlook.Checked = check;
        }

        public void MaximizeMessageBox()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { MaximizeMessageBox(); }));
                return;
            }

            // The label may grow as wide as the span from its own left edge to the right edge of
            // the No button, and as tall as 1000 pixels; for example, No at X=300 with width 80
            // and the label at X=12 gives 368.
            labelMessage.MaximumSize = new Size(buttonNo.Location.X + buttonNo.Width - labelMessage.Location.X, 1000);
        }
        public void ShowMessage(string message)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ShowMessage(message); }));
                return;
            }

            labelMessage.Text = message;
        }
        public void SuspendViewLayout()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { SuspendViewLayout(); }));
                return;
            }

            SuspendLayout();
        }
        public void ResumeViewLayout()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ResumeViewLayout(); }));
                return;
            }

            ResumeLayout(true);
        }
        /// <summary>
        /// Measures with the label's font and no width limit, so the result is the single-line size
        /// of the text; the Graphics object is disposed after use.
        /// </summary>
        public SizeF MeasureString(string message)
        {
            var dim = new SizeF(0, 0);

            if (InvokeRequired)
            {
                Invoke(new Action(() => { dim = MeasureString(message); }));
            }
            else
            {
                using (Graphics g = CreateGraphics())
                {
                    dim = g.MeasureString(message, labelMessage.Font);
                }
            }

            return dim;
        }

        /// <summary>
        /// Returns the label's current size, which reflects any MaximumSize set by
        /// MaximizeMessageBox.
        /// </summary>
        public Size GetMessageBoxSize()
        {
            Size dim = new Size(0, 0);

            if (InvokeRequired)
            {
                Invoke(new Action(() => { dim = GetMessageBoxSize(); }));
            }
            else
            {
                dim = labelMessage.Size;
            }

            return dim;
        }
        /// <summary>
        /// Deltas are added to the current outer size: a 400x300 form with (0, 40) becomes 400x340,
        /// and negative deltas shrink it.
        /// </summary>
        public void ResizeView(int wDelta, int hDelta)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ResizeView(wDelta, hDelta); }));
                return;
            }

            Size = new Size(Width + wDelta, Height + hDelta);
        }
        /// <summary>
        /// Uses else instead of an early return, with the same effect: the move happens only on the
        /// UI thread.
        /// </summary>
        public void MoveYesButton(int hDist, int wDist)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { MoveYesButton(hDist, wDist); }));
            }
            else
            {
                MoveControl(buttonYes, hDist, wDist);
            }
        }
        public void MoveNoButton(int hDist, int wDist)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { MoveNoButton(hDist, wDist); }));
            }
            else
            {
                MoveControl(buttonNo, hDist, wDist);
            }

        }

        /// <summary>
        /// hDist shifts the control vertically and wDist horizontally, both relative to its current
        /// location; hDist 40 moves it 40 pixels down.
        /// </summary>
        public void MoveOptionBoxEmailPreview(int hDist, int wDist)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { MoveOptionBoxEmailPreview(hDist, wDist); }));
                return;
            }

            MoveControl(checkBoxReviewInOutlook, hDist, wDist);
        }

        /// <summary>
        /// Moves the whole group box, so the controls inside it keep their positions relative to
        /// it.
        /// </summary>
        public void MoveOptionsGroup(int hDist, int wDist)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { MoveOptionsGroup(hDist, wDist); }));
                return;
            }

            MoveControl(groupBoxOptions, hDist, wDist);
        }

        #endregion
    }
}

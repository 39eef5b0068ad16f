/*
 * Acts as the passive view of a yes/no prompt dialog whose logic lives in
 * CoAuthorPromptFormPresenter, created in the constructor with this form. The form turns button
 * clicks, Load and FormClosing into view events, and exposes small methods for measuring text,
 * resizing, moving controls, setting or reading the check box and closing with a result. Each of
 * those methods first checks InvokeRequired and, when called off the UI thread, reruns itself on
 * it through Invoke, so they can be called from any thread. Message is held by the presenter
 * rather than by the label.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class CoAuthorPromptForm : LocalizableCoAuthorPromptForm, IfCoAuthorPromptForm,
        IfCoAuthorPromptFormView
    {

        private CoAuthorPromptFormPresenter Presenter { get; set; }
        /// <summary>
        /// A settable factory; replacing the delegate changes what every caller of CreateInstance
        /// receives.
        /// </summary>
        public static Func<IfCoAuthorPromptForm> CreateInstance { get; set; } = () => new CoAuthorPromptForm();

        public CoAuthorPromptForm()
        {
            Presenter = new CoAuthorPromptFormPresenter(this);
            RegisterEventHandlers();
        }


        public event EventHandler ViewLoad;
        public event FormClosingEventHandler ViewClosing;
        public event EventHandler ButtonNoClicked;
        public event EventHandler ButtonYesClicked;

        /// <summary>
        /// Runs once from the constructor, so each click, load or closing produces exactly one view
        /// event.
        /// </summary>
        private void RegisterEventHandlers()
        {
            buttonYes.Click += new EventHandler(buttonYes_Click);
            buttonNo.Click += new EventHandler(buttonNo_Click);
            FormClosing += new FormClosingEventHandler(CoAuthorCheckinForm_FormClosing);
            Load += new EventHandler(CoAuthorCheckinForm_Load);
        }

        public string Message
        {
            get => Presenter.Message;
            set => Presenter.Message = value;
        }

        /// <summary>
        /// This explicit implementation lets interface callers get the modal result of
        /// Form.ShowDialog.
        /// </summary>
        DialogResult IfCoAuthorPromptForm.ShowDialog()
        {
            return ShowDialog();
        }

        private void CoAuthorCheckinForm_Load(object sender, EventArgs e)
        {
            SuspendLayout();
            // The label is swapped through CustomLabel.Replace with layout suspended, and this
            // happens before ViewLoad is raised, so handlers of ViewLoad work with the replaced
            // label.
            labelMessage = CustomLabel.Replace(labelMessage);
            ResumeLayout();

            ViewLoad?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Offsets a control by deltas, with hDist vertical and wDist horizontal. For example,
        /// (50,40) moved with hDist 10 and wDist -5 ends at (45,50).
        /// </summary>
        private void MoveControl(Control c, int hDist, int wDist = 0)
        {
            c.Location = new Point(c.Location.X + wDist, c.Location.Y + hDist);
        }

        private void CoAuthorCheckinForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ViewClosing?.Invoke(this, e);
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            ButtonNoClicked?.Invoke(this, EventArgs.Empty);
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            ButtonYesClicked?.Invoke(this, EventArgs.Empty);
        }

        public void SuspendViewLayout()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    SuspendViewLayout();
                }));
                return;
            }

            SuspendLayout();
        }

        public void ResumeViewLayout()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ResumeViewLayout();
                }));
                return;
            }

            ResumeLayout(true);
        }

        /// <summary>
        /// Invoke blocks until the UI-thread call finishes, so the captured dim is set before it is
        /// returned. When nothing runs, it stays 0x0.
        /// </summary>
        public SizeF MeasureString(string message)
        {
            SizeF dim = new SizeF(0, 0);
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    dim = MeasureString(message);
                }));
            }
            else
            {
                using (var graphics = CreateGraphics())
                {
                    // Text is measured with the label's own font so the size matches how the
                    // message renders there; the Graphics object is disposed after use.
                    dim = graphics.MeasureString(message, labelMessage.Font);
                }
            }

            return dim;
        }

        public Size GetMessageBoxSize()
        {
            Size dim = new Size(0,0);
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    dim = GetMessageBoxSize();
                }));
            }
            else
            {
                dim = labelMessage.Size;
            }

            return dim;
        }

        public void ResizeView(int wDelta, int hDelta)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ResizeView(wDelta, hDelta);
                }));
                return;
            }

            // Grows the form by the deltas, and negative values shrink it. For example, 400x200
            // with (0, 30) becomes 400x230.
            Size = new Size(Width + wDelta, Height + hDelta);
        }

        public void MoveYesButton(int hDist, int wDist)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    MoveYesButton(hDist, wDist);
                }));
                return;
            }
            MoveControl(buttonYes, hDist, wDist);
        }

        public void MoveNoButton(int hDist, int wDist)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    MoveNoButton(hDist, wDist);
                }));
                return;
            }
            MoveControl(buttonNo, hDist, wDist);
        }
        public void MoveOptionBox(int hDist, int wDist)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    MoveOptionBox(hDist, wDist);
                }));
                return;
            }
            MoveControl(checkBoxReviewInOutlook, hDist, wDist);
        }

        public void CheckOptionBox(bool check)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    CheckOptionBox(check);
                }));
                return;
            }
            checkBoxReviewInOutlook.Checked = check;
        }

        public void ShowMessage(string message)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowMessage(message);
                }));
                return;
            }
            labelMessage.Text = message;
        }

        public bool IsOptionBoxChecked()
        {
            bool isChecked = false;

            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    isChecked = IsOptionBoxChecked();
                }));
            }
            else
            {
                isChecked = checkBoxReviewInOutlook.Checked;
            }

            return isChecked;
        }

        public void CloseView(DialogResult result)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    CloseView(result);
                }));
                return;
            }
            // DialogResult is set before Close so ShowDialog returns the given result.
            DialogResult = result;
            Close();
        }

        public void MaximizeMessageBox()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    MaximizeMessageBox();
                }));
                return;
            }
            // Caps the label width so it reaches from its left edge to the right edge of the No
            // button, with height capped at 1000. For example, a label at X 12 and a No button at
            // X 300 with width 75 give a maximum width of 363.
            labelMessage.MaximumSize = new Size(buttonNo.Location.X + buttonNo.Width - labelMessage.Location.X, 1000);
        }
    }
}

/*
 * A progress window showing a message label and a loader picture. It serves as the view of the
 * CoAuthorProgressFormPresenter created in its constructor. Message is forwarded to the presenter.
 * Loading raises ViewLoad after the label has been replaced, and Terminate raises ViewTerminate.
 * Each view method re-runs itself on the UI thread through Invoke when called from another thread,
 * so the presenter can size, place, fill and close the window from other threads.
 */
using SolleNix.Extension.CoAuthor.Properties;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class CoAuthorProgressForm : LocalizableCoAuthorProgressForm, IfCoAuthorProgressForm, IfCoAuthorProgressFormView
    {
        /// <summary>
        /// Holds the message state that the Message property forwards to.
        /// </summary>
        private CoAuthorProgressFormPresenter Presenter { get; set; }
        public CoAuthorProgressForm()
        {
            Presenter = new CoAuthorProgressFormPresenter(this);

            RegisterEventHandlers();
        }

        public event EventHandler ViewLoad;
        public event EventHandler ViewTerminate;

        private void RegisterEventHandlers()
        {
            Load += IWorkSimpleProgressForm_Load;
        }

        public string Message
        {
            get { return Presenter.Message; }
            set { Presenter.Message = value; }
        }

        /// <summary>
        /// Exposes the form as its Form base type, so the explicit ShowDialog below calls the modal
        /// Form.ShowDialog.
        /// </summary>
        protected Form Form => this;

        DialogResult IfCoAuthorProgressForm.ShowDialog()
        {
            return Form.ShowDialog();
        }
        private void IWorkSimpleProgressForm_Load(object sender, EventArgs e)
        {
            SuspendLayout();
            
            // The field is reassigned to the control that CustomLabel.Replace returns, so later
            // label calls act on it; ViewLoad is raised only after layout resumes.
            labelMessage = CustomLabel.Replace(labelMessage);

            ResumeLayout();

            ViewLoad?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Only raises ViewTerminate; this method does not close the window itself.
        /// </summary>
        public void Terminate()
        {
            ViewTerminate?.Invoke(this, EventArgs.Empty);
        }

        #region IfCoAuthorProgressFormView
        /// <summary>
        /// A replaceable factory: assigning another Func changes what callers create, and the
        /// default makes a new form on each call.
        /// </summary>
        public static Func<IfCoAuthorProgressForm> CreateInstance { get; set; } = () => { return new CoAuthorProgressForm(); };
        public void CloseView()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { CloseView(); }));
                return;
            }

            Close();
        }
        public void LoadImage(int dpi)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { LoadImage(dpi); }));
                return;
            }

            // load high resolution img
            if (dpi == 125)
            {
                pictureBoxCursor.Image = Resources.Loader_40;
            }
            else if (dpi == 150)
            {
                pictureBoxCursor.Image = Resources.Loader_48;
            }
            else if (dpi == 175)
            {
                pictureBoxCursor.Image = Resources.Loader_56;
            }
            else if (dpi == 200)
            {
                pictureBoxCursor.Image = Resources.Loader_64;
            }
            else
            {
                pictureBoxCursor.Image = Resources.Loader_32;
            }
        }
        public void RelocateImage(Point location, Size dimension)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { RelocateImage(location, dimension); }));
                return;
            }

            // realign cursor to message box
            pictureBoxCursor.Size = dimension;
            // Size is applied before location; both are in the form's client coordinates.
            pictureBoxCursor.Location = location;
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

            ResumeLayout();
        }

        public void CenterViewToScreen()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { CenterViewToScreen(); }));
                return;
            }

            CenterToScreen();
        }

        public void ShowMessage(string message)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { ShowMessage(message); }));
                return;
            }

            labelMessage.Text = Message;
        }

        public bool IsViewHandleCreated()
        {
            bool created = false;

            if (InvokeRequired)
            {
                // The lambda stores the result in the captured local, and Invoke blocks until it
                // has run, so the value is set before the return.
                Invoke(new Action(() => { created = IsViewHandleCreated(); }));
            }
            else
            {
                created = IsHandleCreated;
            }

            return created;
        }

        public void SetViewClientSize(Size dimension)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { SetViewClientSize(dimension); }));
                return;
            }

            // ClientSize sets the inner area, excluding border and title bar, so the outer size
            // grows beyond dimension.
            ClientSize = dimension;
        }

        public void RelocateMessageBox(Point location)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => { RelocateMessageBox(location); }));
                return;
            }

            labelMessage.Location = location;
        }

        /// <summary>
        /// Measures with the label's font and no width limit and disposes the Graphics object
        /// afterwards.
        /// </summary>
        public SizeF MeasureMessage(string message)
        {
            SizeF dim = new SizeF(0, 0);

            if (InvokeRequired)
            {
                Invoke(new Action(() => { dim = MeasureMessage(message); }));
            }
            else
            {
                using (var g = CreateGraphics())
                {
                    dim = g.MeasureString(message, labelMessage.Font);
                }
            }

            return dim;
        }
        #endregion
    }
}

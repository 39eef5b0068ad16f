/*
 * Shows a borderless, topmost progress window with an animated loader image and a message, and
 * sizes itself around that message. The Message setter may be called from any thread: it stores
 * the text under a lock, then UpdateDisplay marshals onto the UI thread, copies the text to the
 * label and calls AutoFit to resize and recentre the window. On Load, Init derives margins,
 * picture size and loader image from the system icon height; only then do AutoFit's sizes have
 * real values. ShowDialog through the interface records when the window appeared. Terminate uses
 * that time to keep the window visible for MinOnScreenTime seconds before closing it, again
 * marshalled to the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using daldaTia.Utilities;
using daldaTia.iwObjects.Properties;


namespace daldaTia.iwObjects
{
    public class frmProgressForm : Form, IMProgressForm
    {
        /// <summary>
        /// Guarded by _lock because Message is written from worker threads and read on the UI
        /// thread.
        /// </summary>
        string _message = "";
        private readonly object _lock = new object();

        #region Member variables

        float _dpiScale;

        int _marginLeft, _marginText, _marginRight;
        int _marginTop, _marginBottom;
        int _pictureSize;

        /// <summary>
        /// Set only by the interface ShowDialog; Terminate measures elapsed on-screen time from it.
        /// </summary>
        DateTime TimeShown { get; set; } = DateTime.MaxValue;

        #endregion Member variables

        #region Construction

        public frmProgressForm()
        {
            this.InitializeComponent();
            this.RegisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            this.Load += new EventHandler(this.IWorkSimpleProgressForm_Load);
        }

        #endregion Constructio

        #region Public methods & properties

        /// <summary>
        /// Message that we will show in the progress form.
        /// </summary>
        public string Message
        {
            get { lock (_lock) { return this._message; } }
            // The display update runs outside the lock, so the UI thread re-reads Message under
            // the lock itself and no lock is held across Invoke.
            set { lock (_lock) { _message = value; } UpdateDisplay(); }
        }

        /// <summary>
        /// Min# of seconds to show progress to user if he/she did not request interrupt earlier.
        /// </summary>
        public int MinOnScreenTime { get; set; }

        protected Form Form => this;

        public static Func<IMProgressForm> CreateInstance = () => new frmProgressForm();

        #endregion Public methods & properties

        #region IIWorkForm implementation

        DialogResult IMProgressForm.ShowDialog()
        {
            TimeShown = DateTime.Now;

            return this.Form.ShowDialog();
        }

        #endregion IIWorkForm implementation

        #region Private methods

        // Autosuze this form based on message size.
        private void AutoFit()
        {
            try
            {
                // blink-show form fix - use layout logic instead of making form invisible
                this.SuspendLayout();

                // Get the message size
                var msgSize = new SizeF(0, 0);

                // Tests the label text but measures _message. UpdateDisplay assigns the label from
                // Message just before calling here, so the two agree.
                bool isMsgEmpty = string.IsNullOrEmpty(this.labelMessage.Text);

                if (!isMsgEmpty)
                    using (var graphics = this.CreateGraphics())
                        msgSize = graphics.MeasureString(this._message, this.labelMessage.Font);

                // Resize label.Text.Size
                int width = _marginLeft + _pictureSize + _marginRight;
                // Example at scale 1.0 (32-pixel icon) with a 200-pixel-wide message: 12 + 32 + 12
                // = 56, plus 6 + 200 + 1 gives 263, and the client width becomes 265.
                if (!isMsgEmpty)
                    width += _marginText + (int)msgSize.Width + 1;

                // Height ignores the text height, so the window is always as tall as the loader
                // image plus margins.
                int height = _marginTop + _pictureSize + _marginBottom;

                // Resize form
                this.ClientSize = new Size(width + 2, height + 2);

                // Vertically centres the text against the picture: a 16-pixel-high message beside
                // a 32-pixel picture at top margin 12 lands at y = 12 + 8 = 20.
                if (!isMsgEmpty)
                    this.labelMessage.Location = new Point(_marginLeft + _pictureSize + _marginText,
                        _marginTop + (_pictureSize - (int)msgSize.Height) / 2);
            }
            catch (Exception except)
            {
                // Sizing failures are logged, not rethrown; the centring and ResumeLayout below
                // still run so layout is never left suspended.
                Log.PublishException(ExceptionType.Critical, except, "AutoFit");
            }
            // Perform this step every time after autofit
            this.CenterToScreen();

            // blink-show form fix - use layout logic instead of making form invisible
            this.ResumeLayout();
        }

        private void IWorkSimpleProgressForm_Load(object sender, EventArgs e)
        {
            // Init must run before the first UpdateDisplay, because AutoFit uses the margins and
            // picture size it computes.
            Init();
            this.UpdateDisplay();
        }

        private void Init()
        {
            // Init scale
            // We set the height proportional right now, so no separate width scale needed yet.
            this._dpiScale = SystemInformation.IconSize.Height / 32f;
            // Example: a 48-pixel system icon gives scale 1.5, margins of 18 and 9 pixels, a
            // 48-pixel picture and, from the branches below, Loader_48.
            this._pictureSize = SystemInformation.IconSize.Height;

            // Change margin sizes and imagelist according to the dpiScale
            this._marginLeft = (int)(12 * this._dpiScale);
            this._marginText = (int)(6 * this._dpiScale);
            this._marginRight = (int)(12 * this._dpiScale);
            this._marginTop = (int)(12 * this._dpiScale);
            this._marginBottom = (int)(12 * this._dpiScale);

            // Each scale band picks the loader image nearest the scaled size; scales of 1.0 and
            // below fall through to Loader_32.
            if (this._dpiScale > 1 && this._dpiScale <= 1.25)
            {
                this.pictureBoxCursor.Image = iwObjects.Properties.Resources.Loader_40;
            }
            else if (this._dpiScale > 1.25 && this._dpiScale <= 1.5)
            {
                this.pictureBoxCursor.Image = iwObjects.Properties.Resources.Loader_48;
            }
            else if (this._dpiScale > 1.5 && this._dpiScale <= 1.75)
            {
                this.pictureBoxCursor.Image = iwObjects.Properties.Resources.Loader_56;
            }
            else if (this._dpiScale > 1.75)
            {
                this.pictureBoxCursor.Image = iwObjects.Properties.Resources.Loader_64;
            }
            else
            {
                this.pictureBoxCursor.Image = iwObjects.Properties.Resources.Loader_32;
            }

            this.pictureBoxCursor.Size = new Size(this._pictureSize, this._pictureSize);
            this.pictureBoxCursor.Location = new Point(this._marginLeft, this._marginTop);
        }


        public void Terminate()
        {
            // Termination of progress bars is processed differently from other forms:
            // We don't just close it. If its not interrupted, we give it time to be seen if the
            // MinOnScreenTime is set.

            // Sleep up to on screen time or closing it - whatever comes later.
            if (MinOnScreenTime > 0)
            {
                // Example: MinOnScreenTime 2 and shown 500 ms ago gives 2000 - 500 = 1500 ms of
                // sleep. If the time has already passed, the result is not positive and nothing
                // waits. The sleep blocks the calling thread.
                var toSleepMs = MinOnScreenTime * 1000 - (int)(DateTime.Now - TimeShown).TotalMilliseconds;
                if (toSleepMs > 0)
                    Thread.Sleep(toSleepMs);
            }

            this.CloseForm();
        }

        private void CloseForm()
        {
            // Allow to close form from thread other than the owner form thread.
            if (this.InvokeRequired)
            {
                // Re-enters CloseForm on the UI thread, where InvokeRequired is false and Close
                // runs; the return stops the worker thread from calling Close itself.
                this.Invoke(new Action(() => this.CloseForm()));
                return;
            }

            this.Close();
        }

        private void UpdateDisplay()
        {
            // Invoke is synchronous, so the calling thread waits until the label and window size
            // have been updated.
            if (InvokeRequired) { Invoke(new Action(UpdateDisplay)); return; }

            // Before the handle exists, such as when Message is set ahead of showing, nothing is
            // drawn; the Load handler repeats the update once the form exists.
            if (this.labelMessage.IsHandleCreated)
            {
                labelMessage.Text = this.Message;
                this.AutoFit();
            }
        }

        #endregion Private methods

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBoxCursor;
        private CustomLabel labelMessage;
        private System.Windows.Forms.Panel panel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProgressForm));
            this.pictureBoxCursor = new System.Windows.Forms.PictureBox();
            this.labelMessage = new CustomLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCursor)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxCursor
            // 
            resources.ApplyResources(this.pictureBoxCursor, "pictureBoxCursor");
            this.pictureBoxCursor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBoxCursor.Location = new System.Drawing.Point(22, 26);
            this.pictureBoxCursor.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.pictureBoxCursor.Name = "pictureBoxCursor";
            this.pictureBoxCursor.Size = new System.Drawing.Size(59, 68);
            this.pictureBoxCursor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxCursor.TabIndex = 0;
            this.pictureBoxCursor.TabStop = false;
            // 
            // labelMessage
            // 
            this.labelMessage.AutoEllipsis = true;
            this.labelMessage.AutoSize = true;
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelMessage.Location = new System.Drawing.Point(100, 43);
            this.labelMessage.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.labelMessage.Size = new System.Drawing.Size(206, 32);
            this.labelMessage.TabIndex = 1;
            this.labelMessage.Text = "progress message";
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelMessage.IsAccessible = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.labelMessage);
            this.panel1.Controls.Add(this.pictureBoxCursor);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(431, 119);
            this.panel1.TabIndex = 3;
            // 
            // frmProgressForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(431, 119);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IWorkProgressForm";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCursor)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

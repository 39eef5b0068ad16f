using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Work.ADFS
{
    // window-Integrated Authentication (WIA) - change the windows UI security zone setting
    [ExcludeFromCodeCoverage]
    public class ADFSLoginForm : System.Windows.Forms.Form, IViewADFSLoginForm
    {
        // view creation factory
        public static Func<IViewADFSLoginForm> CreateInstance { get; set; } = () => { return new ADFSLoginForm(); };

        // unit test constraint: don't reference data members from the base class
        protected ADFSLoginFormPresenter _presenter;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;

        // to remove resharper C1202 warning
        protected Form Form { get { return this; } }

        #region initialization
        public ADFSLoginForm()
        {
            // unit test constraint: any constructor should be inside the test boundary,
            // we can't invoke any AI outside the test boundary
            InitializeComponent();
            // Properties are reset before the presenter exists, so the presenter starts from an
            // empty URL and caption and a zero timeout.
            LoginUrl = "";
            Timeout = 0;
            FormCaption = "";
            _presenter = new ADFSLoginFormPresenter(this);
            _presenter.Initialize();
        }
        #endregion

        #region properties
        public ADFSLoginForm Object => this;        // to support IView

        // 1.don't keep form as data member here and don't expose form via property -
        // the test code can see the type from MocView
        public string LoginUrl { get; set; }
        public string SAML
        {
            get
            {
                // The SAML value lives in the presenter, not in the form, so it stays readable
                // after the view is closed as long as the presenter is alive.
                return _presenter.SAML;
            }
            set
            {
                _presenter.SAML = value;
            }
        }
        // should validate the login options before the view is initialized
        public int Timeout { get; set; }

        // caption
        public string FormCaption { get; set; }
        public long ParentWindow { get; set; }
        #endregion

        #region events
        public event EventHandler ViewLoad;
        public event EventHandler ViewTick;
        public event FormClosingEventHandler ViewClosing;
        public event EventHandler ViewLoadFailed;
        #endregion

        #region methods (external)
        // for modal dialog
        DialogResult IViewADFSLoginForm.ShowDialog()
        {
            return Form.ShowDialog();
        }

        public void AddWebBrowser(IViewWebBrowser2 browser)
        {
            Controls.Add(browser.Object);
        }

        public void RemoveWebBrowser(IViewWebBrowser2 browser)
        {
            // Controls.Remove does not dispose the browser control; its owner must still dispose
            // it.
            Controls.Remove(browser.Object);
        }

        public void CloseView()
        {
            Close();
        }

        // transparency
        //
        // e.g. it is easier to query number of cached pages in webkit if you hide the web browser control:
        // http://stackoverflow.com/questions/7688944/how-to-clear-cache-in-webkit-page-preference-for-webview-component-after-closin
        //
        // http://stackoverflow.com/questions/141662/proper-way-to-show-results-of-a-dialog-like-this
        //
        // use the shortest name so we can fix the 100px margin problem:
        // "Window appears too big in size. They should show up in size like Adding text attachment window of Worksite."
        //
        // 1.the form will be transparent AFTER being loaded; therefore, you should delay showing the form and
        //   call this function in Form.Loaded event first
        // 2.LoginOptions.Visibility maps to caption;
        public bool Transparent
        {
            get
            {
                // The setter only ever writes 0 or 1, so anything under 1% opacity counts as
                // transparent.
                return Form.Opacity < 0.01;
            }

            set {
                Form.Opacity = value ? 0 : 1;
                // set caption to display another props
                if (IsHandleCreated && !string.IsNullOrEmpty(FormCaption))
                    Text = FormCaption;
            }
        }
 
        public void ActivateView()
        {
            Activate();
        }

        public void CenterToDisplay()
        {
            // Centers on the working area, which excludes the taskbar. E.g. area X=0, Width=1920
            // and form Width=200 give X=(1920-200)/2=860.
            Location = new Point(SystemInformation.WorkingArea.X
                + (SystemInformation.WorkingArea.Width - Width) / 2,
                SystemInformation.WorkingArea.Y
                + (SystemInformation.WorkingArea.Height - Height) / 2);
            TopLevel = true;
            // InitView clears TopMost, so this is what brings the form back above other windows.
            TopMost = true;
            Activate();
        }

        public Size ViewClientSize
        {
            get
            {
                return Form.ClientSize;
            }
            set
            {
                Form.ClientSize = value;
            }
        }

        public Size ViewSize
        {
            get
            {
                return Form.Size;
            }
            set
            {
                Form.Size = value;
            }
        }
        #endregion

        #region events (internal)
        protected void ADFSLoginForm_Load(object sender, EventArgs e)
        {
            // for multi-threading
            bool success = true;
            try
            {
                // ResumeLayout runs in finally, so layout is resumed even when a ViewLoad
                // subscriber throws.
                SuspendLayout();
                // the following codes create DotNetBrowser instance - make sure we call it in the main thread
                ViewLoad?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception err)
            {
                Logger.LogMessage($"view loading failed, {err.Message} - {err.StackTrace}");
                // The exception is logged and swallowed here; callers learn of it only through
                // ViewLoadFailed, which is raised after layout has resumed.
                success = false;
            }
            finally
            {
                ResumeLayout();
            }
            // to avoid FormLoad is cancelled because of exception
            if (!success)
                ViewLoadFailed?.Invoke(this, EventArgs.Empty);
        }

        public void StartTimer()
        {
            // we don't want timer to restart the form
            if (Timeout > 0)
            {
                Logger.LogMessage("start timer");
                // Timeout is in seconds and Interval is in milliseconds, so Timeout=30 gives
                // 30000. A zero or negative Timeout never starts the timer.
                timer1.Interval = Timeout * 1000;
                // Removing the handler before adding it keeps a single subscription when
                // StartTimer is called more than once.
                timer1.Tick -= timer1_Tick;
                timer1.Tick += timer1_Tick;
                timer1.Enabled = true;
            }
        }

        public void StopTimer()
        {
            // don't bother to unregister subscribers if timer is not started
            if (timer1.Enabled)
            {
                Logger.LogMessage("stop timer");
                timer1.Enabled = false;
                timer1.Tick -= timer1_Tick;
            }
        }

        public void InitView()
        {
            // visibility of this window -
            // 1.don't get yourself if something goes wrong, let other GUI components report the error
            // don't hide the form for windows login form
            if (!string.IsNullOrEmpty(FormCaption))
                Text = FormCaption;

            StartPosition = FormStartPosition.CenterScreen;
            // you have to call CenterToDisplay to show it on the center of screen - CenterScreen does not work with TopMost
            ShowInTaskbar = true;

            // don't show icon
            ShowIcon = false;

            // don't minimize/maximize
            MinimizeBox = false;
            MaximizeBox = false;

            // transparent mode - don't show anything
            Opacity = 0;
            TopMost = false;

            // lesson: you have to set TOP LEFT is values can't be negative
            Location = new Point(SystemInformation.WorkingArea.X
                + (SystemInformation.WorkingArea.Width - Width) / 2,
                SystemInformation.WorkingArea.Y
                + (SystemInformation.WorkingArea.Height - Height) / 2);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // time out - quit
            Logger.LogMessage("timer ticked");
            // The timer is not stopped here, so ViewTick repeats every Interval until a subscriber
            // calls StopTimer or closes the view.
            ViewTick?.Invoke(this, EventArgs.Empty);
        }

        protected void ADFSLoginForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.LogMessage("form closing");
            ViewClosing?.Invoke(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            // The presenter is disposed only on the explicit Dispose path, together with the
            // container that owns the timer.
            if (disposing && components != null)
            {
                components.Dispose();
                if (_presenter != null)
                    _presenter.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region auto-generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timer1 = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            // 
            // ADFSLoginForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(200, 200);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            this.Name = "ADFSLoginForm";
            Opacity = 0D;
            ShowIcon = false;
            Text = "SAML Login";
            TopMost = true;
            Load += new System.EventHandler(ADFSLoginForm_Load);
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(ADFSLoginForm_FormClosing);
            ResumeLayout(false);
        }
        #endregion
    }
}

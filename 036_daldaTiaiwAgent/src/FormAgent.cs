/*
 * Runs the agent's tray-resident popup window as a passive view. It builds docked user controls
 * into a caption panel, an update banner panel and a work area, then wires the tray menu, the
 * configure menu and control events. Each of these is re-raised as an IViewAgentForm event for the
 * FormAgentPresenter created in the constructor. The presenter drives the window back through
 * public methods, which marshal onto the UI thread with Invoke, toggle panels from an
 * EAgentVisibleBlocks flag set, place the window beside the taskbar and show it. A user close only
 * hides the window, and a real close needs CanClose. Most handlers catch exceptions and publish
 * them to the log.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using System.Diagnostics;
using daldaTia.IWInterfaces;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Form implementation of IViewAgentForm. It holds almost no decisions of its own: user input
    /// becomes events, and presenter calls become control visibility, text and placement changes.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class FormAgent : LocalizableFormAgent, IViewAgentForm
    {
        #region private fields

        /// <summary>
        /// Owner-draw painter hooked onto the configure context menu in InitializePanels.
        /// </summary>
        OwnerDrawConfigureMenu _menuConfigure;
        UserControlCaption _userControlCaption;
        /// <summary>
        /// The banner controls from here through the update message all live in panelAutoupdate.
        /// UpdateAutoUpdateBanner shows them by flag and sizes the panel to fit.
        /// </summary>
        UserControlInstallUpdate _userControlInstallUpdate;
        /// <summary>
        /// Status report, update available, settings and about controls fill panelWorkarea.
        /// UpdateDisplayedBlocks toggles them by flag.
        /// </summary>
        UserControlStatusReport _userControlStatusReport;
        UserControlUpdateAvailable _userControlUpdateAvailable;
        UserControlUpdateFailed _userControlUpdateFailed;
        UserControlRestartAfterUpdate _userControlRestartAfterUpdate;
        UserControlUpdateDownloadFailed _userControlUpdateDownloadFailed;
        /// <summary>
        /// Becomes null after HideAutoUpdateMenu, so every later use of this field and of
        /// _userControlAboutUpdate must be null-checked.
        /// </summary>
        UserControlUpdateSettings _userControlUpdateSettings;
        UserControlAboutUpdate _userControlAboutUpdate;
        UserControlUpdateInProgress _userControlUpdateInProgress;
        UserControlUpdateMessage _userControlUpdateMessage;

        /// <summary>
        /// Only recorded in Dispose and never read elsewhere in this class.
        /// </summary>
        bool disposedValue;

        /// <summary>
        /// Windows message sent to top-level windows when the session is about to log off or shut
        /// down.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x11;

        #endregion

        #region ctor / dtor

        /// <summary>
        /// Order matters here. InitializePanels must run first because RegisterEventHandlers
        /// subscribes to the controls it creates. The presenter is built last, so the view it
        /// receives already has its controls and handlers in place.
        /// </summary>
        public FormAgent()
        {
            InitializePanels();
            RegisterEventHandlers();
            Presenter = new FormAgentPresenter(this);
            // Starts false, so any ordinary close request is turned into a hide by
            // FormAgent_FormClosing.
            CanClose = false;
            // Gates all update-related visibility changes in UpdateDisplayedBlocks and
            // UpdateAutoUpdateBanner.
            AutoUpdateEnabled = true;

            // The tray Restart item sets this option just before relaunching. The new instance
            // logs the restart once and clears the flag, so later ordinary starts are not reported
            // as user restarts.
            if (WAgentOptions.UserInitiatedRestart)
            {
                WProdCloudLog.Info("User restarted previous work agent");
                WAgentOptions.UserInitiatedRestart = false;
            }
        }

        /// <summary>
        /// Marks the instance as disposed on the first call and always defers the actual cleanup to
        /// the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IViewAgentForm implementation: events

        /// <summary>
        /// The presenter listens to these events. The sender is the form for most menu paths, but
        /// some control handlers forward the child control's own sender and args, so subscribers
        /// should not rely on the sender's type.
        /// </summary>
        public event FormClosingEventHandler ViewClosing;
        public event EventHandler ViewLoad;
        public event EventHandler ShowViewClick;
        public event EventHandler HideViewClick;
        public event EventHandler ClearAllNotificationsClick;
        /// <summary>
        /// Raised both by the three tray notification options, which carry their EDisplayedOption,
        /// and by the update settings control, whose args are passed through unchanged.
        /// </summary>
        public event DisplayedOptionChangedEventHandler DisplayedOptionChanged;
        public event EventHandler UpdateSettingsClick;
        public event EventHandler AboutUpdateClick;
        public event EventHandler ViewNavigateBack;
        public event EventHandler WhatIsNewClick;
        public event EventHandler InstallUpdateClick;
        public event EventHandler CheckUpdatesClick;
        public event EventHandler CancelUpdateClick;
        public event EventHandler RestartMachineClick;
        /// <summary>
        /// The bool carries the selfOnly argument given to RestartAgent.
        /// </summary>
        public event EventHandler<bool> BeforeRestart;
        public event EventHandler DismissClick;

        #endregion

        #region IViewAgentForm implementation: properties

        /// <summary>
        /// Set once in the constructor; when false, update panels keep their current visibility and
        /// the banner is left untouched.
        /// </summary>
        bool AutoUpdateEnabled { get; set; }

        /// <summary>
        /// Set true by a session-end query or by InternalRestartAgent; while false, closing only
        /// hides the window.
        /// </summary>
        bool CanClose { get; set; }

        /// <summary>
        /// Visibility is judged by opacity rather than Visible, because MakeViewVisible sets
        /// Opacity to 1 and HideView sets it to 0. The 0.99 threshold tolerates the small rounding
        /// the form applies to opacity values.
        /// </summary>
        public bool IsViewVisible => Opacity >= 0.99;

        /// <summary>
        /// Exposes the form itself to callers that only know the interface.
        /// </summary>
        public object Object => this;

        FormAgentPresenter Presenter { get; set; }

        /// <summary>
        /// Created in FormAgent_Load and possibly null there; FormAgent_FormClosing stops it only
        /// when it exists.
        /// </summary>
        IWDotMemoryProfiler Profiler { get; set; }

        #endregion

        #region Windows Message processing

        /// <summary>
        /// if windows querys to shutdown, we allow it
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            //If the message in Querying SHUT_DOWN
            if (m.Msg == WM_QUERYENDSESSION)
            {
                // Lets the close that follows a shutdown query go through. Otherwise
                // FormAgent_FormClosing would cancel it and merely hide the window.
                CanClose = true;
            }
            // The message still goes to the base handler, so normal session-end processing
            // continues.
            base.WndProc(ref m);
        }
        #endregion


        #region private methods

        /// <summary>
        /// Creates every panel control once, hidden except the caption, before any handler or
        /// presenter touches them.
        /// </summary>
        void InitializePanels()
        {
            Log.TraceEnter(LogCategory.Startup);

            // Loads the image set that SetImages later reads icons and menu images from.
            LoadedImages.Load();

            _menuConfigure = new OwnerDrawConfigureMenu();
            // The scale size divides AutoScaleDimensions by 6 and 13, the designer's 96-DPI font
            // dimensions. At 96 DPI with (6,13) this gives (1,1). At larger settings, for example
            // (9,19.5), it gives (1.5,1.5).
            _menuConfigure.Hook(this.contextMenuStripConfigure, new SizeF(this.AutoScaleDimensions.Width / 6F, this.AutoScaleDimensions.Height / 13F), true);

            // Layout is suspended on all three panels and the form while controls are added. The
            // matching ResumeLayout(false) calls skip an immediate layout pass.
            this.panelCaption.SuspendLayout();
            this.panelAutoupdate.SuspendLayout();
            this.panelWorkarea.SuspendLayout();
            this.SuspendLayout();

            _userControlCaption = new UserControlCaption();
            _userControlCaption.Name = "UserControlCaption1";
            _userControlCaption.Dock = DockStyle.Fill;
            this.panelCaption.Controls.Add(_userControlCaption);

            _userControlInstallUpdate = new UserControlInstallUpdate();
            _userControlInstallUpdate.Name = "UserControlInstallUpdate1";
            _userControlInstallUpdate.Dock = DockStyle.Top;
            // Hidden until UpdateAutoUpdateBanner turns on the matching flag.
            _userControlInstallUpdate.Visible = false;

            _userControlUpdateMessage = new UserControlUpdateMessage();
            _userControlUpdateMessage.Name = "UserControlUpdateMessage1";
            // Unlike the other banner controls, this one is not docked, so it keeps its own size,
            // and the banner panel takes that height when it is the chosen slot.
            _userControlUpdateMessage.Dock = DockStyle.None;
            _userControlUpdateMessage.Visible = false;

            _userControlUpdateFailed = new UserControlUpdateFailed();
            _userControlUpdateFailed.Name = "UserControlUpdateFailed1";
            _userControlUpdateFailed.Dock = DockStyle.Top;
            _userControlUpdateFailed.Visible = false;

            _userControlRestartAfterUpdate = new UserControlRestartAfterUpdate();
            _userControlRestartAfterUpdate.Name = "UserControlRestartAfterUpdate1";
            _userControlRestartAfterUpdate.Dock = DockStyle.Top;
            _userControlRestartAfterUpdate.Visible = false;

            _userControlUpdateDownloadFailed = new UserControlUpdateDownloadFailed();
            _userControlUpdateDownloadFailed.Name = "UserControlUpdateDownloadFailed1";
            _userControlUpdateDownloadFailed.Dock = DockStyle.Top;
            _userControlUpdateDownloadFailed.Visible = false;

            _userControlUpdateInProgress = new UserControlUpdateInProgress();
            _userControlUpdateInProgress.Name = "UserControlUpdateInProgress1";
            _userControlUpdateInProgress.Dock = DockStyle.Top;
            _userControlUpdateInProgress.Visible = false;

            // All six banner controls share panelAutoupdate; the add order sets their docking
            // order when more than one is visible.
            this.panelAutoupdate.Controls.Add(_userControlInstallUpdate);
            this.panelAutoupdate.Controls.Add(_userControlUpdateMessage);
            this.panelAutoupdate.Controls.Add(_userControlUpdateFailed);
            this.panelAutoupdate.Controls.Add(_userControlRestartAfterUpdate);
            this.panelAutoupdate.Controls.Add(_userControlUpdateDownloadFailed);
            this.panelAutoupdate.Controls.Add(_userControlUpdateInProgress);

            _userControlStatusReport = new UserControlStatusReport();
            _userControlStatusReport.Name = "UserControlStatusReport1";
            _userControlStatusReport.Dock = DockStyle.Fill;
            _userControlStatusReport.Visible = false;

            _userControlUpdateAvailable = new UserControlUpdateAvailable();
            _userControlUpdateAvailable.Name = "UserControlUpdateAvailable1";
            _userControlUpdateAvailable.Dock = DockStyle.Fill;
            _userControlUpdateAvailable.Visible = false;

            _userControlUpdateSettings = new UserControlUpdateSettings();
            _userControlUpdateSettings.Name = "UserControlUpdateSettings1";
            _userControlUpdateSettings.Dock = DockStyle.Fill;
            _userControlUpdateSettings.Visible = false;

            _userControlAboutUpdate = new UserControlAboutUpdate();
            _userControlAboutUpdate.Name = "UserControlAboutUpdate1";
            _userControlAboutUpdate.Dock = DockStyle.Fill;
            _userControlAboutUpdate.Visible = false;

            // The four work-area controls overlap with DockStyle.Fill, so the flags passed to
            // UpdateDisplayedBlocks decide which one is seen.
            this.panelWorkarea.Controls.Add(_userControlStatusReport);
            this.panelWorkarea.Controls.Add(_userControlUpdateAvailable);
            this.panelWorkarea.Controls.Add(_userControlAboutUpdate);
            this.panelWorkarea.Controls.Add(_userControlUpdateSettings);

            this.panelCaption.ResumeLayout(false);
            this.panelAutoupdate.ResumeLayout(false);
            this.panelWorkarea.ResumeLayout(false);
            this.ResumeLayout(false);

            Log.TraceExit(LogCategory.Startup);
        }

        /// <summary>
        /// Must run after InitializePanels, since it dereferences the user control fields. It
        /// subscribes every UI source to a forwarding handler.
        /// </summary>
        void RegisterEventHandlers()
        {
            // form
            this.Load += FormAgent_Load;
            // Routes every close request through the CanClose check.
            this.FormClosing += FormAgent_FormClosing;

            // tray menu
            this.notifyIconAgent.MouseClick += NotifyIconAgent_MouseClick;
            this.toolStripMenuItemOptionAllNotifications.Click += ToolStripMenuItemOptionAllNotifications_Click;
            this.toolStripMenuItemOptionAttentionOnly.Click += ToolStripMenuItemOptionAttentionOnly_Click;
            this.toolStripMenuItemOptionNoNotifications.Click += ToolStripMenuItemOptionNoNotifications_Click;
            this.toolStripMenuItemClearAll.Click += ToolStripMenuItemClearAll_Click;
            this.toolStripMenuItemUpdateSettings.Click += ToolStripMenuItemUpdateSettings_Click;
            this.toolStripMenuItemAboutUpdate.Click += ToolStripMenuItemAboutUpdate_Click;
            this.toolStripMenuItemCheckUpdates.Click += ToolStripMenuItemCheckUpdates_Click;
            this.toolStripMenuItemWhatIsNew.Click += ToolStripMenuItemWhatIsNew_Click;

            // tray icon
            this.toolStripMenuItemTrayOpen.Click += ToolStripMenuItemTrayOpen_Click;
            this.toolStripMenuItemTrayUpdateSettings.Click += ToolStripMenuItemTrayUpdateSettings_Click;
            this.toolStripMenuItemTrayCheckUpdates.Click += ToolStripMenuItemTrayCheckUpdates_Click;
            this.toolStripMenuItemTrayAbout.Click += ToolStripMenuItemTrayAbout_Click;
            this.toolStripMenuItemTrayRestart.Click += ToolStripMenuItemTrayRestart_Click;

            // hide view timer
            this.timerAgent.Tick += TimerAgent_Tick;

            // The caption close button hides the view through the presenter; it never closes the
            // form.
            _userControlCaption.ButtonCloseClicked += UserControlCaption_ButtonCloseClicked;
            _userControlCaption.ButtonConfigureClicked += UserControlCaption_ButtonConfigureClicked;

            _userControlAboutUpdate.ButtonCloseClicked += UserControlAboutUpdate_ButtonCloseClicked;
            _userControlAboutUpdate.ButtonCheckUpdatesClicked += UserControlAboutUpdate_ButtonCheckUpdatesClicked;

            _userControlUpdateSettings.ButtonCloseClicked += UserControlUpdateSettings_ButtonCloseClicked;
            _userControlUpdateSettings.AutodownloadOptionChanged += UserControlUpdateSettings_AutodownloadOptionChanged;
            _userControlUpdateSettings.UpdateChannelSelectionChanged += UserControlUpdateSettings_UpdateChannelSelectionChanged;

            _userControlUpdateAvailable.ButtonCloseClicked += UserControlUpdateAvailable_ButtonCloseClicked;
            _userControlUpdateAvailable.ButtonInstallClicked += UserControlUpdateAvailable_ButtonInstallClicked;
            _userControlUpdateAvailable.WhatIsNewClicked += UserControlUpdateAvailable_WhatIsNewClicked;
            _userControlUpdateAvailable.LinkLabelUpdateSettingsClicked += UserControlUpdateAvailable_LinkLabelUpdateSettingsClicked;

            _userControlInstallUpdate.ButtonInstallClicked += UserControlInstallUpdate_ButtonInstallClicked;
            _userControlInstallUpdate.WhatIsNewClicked += UserControlInstallUpdate_WhatIsNewClicked;

            _userControlUpdateDownloadFailed.ButtonRetryClicked += UserControlUpdateDownloadFailed_ButtonRetryClicked;

            _userControlUpdateMessage.ButtonCloseClicked += UserControlUpdateMessage_ButtonCloseClicked;

            _userControlUpdateFailed.ButtonTryAgainClicked += UserControlUpdateFailed_ButtonTryAgainClicked;

            _userControlRestartAfterUpdate.ButtonRestartClicked += UserControlRestartAfterUpdate_ButtonRestartClicked;

            _userControlUpdateInProgress.ButtonCancelClicked += UserControlUpdateInProgress_ButtonCancelClicked;

        }


        /// <summary>
        /// Control handlers below follow one shape: raise the matching interface event, and publish
        /// any exception thrown by subscribers as fatal instead of letting it escape the UI event
        /// dispatch.
        /// </summary>
        void UserControlRestartAfterUpdate_ButtonRestartClicked(object sender, EventArgs e)
        {
            try
            {
                RestartMachineClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlRestartAfterUpdate_ButtonRestartClicked");
            }
        }

        void UserControlUpdateFailed_ButtonTryAgainClicked(object sender, System.EventArgs e)
        {
            try
            {
                // Raised with the form as sender, whereas the download-failed and install paths
                // forward the control's sender.
                InstallUpdateClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateFailed_ButtonTryAgainClicked");
            }
        }

        void UserControlUpdateInProgress_ButtonCancelClicked(object sender, EventArgs e)
        {
            try
            {
                // Forwards the in-progress control's own sender and args rather than the form.
                CancelUpdateClick?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateInProgress_ButtonCancelClicked");
            }
        }

        /// <summary>
        /// Sets the restart flag before relaunching, so the next instance logs that the restart was
        /// user initiated.
        /// </summary>
        protected void ToolStripMenuItemTrayRestart_Click(Object sender, EventArgs  e)
        {
            try
            {
                WAgentOptions.UserInitiatedRestart = true;
                RestartAgent(false);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemTrayRestart_Click");
            }
        }

        /// <summary>
        /// Off the UI thread, the restart is handed to a thread-pool task that waits 100 ms and
        /// then marshals in, and this method returns at once without blocking the caller. On the UI
        /// thread it never returns, because InternalRestartAgent ends the process.
        /// </summary>
        public void RestartAgent(bool selfOnly)
        {
            if (InvokeRequired)
            {
                Task.Run(() => {
                    Thread.Sleep(100);
                    InternalRestartAgent(selfOnly);
                });

                return;
            }

            InternalRestartAgent(selfOnly);
        }

        /// <summary>
        /// Must run on the UI thread; when called from the thread-pool task it re-enters itself
        /// through a blocking Invoke.
        /// </summary>
        void InternalRestartAgent(bool selfOnly)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => InternalRestartAgent(selfOnly)));
                return;
            }

            // Allows the closes triggered by Application.Restart, so FormAgent_FormClosing raises
            // ViewClosing instead of cancelling.
            this.CanClose = true;
            // Subscribers get to react before the tray icon disappears and the process ends.
            BeforeRestart?.Invoke(this, selfOnly);
            // Disposing the notify icon removes it from the tray immediately rather than leaving a
            // stale icon after the process exits.
            notifyIconAgent.Dispose();
            // Exits the application and launches a new instance. Environment.Exit then ends this
            // process with code 0 whatever state the message loop is in.
            Application.Restart();
            Environment.Exit(0);
        }

        /// <summary>
        /// Tray menu handlers below raise the matching event with the form as sender and a fresh
        /// EventArgs.
        /// </summary>
        void ToolStripMenuItemTrayAbout_Click(object sender, EventArgs e)
        {
            try
            {
                AboutUpdateClick?.Invoke(this, new EventArgs());
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemTrayAbout_Click");
            }
        }

        void ToolStripMenuItemTrayCheckUpdates_Click(object sender, EventArgs e)
        {
            try
            {
                CheckUpdatesClick?.Invoke(this, new EventArgs());
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemTrayCheckUpdates_Click");
            }
        }

        void ToolStripMenuItemTrayUpdateSettings_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateSettingsClick?.Invoke(this, new EventArgs());
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemTrayUpdateSettings_Click");
            }
        }

        void ToolStripMenuItemTrayOpen_Click(object sender, EventArgs e)
        {
            try
            {
                ShowViewClick?.Invoke(this, new EventArgs());
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemTrayOpen_Click");
            }
        }

        void UserControlUpdateMessage_ButtonCloseClicked(object sender, EventArgs e)
        {
            try
            {
                ViewNavigateBack?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateMessage_ButtonCloseClicked");
            }
        }

        void UserControlAboutUpdate_ButtonCheckUpdatesClicked(object sender, EventArgs e)
        {
            try
            {
                CheckUpdatesClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlAboutUpdate_ButtonCheckUpdatesClicked");
            }
        }

        void ToolStripMenuItemCheckUpdates_Click(object sender, EventArgs e)
        {
            try
            {
                CheckUpdatesClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemCheckUpdates_Click");
            }
        }

        /// <summary>
        /// Channel selection and auto-download changes both surface as DisplayedOptionChanged, with
        /// the settings control's own sender and args passed through.
        /// </summary>
        void UserControlUpdateSettings_UpdateChannelSelectionChanged(object sender, DisplayedOptionChangedEventArgs e)
        {
            try
            {
                DisplayedOptionChanged?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateSettings_UpdateChannelSelectionChanged");
            }
        }

        void UserControlUpdateSettings_AutodownloadOptionChanged(object sender, DisplayedOptionChangedEventArgs e)
        {
            try
            {
                DisplayedOptionChanged?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateSettings_AutodownloadOptionChanged");
            }
        }

        void UserControlUpdateDownloadFailed_ButtonRetryClicked(object sender, EventArgs e)
        {
            try
            {
                // Retry after a failed download reuses InstallUpdateClick, so the presenter
                // handles it like a fresh install request.
                InstallUpdateClick?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateDownloadFailed_ButtonRetryClicked");
            }
        }

        void UserControlInstallUpdate_WhatIsNewClicked(object sender, EventArgs e)
        {
            try
            {
                WhatIsNewClick?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlInstallUpdate_WhatIsNewClicked");
            }
        }

        void UserControlInstallUpdate_ButtonInstallClicked(object sender, EventArgs e)
        {
            try
            {
                InstallUpdateClick?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlInstallUpdate_ButtonInstallClicked");
            }
        }

        void UserControlUpdateAvailable_WhatIsNewClicked(object sender, EventArgs e)
        {
            try
            {
                WhatIsNewClick?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateAvailable_WhatIsNewClicked");
            }
        }

        void UserControlUpdateAvailable_ButtonInstallClicked(object sender, EventArgs e)
        {
            try
            {
                InstallUpdateClick?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateAvailable_ButtonInstallClicked");
            }
        }

        void UserControlUpdateAvailable_ButtonCloseClicked(object sender, EventArgs e)
        {
            try
            {
                // Closing the update-available panel is reported as a dismissal, not as a back
                // navigation.
                DismissClick?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateAvailable_ButtonCloseClicked");
            }
        }

        void UserControlUpdateAvailable_LinkLabelUpdateSettingsClicked(object sender, EventArgs e)
        {
            try
            {
                UpdateSettingsClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateAvailable_LinkLabelUpdateSettingsClicked");
            }
        }

        void UserControlUpdateSettings_ButtonCloseClicked(object sender, EventArgs e)
        {
            try
            {
                // Both settings and about close buttons navigate back rather than hide the whole
                // view.
                ViewNavigateBack?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlUpdateSettings_ButtonCloseClicked");
            }
        }

        void UserControlAboutUpdate_ButtonCloseClicked(object sender, EventArgs e)
        {
            try
            {
                ViewNavigateBack?.Invoke(sender, e);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "UserControlAboutUpdate_ButtonCloseClicked");
            }
        }

        void ToolStripMenuItemAboutUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                AboutUpdateClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemAboutUpdate_Click");
            }
        }

        void ToolStripMenuItemWhatIsNew_Click(object sender, EventArgs e)
        {
            try
            {
                WhatIsNewClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemWhatIsNew_Click");
            }
        }

        void ToolStripMenuItemUpdateSettings_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateSettingsClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemUpdateSettings_Click");
            }
        }

        /// <summary>
        /// Centres the configure menu horizontally over panelView, 3 px above its top edge, and
        /// pulls it up when it would pass the primary working area. Example: panelView at screen
        /// (1500,700), width 300, menu 200×400, working bottom 1040. Then X = 1500 + 50 = 1550 and
        /// Y = 697. Since 697 + 400 exceeds 1040, Y becomes 640.
        /// </summary>
        void UserControlCaption_ButtonConfigureClicked(object sender, EventArgs e)
        {
            try
            {
                Point loc = panelView.PointToScreen(new Point(0, 0));
                loc.X += (panelView.Width - contextMenuStripConfigure.Width) / 2;
                loc.Y -= 3;
                if (loc.Y + contextMenuStripConfigure.Height > Screen.PrimaryScreen.WorkingArea.Bottom)
                {
                    loc.Y = Screen.PrimaryScreen.WorkingArea.Bottom - contextMenuStripConfigure.Height;
                }

                contextMenuStripConfigure.Show(loc);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ButtonConfigure_Click");
            }
        }

        /// <summary>
        /// Hiding goes through OnHideView, so the presenter decides what closing the caption means.
        /// </summary>
        void UserControlCaption_ButtonCloseClicked(object sender, EventArgs e)
        {
            OnHideView();
        }

        /// <summary>
        /// Shared by the caption close button and the Escape key.
        /// </summary>
        void OnHideView()
        {
            try
            {
                HideViewClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "OnHideView");
            }
        }

        /// <summary>
        /// Runs once when the form first loads. It parks the window off-screen, hides it, sets
        /// images, lets the presenter initialise through ViewLoad, then hooks display changes and
        /// the optional profiler.
        /// </summary>
        void FormAgent_Load(object sender, EventArgs e)
        {
            try
            {
                // Places the window entirely above and left of the screen origin until
                // RelocateForm gives it a real position.
                this.Location = new Point(-this.Width-1, -this.Height-1);
                Log.Debug(string.Format("form: screen rectangle={0}, opacity={1}, visible={2}",
                    RectangleToScreen(ClientRectangle), this.Opacity, this.Visible), LogCategory.Startup);

                // update available panels are hidden by default
                this.panelAutoupdate.Visible = false;
                // The window starts hidden with opacity 0; it only appears when
                // UpdateDisplayedBlocks calls MakeViewVisible.
                HideView();

                Log.Debug(String.Format("form visibility after HideView: opacity={0}, visible={1}",
                    this.Opacity, this.Visible), LogCategory.Startup);
                SetImages();
                // Raised after images are set, so subscribers see a fully prepared form.
                ViewLoad?.Invoke(this, e);

                // A static system event, so this handler keeps a reference to the form for as long
                // as it stays subscribed.
                SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

                // CreateInstance may return null, in which case no profiling runs and closing
                // skips the stop.
                this.Profiler = WDotMemoryProfiler.CreateInstance();
                if (this.Profiler != null)
                {
                    this.Profiler.Start();
                }

            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "FormAgent_Load");
            }
        }

        /// <summary>
        /// Re-anchors the window whenever resolution or taskbar layout changes, even while hidden,
        /// so the next show lands in the right corner.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            try
            {
                RelocateForm();
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "SystemEvents_DisplaySettingsChanged");
            }
        }

        /// <summary>
        /// The tray refresh has its own try block, so a failure there is logged and the icon and
        /// menu images are still assigned.
        /// </summary>
        void SetImages()
        {
            try
            {
                SysTrayHelper.RefreshTrayArea();
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "RefreshTrayArea");
            }

            notifyIconAgent.Icon = LoadedImages.GetIcon(LoadedImages.EWorkImages.Systray);
            toolStripMenuItemClearAll.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Delete);
            toolStripMenuItemAboutUpdate.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Information);
            toolStripMenuItemWhatIsNew.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.Beamer);
        }

        /// <summary>
        /// Auto-hide tick. While the view is visible and the configure menu is open, the timer
        /// keeps running so the check repeats on the next tick. Otherwise the timer stops and the
        /// view hides.
        /// </summary>
        void TimerAgent_Tick(object sender, EventArgs e)
        {
            if (IsViewVisible && contextMenuStripConfigure.Visible)
            {
                return;
            }

            timerAgent.Stop();
            HideView();
        }

        void ToolStripMenuItemClearAll_Click(object sender, EventArgs e)
        {
            try
            {
                ClearAllNotificationsClick?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemClearAll_Click");
            }
        }

        /// <summary>
        /// The notification option items only report the chosen option; their checked state is set
        /// later when the presenter calls SetDisplayedOption.
        /// </summary>
        void ToolStripMenuItemOptionNoNotifications_Click(object sender, EventArgs e)
        {
            try
            {
                DisplayedOptionChanged?.Invoke(this, new DisplayedOptionChangedEventArgs {OptionType = EDisplayedOption.ShowNoNotifications});
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemOptionNoNotifications_Click");
            }
        }

        void ToolStripMenuItemOptionAttentionOnly_Click(object sender, EventArgs e)
        {
            try
            {
                DisplayedOptionChanged?.Invoke(this, new DisplayedOptionChangedEventArgs {OptionType = EDisplayedOption.ShowAttentionsOnly});
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemOptionAttentionOnly_Click");
            }
        }

        void ToolStripMenuItemOptionAllNotifications_Click(object sender, EventArgs e)
        {
            try
            {
                DisplayedOptionChanged?.Invoke(this, new DisplayedOptionChangedEventArgs {OptionType = EDisplayedOption.ShowAllNotifications});
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "ToolStripMenuItemOptionAllNotifications_Click");
            }
        }

        void NotifyIconAgent_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // FormUtils.IsMouseClick decides which mouse buttons count as opening the view
                // from the tray icon.
                if (FormUtils.IsMouseClick(e.Button))
                {
                    ShowViewClick?.Invoke(this, new EventArgs());
                }
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "NotifyIconAgent_MouseClick");
            }
        }

        /// <summary>
        /// Returns early when already visible, so repeated calls do not re-raise TopMost or call
        /// Show again. Otherwise opacity is restored before Show so the window does not appear
        /// while transparent.
        /// </summary>
        void MakeViewVisible()
        {
            if (IsViewVisible)
            {
                return;
            }

            Opacity = 1;
            TopMost = true;
            Show();
        }

        /// <summary>
        /// Puts the window in the working-area corner next to the taskbar. Example, 1920×1080 with
        /// a 40 px bottom taskbar: the working area is (0,0,1920,1040), its width equals the
        /// bounds, and Top is 0, so X = 1920 − Width and Y = 1040 − Height. A 40 px top taskbar
        /// makes Top 40 and Y = 40.
        /// </summary>
        void RelocateForm() 
        {
            // Equal widths mean no taskbar takes horizontal space, so it is horizontal or hidden.
            if (Screen.PrimaryScreen.WorkingArea.Width == Screen.PrimaryScreen.Bounds.Width)
            {
                if (Screen.PrimaryScreen.WorkingArea.Top > 0) // taskbar is horizontal - on the top
                {
                    this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - this.Width,
                                              Screen.PrimaryScreen.WorkingArea.Top);
                }
                else
                {
                    this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - this.Width,
                                              Screen.PrimaryScreen.WorkingArea.Bottom - this.Height);
                }
            }
            else
            {
                // A vertical 60 px taskbar on the left gives working-area Left 60, so X = 60 and
                // the window sits bottom-left.
                if (Screen.PrimaryScreen.WorkingArea.Left > 0) // taskbar is vertical - on the left
                {
                    this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Left,
                                              Screen.PrimaryScreen.WorkingArea.Bottom - this.Height);
                }
                else  // taskbar is vertical - on the right side or hidden
                {
                    this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - this.Width,
                                              Screen.PrimaryScreen.WorkingArea.Bottom - this.Height);
                }
            }
        }
        #endregion

        #region IViewAgentForm implementation

        /// <summary>
        /// Sets the checked state of one notification menu item. The value must be a boxed bool, or
        /// the cast throws. Options outside the three notification choices are ignored. Off the UI
        /// thread, the call blocks until the UI thread has applied it.
        /// </summary>
        public void SetDisplayedOption(EDisplayedOption option, object value)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetDisplayedOption(option, value)));
                return;
            }

            switch (option)
            {
                case EDisplayedOption.ShowAllNotifications:
                    toolStripMenuItemOptionAllNotifications.Checked = (bool)value;
                    break;
                case EDisplayedOption.ShowAttentionsOnly:
                    toolStripMenuItemOptionAttentionOnly.Checked = (bool)value;
                    break;
                case EDisplayedOption.ShowNoNotifications:
                    toolStripMenuItemOptionNoNotifications.Checked = (bool)value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A close without CanClose is turned into a hide and cancelled. A permitted close notifies
        /// the presenter through ViewClosing and then stops the profiler if one was created.
        /// </summary>
        void FormAgent_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!CanClose)
                {
                    HideView();
                    e.Cancel = true;
                    return;
                }

                ViewClosing?.Invoke(this, e);

                Profiler?.Stop(5000);
            }
            catch (Exception exc)
            {
                WProdCloudLog.PublishException(ExceptionType.Fatal, exc, "FormAgent_FormClosing");
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Read by WinForms when the window handle is created, so the extended style
                // applies from creation.
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x80;    // WS_EX_TOOLWINDOW: the form is not shown in the taskbar
                return cp;
            }
        }

        /// <summary>
        /// Sets opacity to 0 as well as hiding, so IsViewVisible reports false and MakeViewVisible
        /// will show the window again on the next display.
        /// </summary>
        public void HideView()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => HideView()));
                return;
            }
            Opacity = 0;
            Hide();
        }

        /// <summary>
        /// Starts the auto-hide timer only while the view is visible; a hidden view has nothing to
        /// hide.
        /// </summary>
        public void EnableViewAutoHide()
        {
            if (IsViewVisible)
            {
                timerAgent.Start();
            }
        }

        public void DisableViewAutoHide()
        {
            timerAgent.Stop();
        }

        /// <summary>
        /// When called off the UI thread, the trace enter and exit are logged twice: once on the
        /// calling thread around the Invoke, and once inside the marshalled call.
        /// </summary>
        public void DisplayRequest(IViewUserControlRequest req)
        {
            Log.TraceEnter(LogCategory.Startup);

            if (InvokeRequired)
            {
                Invoke(new Action(() => DisplayRequest(req)));
            }
            else
            {
                _userControlStatusReport.DisplayRequest(req);
            }

            Log.TraceExit(LogCategory.Startup);
        }

        public void DisplayResult(IViewUserControlResult res)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => DisplayResult(res)));
                return;
            }

            _userControlStatusReport.DisplayResult(res);
        }

        public void DisplaySyncCheckin(IViewUserControlSyncCheckin sync)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => DisplaySyncCheckin(sync)));
                return;
            }

            _userControlStatusReport.DisplaySyncCheckin(sync);
        }

        /// <summary>
        /// Applies a combined flag set. For example, StatusReport | InstallUpdate shows the status
        /// report and the install banner, and hides update available, settings and about. Layout is
        /// suspended during the toggles, then the form is relocated, since the banner height may
        /// change its size, and made visible.
        /// </summary>
        public void UpdateDisplayedBlocks(EAgentVisibleBlocks blocks)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateDisplayedBlocks(blocks)));
                return;
            }

            SuspendLayout();

            // status reports
            _userControlStatusReport.Visible = ((blocks & EAgentVisibleBlocks.StatusReport) != 0);

            if (AutoUpdateEnabled)
            {
                // new version available
                _userControlUpdateAvailable.Visible = ((blocks & EAgentVisibleBlocks.UpdateAvailable) != 0);

                // update settings
                if (_userControlUpdateSettings != null)
                {
                    _userControlUpdateSettings.Visible = ((blocks & EAgentVisibleBlocks.UpdateSettings) != 0);
                }
                // about auto-updating
                if (_userControlAboutUpdate != null)
                {
                    _userControlAboutUpdate.Visible = ((blocks & EAgentVisibleBlocks.AboutUpdate) != 0);
                }
            }

            // auto update panels
            UpdateAutoUpdateBanner(blocks);

            ResumeLayout();

            RelocateForm();
            MakeViewVisible();

            // Focus goes to the first visible control in a fixed priority order, starting with
            // update available, then each banner control, then settings and about.
            if (_userControlUpdateAvailable.Visible)
            {
                _userControlUpdateAvailable.Focus();
            }
            else if (_userControlInstallUpdate.Visible)
            {
                _userControlInstallUpdate.Focus();
            }
            else if (_userControlUpdateFailed.Visible)
            {
                _userControlUpdateFailed.Focus();
            }
            else if (_userControlRestartAfterUpdate.Visible)
            {
                _userControlRestartAfterUpdate.Focus();
            }
            else if (_userControlUpdateDownloadFailed.Visible)
            {
                _userControlUpdateDownloadFailed.Focus();
            }
            else if (_userControlUpdateInProgress.Visible)
            {
                _userControlUpdateInProgress.Focus();
            }
            else if (_userControlUpdateMessage.Visible)
            {
                _userControlUpdateMessage.Focus();
            }
            else if (_userControlUpdateSettings?.Visible == true)
            {
                _userControlUpdateSettings.Focus();
            }
            else if (_userControlAboutUpdate?.Visible == true)
            {
                _userControlAboutUpdate.Focus();
            }
        }

        /// <summary>
        /// Each banner flag toggles its control independently, and slot ends as the last one shown
        /// in this order. For example, InstallUpdate | UpdateInProgress shows both, and the panel
        /// takes UpdateInProgress's height. With no banner flag, the panel is hidden.
        /// </summary>
        void UpdateAutoUpdateBanner(EAgentVisibleBlocks blocks)
        {
            if (!AutoUpdateEnabled)
            {
                return;
            }

            UserControl slot = null;

            if ((blocks & EAgentVisibleBlocks.InstallUpdate) != 0)
            {
                this._userControlInstallUpdate.Visible = true;
                slot = _userControlInstallUpdate;
            }
            else
            {
                this._userControlInstallUpdate.Visible = false;
            }

            if ((blocks & EAgentVisibleBlocks.UpdateFailed) != 0)
            {
                this._userControlUpdateFailed.Visible = true;
                slot = _userControlUpdateFailed;
            }
            else
            {
                this._userControlUpdateFailed.Visible = false;
            }

            if ((blocks & EAgentVisibleBlocks.RestartAfterUpdate) != 0)
            {
                this._userControlRestartAfterUpdate.Visible = true;
                slot = _userControlRestartAfterUpdate;
            }
            else
            {
                this._userControlRestartAfterUpdate.Visible = false;
            }

            if ((blocks & EAgentVisibleBlocks.UpdateDownloadFailed) != 0)
            {
                this._userControlUpdateDownloadFailed.Visible = true;
                slot = _userControlUpdateDownloadFailed;
            }
            else
            {
                this._userControlUpdateDownloadFailed.Visible = false;
            }

            if ((blocks & EAgentVisibleBlocks.UpdateInProgress) != 0)
            {
                this._userControlUpdateInProgress.Visible = true;
                slot = _userControlUpdateInProgress;
            }
            else
            {
                this._userControlUpdateInProgress.Visible = false;
            }

            // The message control shows one text. The first matching flag wins, in the order
            // UpdateSucceeded, WdwUpdateSucceeded, UpToDate, CheckUpdatesFailed.
            if ((blocks & EAgentVisibleBlocks.UpdateSucceeded) != 0)
            {
                _userControlUpdateMessage.DisplayUpdateSucceeded();
                this._userControlUpdateMessage.Visible = true;
                slot = _userControlUpdateMessage;
            }
            else if ((blocks & EAgentVisibleBlocks.WdwUpdateSucceeded) != 0)
            {
                _userControlUpdateMessage.DisplayWdwUpdateSucceeded();
                this._userControlUpdateMessage.Visible = true;
                slot = _userControlUpdateMessage;
            }
            else if ((blocks & EAgentVisibleBlocks.UpToDate) != 0)
            {
                _userControlUpdateMessage.DisplayUpToDate();
                this._userControlUpdateMessage.Visible = true;
                slot = _userControlUpdateMessage;
            }
            else if ((blocks & EAgentVisibleBlocks.CheckUpdatesFailed) != 0)
            {
                _userControlUpdateMessage.DisplayCheckUpdatesFailed();
                this._userControlUpdateMessage.Visible = true;
                slot = _userControlUpdateMessage;
            }
            else
            {
                this._userControlUpdateMessage.Visible = false;
            }

            if (slot != null)
            {
                this.panelAutoupdate.Visible = true;
                // The panel height follows the chosen slot, so switching banners resizes the area
                // the form lays out.
                this.panelAutoupdate.Height = slot.Height;
            }
            else
            {
                this.panelAutoupdate.Visible = false;
            }
        }

        public void ClearNotifications()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => ClearNotifications()));
                return;
            }

            _userControlStatusReport.ClearNotifications();
        }

        public void RemoveNotifications(object[] controls)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => RemoveNotifications(controls)));
                return;
            }

            // Focus returns to the status report after removal so keyboard input stays inside the
            // view.
            _userControlStatusReport.RemoveNotifications(controls);
            _userControlStatusReport.Focus();
        }

        public void SetUpdateDownloadFailure(string error)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetUpdateDownloadFailure(error)));
                return;
            }

            _userControlUpdateDownloadFailed?.SetError(error);
        }

        /// <summary>
        /// Passes the channel list to settings and only the selected channel to about. A null list
        /// reaches settings as null and about receives a null channel.
        /// </summary>
        public void SetUpdateChannels(WUpdateChannels channels)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetUpdateChannels(channels)));
                return;
            }

            _userControlUpdateSettings?.SetUpdateChannels(channels);
            _userControlAboutUpdate?.SetUpdatedChannel(channels?.SelectedChannel);
        }

        public void SetUpdateInProgressText(string text)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetUpdateInProgressText(text)));
                return;
            }

            _userControlUpdateInProgress?.SetProgressText(text);
        }

        /// <summary>
        /// Removes every auto-update entry from both menus and disposes the settings and about
        /// controls. It must run at most once, because a second call would dispose the already
        /// nulled fields.
        /// </summary>
        public void HideAutoUpdateMenu()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => HideAutoUpdateMenu()));
                return;
            }

            SuspendLayout();

            // Heights are read before the items are hidden. Two separators and four items are
            // removed, all four sized like the about item. With sh = 6 and ih = 22, the menu
            // shrinks by 12 + 88 = 100 px.
            int sh = toolStripSeparator2.Height;
            int ih = toolStripMenuItemAboutUpdate.Height;

            this.toolStripSeparator2.Visible = false;
            this.toolStripMenuItemUpdateSettings.Visible = false;
            this.toolStripMenuItemCheckUpdates.Visible = false;
            this.toolStripSeparator3.Visible = false;
            this.toolStripMenuItemAboutUpdate.Visible = false;
            this.toolStripMenuItemWhatIsNew.Visible = false;
            this.contextMenuStripConfigure.Height -= sh * 2 + ih * 4;

            // The tray menu entries are only hidden; no height is adjusted for that menu.
            this.toolStripSeparator4.Visible = false;
            this.toolStripMenuItemTrayCheckUpdates.Visible = false;
            this.toolStripMenuItemTrayUpdateSettings.Visible = false;
            this.toolStripSeparator5.Visible = false;
            this.toolStripMenuItemTrayAbout.Visible = false;

            this.panelWorkarea.Controls.Remove(_userControlAboutUpdate);
            this.panelWorkarea.Controls.Remove(_userControlUpdateSettings);
            _userControlAboutUpdate.Dispose();
            _userControlUpdateSettings.Dispose();

            // Nulling the fields is what the null checks in UpdateDisplayedBlocks,
            // SetUpdateChannels and the focus order rely on.
            _userControlAboutUpdate = null;
            _userControlUpdateSettings = null;

            ResumeLayout(false);
        }

        public void DisplayMessageBox(IViewUserControlMessageBox msgbox)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => DisplayMessageBox(msgbox)));
                return;
            }

            _userControlStatusReport.DisplayMessageBox(msgbox);
        }

        public void FocusView()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => FocusView()));
                return;
            }

            Focus();
        }

        /// <summary>
        /// Escape hides the view, and the key still goes to the base handler, whose result is
        /// returned unchanged.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Escape))
            {
                OnHideView();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }


        #endregion
    }
}

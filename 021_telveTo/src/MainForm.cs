using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using mibeRex;
using jalvoTra;
using norteNex;

namespace telveTo
{
    /// <summary>
    /// Main maintenance form offering repair and uninstall.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MainForm : LocalizableMainForm, IWMainForm
    {
        #region Private Members

        // Controls
        private UserControlNameVersion _userControlNameVersion;
        private UserControlProgress _userControlProgress;
        private UserControlError _userControlError;
        private UserControlAction _userControlAction;

        // Accessibility
        private readonly bool _enableAccessibility;

        // Presenter
        private readonly MainFormPresenter _presenter;
        #endregion

        #region IMainForm Properties

        /// <summary>
        /// The title is the form's own caption text, so reading it back returns whatever was last
        /// set here or by the designer.
        /// </summary>
        public string FormTitle
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        #endregion

        #region IMainForm Events

        /// <summary>
        /// The presenter subscribes to these events; the form only raises them and holds no repair
        /// or uninstall logic itself.
        /// </summary>
        public event EventHandler RepairClicked;
        public event EventHandler UninstallClicked;
        public event EventHandler CloseClicked;
        public event EventHandler FormLoad;
        /// <summary>
        /// Raised from FormClosing with the same event args, so a subscriber can set Cancel to keep
        /// the form open.
        /// </summary>
        public event FormClosingEventHandler ViewClosing;

        public event EventHandler ViewLogClicked;

        #endregion

        #region Construction & Destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainForm(IWAppInfoManager appInfoMgr)
        {
            // Fixed to false before Initilize runs, because every user control created there
            // receives this flag in its constructor.
            _enableAccessibility = false;

            //Initilize the form for the startup view.
            this.Initilize();

            //Create the presenter.
            _presenter = new MainFormPresenter(this, appInfoMgr);

            //Register callback functions.
            RegisterEventHandlers();
        }

        /// <summary>
        /// Registers the needed event handlers.
        /// </summary>
        private void RegisterEventHandlers()
        {
            //Register for MainForm events.
            this.Load += new EventHandler(this.SetupMainForm_Load);
            // These handlers run only after Initilize, because the action and error controls they
            // attach to are created there.
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);

            //Register for ActionControl events.
            _userControlAction.ButtonLeftClicked += new EventHandler(this.UserControlAction_ButtonLeftClicked);
            // The middle button is labelled Uninstall and the right button Close in
            // InitializeActionPane; the names here follow button position only.
            _userControlAction.ButtonMiddleClicked += new EventHandler(this.UserControlAction_ButtonMiddleClicked);
            _userControlAction.ButtonRightClicked += new EventHandler(this.UserControlAction_ButtonRightClicked);

            // Register for ErrorControl events.
            _userControlError.ShowLogFileClicked += new EventHandler(this.UserControlError_ShowLogFileClicked);
        }

        /// <summary>
        /// Handler for main form closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Raising with no subscriber would throw, so the event is raised only when something
            // has subscribed.
            if (ViewClosing != null)
            {
                ViewClosing(sender, e);
            }
        }

        /// <summary>
        /// Handler for the main form load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetupMainForm_Load(object sender, EventArgs e)
        {
            // An exception from the presenter's load handler is logged and swallowed, so the form
            // still shows instead of failing to load.
            try
            {
                if (FormLoad != null)
                {
                    FormLoad(sender, e);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("SetupMainForm_Load: " + ex.Message);
                WLogger.Error(ex);
            }
        }

        #endregion

        #region Initialization Methods

        /// <summary>
        /// Initilizes the entire MainForm.
        /// </summary>
        public void Initilize()
        {
            //Suspend rendering.
            panelTitle.SuspendLayout();
            // All three panels and the form are suspended so that adding docked controls causes a
            // single layout pass instead of one per control.
            panelArea.SuspendLayout();
            panelAction.SuspendLayout();
            this.SuspendLayout();

            //Initialize Pane1: Title Area
            InitializeTitlePane();

            //Initialize Pane2: WorkArea 
            InitializeWorkArea();

            //Initialize Pane3: Action Area
            InitializeActionPane();

            //Resume rendering.
            panelTitle.ResumeLayout(false);
            // Passing false skips an immediate layout; the pending layout happens when the form is
            // first shown.
            panelArea.ResumeLayout(false);
            panelAction.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Initializes the MainForm Title pane.
        /// </summary>
        private void InitializeTitlePane()
        {
            // Create the UserControlNameVersion.
            _userControlNameVersion = new UserControlNameVersion(_enableAccessibility) { Name = "userControlTitle1", Visible = true, Dock = DockStyle.Fill };
            // Docked to fill, so the control takes the whole title panel.
            this.panelTitle.Controls.Add(_userControlNameVersion);
        }

        /// <summary>
        /// Initializes the Main Form Aciton pane.
        /// </summary>
        private void InitializeActionPane()
        {
            // Button texts come from localized resources; the left, middle and right click events
            // map to Repair, Uninstall and Close respectively.
            _userControlAction = new UserControlAction
            {
                ButtonLeftVisible = true,
                ButtonLeftText = norteNex.LocalizableResources.IDS_REPAIR,
                ButtonMiddleVisible = true,
                ButtonMiddleText = norteNex.LocalizableResources.IDS_UNINSTALL,
                ButtonRightVisible = true,
                ButtonRightText = norteNex.LocalizableResources.IDS_CLOSE,
                Dock = DockStyle.Fill,
                Name = "userControlAction1",
                Visible = true
            };

            this.panelAction.Controls.Add(_userControlAction);
        }

        /// <summary>
        /// Initializes the MainForm WorkArea pane.
        /// </summary>
        private void InitializeWorkArea()
        {
            //Initialize progressbar UI.
            InitializeProgressBar();

            //Initialize error info UI.
            InitializeErrorInfo();
        }

        /// <summary>
        /// Initializes the progress bar pane.
        /// </summary>
        private void InitializeProgressBar()
        {
            // Progress and error controls share panelArea and both fill it, so the view methods
            // keep exactly one of them visible at a time.
            _userControlProgress = new UserControlProgress(_enableAccessibility) { Visible = true, Name = "userControlProgress1", Dock = DockStyle.Fill };
            this.panelArea.Controls.Add(_userControlProgress);
        }

        /// <summary>
        /// Initializes the error/log detail pane.
        /// </summary>
        private void InitializeErrorInfo()
        {
            // The error control starts hidden with details collapsed; only the failed view opens
            // the detail pane.
            _userControlError = new UserControlError(_enableAccessibility) { Visible = false, TitlePaneVisible = true, DetailPaneVisible = false, Name = "userControlError1", Dock = DockStyle.Fill };
            this.panelArea.Controls.Add(_userControlError);
        }

        #endregion

        #region IMainForm Methods

        /// <summary>
        /// Updates the application name and version label.
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="version"></param>
        public void UpdateAppNameVersion(string appName, string version)
        {
            // A failure here is only logged, so a bad version format string leaves the labels
            // unchanged rather than breaking startup.
            try
            {
                _userControlNameVersion.AppName = appName;
                // IDS_APP_VERSION is used as a composite format string with the version as
                // argument {0}.
                _userControlNameVersion.AppVersion = string.Format(norteNex.LocalizableResources.IDS_APP_VERSION, version);
            }
            catch (Exception ex)
            {
                WLogger.Error(ex);
            }
        }

        /// <summary>
        /// Invoked to change the main form view.
        /// </summary>
        /// <param name="viewType"></param>
        public void ChangeView(EMainDisplayType viewType)
        {
            //Invoke with empty output.
            ChangeView(viewType, 0, string.Empty);
        }

        /// <summary>
        /// Invoked to change the main form view.
        /// </summary>
        /// <param name="viewType"></param>
        public void ChangeView(EMainDisplayType viewType, int percentageComplete, string output)
        {
            // Repair, uninstall and cleanup share the same view helpers; each helper picks the
            // matching text from viewType. Values not listed fall to default and leave the view
            // unchanged.
            switch (viewType)
            {
                case EMainDisplayType.SetupStartup:
                    {
                        //Setup startup view.
                        this.SetStartupView();
                        break;
                    }
                case EMainDisplayType.RepairStarting:
                    {
                        this.SetStartingView(viewType);
                        break;
                    }
                case EMainDisplayType.RepairStarted:
                case EMainDisplayType.MsiCleanupStarted:
                    {
                        this.SetStartedView(viewType);
                        break;
                    }
                case EMainDisplayType.RepairProgressing:
                case EMainDisplayType.MsiCleanupProcessing:
                    {
                        // percentageComplete is passed to the progress control only in this view;
                        // the other views use 0 or 100.
                        this.SetProcessingView(viewType, percentageComplete);
                        break;
                    }
                case EMainDisplayType.RepairComplete:
                // A reboot-required result uses the completed view with a reboot message in place
                // of the app name.
                case EMainDisplayType.RepairRebootRequired:
                case EMainDisplayType.MsiCleanupComplete:
                    {
                        this.SetCompleteView(viewType);
                        break;
                    }
                case EMainDisplayType.RepairCanceled:
                case EMainDisplayType.UninstallCanceled:
                    {
                        this.SetCanceledView(viewType);
                        break;
                    }
                case EMainDisplayType.RepairSucceeded:
                case EMainDisplayType.MsiCleanupSucceeded:
                    {
                        this.SetSucceededView(viewType);
                        break;
                    }
                case EMainDisplayType.RepairFailed:
                case EMainDisplayType.MsiCleanupFailed:
                case EMainDisplayType.UninstallFailed:
                    {
                        // output becomes the error detail text shown in the expanded detail pane.
                        this.SetFailedView(viewType, output);
                        break;
                    }
                // For uninstall process flow
                case EMainDisplayType.UninstallStarting:
                    {
                        this.SetStartingView(viewType);
                        break;
                    }
                case EMainDisplayType.UninstallStarted:
                    {
                        this.SetStartedView(viewType);
                        break;
                    }
                case EMainDisplayType.UninstallProgressing:
                    {
                        this.SetProcessingView(viewType, percentageComplete);
                        break;
                    }
                case EMainDisplayType.UninstallComplete:
                    {
                        this.SetCompleteView(viewType);
                        break;
                    }
                case EMainDisplayType.UninstallSucceeded:
                    {
                        this.SetSucceededView(viewType);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// MainForm Startup View.
        /// </summary>
        private void SetStartupView()
        {
            //Hide the error control.
            _userControlError.Visible = false;

            //Show the progress control.
            _userControlProgress.Visible = true;

            //Progress control show modify setup view.
            _userControlProgress.ShowProgressView(EProgressView.NoProgress, norteNex.LocalizableResources.IDS_MODIFY_SETUP, 0);
        }

        /// <summary>
        /// MainForm Starting View.(Repair/Uninstall Starting)
        /// </summary>
        /// <param name="displayType"></param>
        private void SetStartingView(EMainDisplayType displayType)
        {
            //Hide the error control.
            _userControlError.Visible = false;

            //Show the progress control.
            _userControlProgress.Visible = true;
            // Only RepairStarting gives the repair view; any other value passed here shows the
            // uninstall starting view.
            _userControlProgress.ShowProgressView(displayType == EMainDisplayType.RepairStarting ? EProgressView.RepairStarting : EProgressView.UninstallStarting, _userControlNameVersion.AppName, 0);

            //Disable all buttons except close.
            _userControlAction.ShowOnlyClose(true);
        }

        /// <summary>
        /// MainForm Started view.(Repair/Uninstall/Cleanup Started)
        /// </summary>
        /// <param name="displayType"></param>
        private void SetStartedView(EMainDisplayType displayType)
        {
            //Hide the error control.
            _userControlError.Visible = false;

            //Determine the view and information to be displayed.
            EProgressView progressViewType = EProgressView.NoProgress;
            // A value with no case here shows the NoProgress view.
            switch (displayType)
            {
                case EMainDisplayType.RepairStarted:
                    {
                        progressViewType = EProgressView.RepairStarted;
                        break;
                    }
                case EMainDisplayType.UninstallStarted:
                    {
                        progressViewType = EProgressView.UninstallStarted;
                        break;
                    }
                case EMainDisplayType.MsiCleanupStarted:
                    {
                        progressViewType = EProgressView.CleanupStarted;
                        // Only cleanup forces the progress control visible here; for repair and
                        // uninstall it stays visible from the starting view.
                        _userControlError.Visible = false;
                        _userControlProgress.Visible = true;
                        break;
                    }
            }

            //Progress control show view.
            _userControlProgress.ShowProgressView(progressViewType, _userControlNameVersion.AppName, 0);

            //Disable all buttons.
            _userControlAction.ShowOnlyClose(false);
        }

        /// <summary>
        /// MainForm Processing view.(Repair/Uninstall/Cleanup Progressing)
        /// </summary>
        /// <param name="displayType"></param>
        /// <param name="percentageComplete"></param>
        private void SetProcessingView(EMainDisplayType displayType, int percentageComplete)
        {
            //Hide the error control.
            _userControlError.Visible = false;

            //Determine the view and information to be displayed.

            //Default progress percentage title.
            string progressPercentageTitle = _userControlNameVersion.AppName;

            //Progress view changes depending on calling parameters.
            EProgressView progressViewType;
            // SetupProcessing shares the repair view and stage title; the default branch covers
            // MsiCleanupProcessing.
            switch (displayType)
            {
                case EMainDisplayType.SetupProcessing:
                case EMainDisplayType.RepairProgressing:
                    {
                        progressViewType = EProgressView.RepairProgressing;
                        // In the repair stage the percentage title is the stage text instead of
                        // the app name.
                        progressPercentageTitle = norteNex.LocalizableResources.IDS_REPAIR_STAGE2;
                        break;
                    }
                case EMainDisplayType.UninstallProgressing:
                    {
                        progressViewType = EProgressView.UninstallProgressing;
                        break;
                    }
                default:
                    {
                        progressViewType = EProgressView.CleanupProgressing;
                        break;
                    }
            }

            //Progress control show progress.
            _userControlProgress.ShowProgressView(progressViewType, progressPercentageTitle, percentageComplete);

            //Disable all buttons.
            _userControlAction.ShowOnlyClose(false);
        }

        /// <summary>
        /// MainForm Completed view. (Repair/Uninstall/Cleanup Completed)
        /// </summary>
        /// <param name="displayType"></param>
        private void SetCompleteView(EMainDisplayType displayType)
        {
            //Hide the error control.
            _userControlError.Visible = false;

            //Repair and Uninstall/Cleanup, Setup has no complete stage(usually it cancels or failed). 
            if (displayType == EMainDisplayType.RepairComplete)
                _userControlProgress.ShowProgressView(EProgressView.RepairCompleted, _userControlNameVersion.AppName, 100);
            else if (displayType == EMainDisplayType.RepairRebootRequired)
                _userControlProgress.ShowProgressView(EProgressView.RepairCompleted, norteNex.LocalizableResources.W_REPAIR_REBOOT_REQUIRED, 100);
            else if (displayType == EMainDisplayType.UninstallComplete)
                _userControlProgress.ShowProgressView(EProgressView.UninstCompleted, _userControlNameVersion.AppName, 100);
            else
                _userControlProgress.ShowProgressView(EProgressView.CleanupCompleted, _userControlNameVersion.AppName, 100);

            //Disable all buttons.
            _userControlAction.ShowOnlyClose(true);
        }

        /// <summary>
        /// MainForm Canceled view.(Repair/Uninstall Canceled)
        /// </summary>
        /// <param name="displayType"></param>
        private void SetCanceledView(EMainDisplayType displayType)
        {
            //Hide the progress control.
            _userControlProgress.Visible = false;

            //Display operation canceled.
            _userControlError.ShowMessage(displayType == EMainDisplayType.RepairCanceled ? ETitileDisplayType.REPAIR_CANCELLED_MSG : ETitileDisplayType.UNINSTALL_CANCELLED_MSG);

            //Hide details.
            _userControlError.DetailPaneVisible = false;

            //Show the error control.
            _userControlError.Visible = true;

            //Disable all buttons, except Close.
            _userControlAction.ShowOnlyClose(true);
        }

        /// <summary>
        /// MainForm Succeeded view.(Repair/Uninstall/Cleanup Succeeded)
        /// </summary>
        /// <param name="displayType"></param>
        private void SetSucceededView(EMainDisplayType displayType)
        {
            //Determine the title message.
            ETitileDisplayType titleMsg = ETitileDisplayType.MODIFY_SETUP_MSG;
            // Uninstall success stays on the progress control with a success title, while repair
            // and cleanup success switch to the message in the error control.
            switch (displayType)
            {
                case EMainDisplayType.RepairSucceeded:
                    {
                        _userControlProgress.Visible = false;
                        titleMsg = ETitileDisplayType.REPAIR_SUCCESSFUL_MSG;
                        break;
                    }
                case EMainDisplayType.UninstallSucceeded:
                    {
                        _userControlProgress.Visible = true;
                        break;
                    }
                default:
                    {
                        _userControlProgress.Visible = false;
                        titleMsg = ETitileDisplayType.CLEANUP_SUCCESSFUL_MSG;
                        break;
                    }
            }

            //Diaplay only the error control, since no action is required by the user.
            if (displayType != EMainDisplayType.UninstallSucceeded)
            {
                _userControlError.ShowMessage(titleMsg);
                _userControlError.DetailPaneVisible = false;
                _userControlError.Visible = true;
            }
            else
            {
                // This title set replaces the app name shown during uninstall progress.
                _userControlProgress.Title = LocalizableResources.IDS_UNINSTALL_SUCCESSFUL;
            }

            //Disable all buttons, except Close.
            _userControlAction.ShowOnlyClose(true);
        }

        /// <summary>
        /// MainForm Failed view.(Repair/Uninstall/Cleanup Failed)
        /// </summary>
        /// <param name="displayType"></param>
        private void SetFailedView(EMainDisplayType displayType, string output)
        {
            // The progress control is hidden so the error control, which shares the panel, is the
            // only one shown.
            _userControlProgress.Visible = false;
            ETitileDisplayType titleMsg;

            switch (displayType)
            {
                case EMainDisplayType.RepairFailed:
                    {
                        titleMsg = ETitileDisplayType.REPAIR_FAILED_MSG;
                        break;
                    }
                case EMainDisplayType.UninstallFailed:
                    {
                        titleMsg = ETitileDisplayType.UNINSTALL_FAILED_MSG;
                        break;
                    }
                default:
                    {
                        titleMsg = ETitileDisplayType.CLEANUP_FAILED_MSG;
                        break;
                    }
            }

            _userControlError.ShowMessage(titleMsg);
            // Details are opened only for failures, so the output and log link are visible to the
            // user.
            _userControlError.DetailPaneVisible = true;
            _userControlError.ErrorDetail = output;
            _userControlError.Visible = true;

            //Disable all buttons, except Close.
            _userControlAction.ShowOnlyClose(true);
        }
        #endregion

        #region UserControlError Event Methods

        /// <summary>
        /// Show log file clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlError_ShowLogFileClicked(object sender, EventArgs e)
        {
            //Inform presenter.
            if (ViewLogClicked != null)
            {
                // A new empty EventArgs is passed on instead of the control's own args.
                ViewLogClicked(sender, new EventArgs());
            }
        }

        #endregion

        #region UserControlAction Event Methods
        /// <summary>
        /// UserControlAction Repair Clicked Handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlAction_ButtonLeftClicked(object sender, EventArgs e)
        {
            //Inform presenter.
            if (RepairClicked != null)
            {
                RepairClicked(sender, new EventArgs());
            }
        }

        /// <summary>
        /// UserControlAction Uninstall Clicked Handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlAction_ButtonMiddleClicked(object sender, EventArgs e)
        {
            //Inform presenter.
            if (UninstallClicked != null)
            {
                UninstallClicked(sender, new EventArgs());
            }
        }

        /// <summary>
        /// UserControlAction Close Clicked Handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlAction_ButtonRightClicked(object sender, EventArgs e)
        {
            //Inform presenter.
            if (CloseClicked != null)
            {
                CloseClicked(sender, new EventArgs());
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Called by dependent to close form.
        /// </summary>
        public void CloseForm()
        {
            // Closing raises FormClosing, which the presenter may cancel through ViewClosing.
            this.Close();
        }

        /// <summary>
        /// Handlers are detached before the controls are disposed, so no click or close event
        /// reaches the presenter during teardown.
        /// </summary>
        public void DisposeForm()
        {
            // Any exception during teardown is swallowed so that the remaining release steps are
            // not reported as failures to the caller.
            try
            {
                //Unregisger for main form events.
                this.Load -= new EventHandler(this.SetupMainForm_Load);
                this.FormClosing -= new FormClosingEventHandler(this.MainForm_FormClosing);

                //Release the presenter event handlers.
                _presenter.ReleaseEventHandlers();

                //Release and dispose the user controls.
                if (_userControlNameVersion != null)
                {
                    //Release self-owned event handlers and dispose itself.
                    _userControlNameVersion.Release();
                    _userControlNameVersion.Dispose();
                }
                if (_userControlError != null)
                {
                    //Unregister for all events for link-click.
                    _userControlError.ShowLogFileClicked -= new EventHandler(this.UserControlError_ShowLogFileClicked);

                    //Release self-owned event handlers and dispose itself.
                    _userControlError.Release();
                    _userControlError.Dispose();
                }
                if (_userControlProgress != null)
                {
                    //Release self-owned event handlers and dispose itself.
                    _userControlProgress.Release();
                    _userControlProgress.Dispose();
                }
                if (_userControlAction != null)
                {
                    //Unregister for all action-usercontrol-events.
                    _userControlAction.ButtonLeftClicked -= new EventHandler(this.UserControlAction_ButtonLeftClicked);
                    _userControlAction.ButtonMiddleClicked -= new EventHandler(this.UserControlAction_ButtonMiddleClicked);
                    _userControlAction.ButtonRightClicked -= new EventHandler(this.UserControlAction_ButtonRightClicked);

                    //Release self-owned event handlers and dispose itself.
                    _userControlAction.Release();
                    _userControlAction.Dispose();
                }

            }
            catch
            {
            }
        }

        #endregion
    }
}

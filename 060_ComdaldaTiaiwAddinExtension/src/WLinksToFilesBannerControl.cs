/*
 * Implements the banner shown for a document's links to files: it reports how many link instances
 * were found and lets the user open the Links To Files pane, close the banner or ask for online
 * help, each by raising an event for the owner. The same control serves as an automation
 * inspector. RunAction parses a JSON request and starts an open or close action on a worker task,
 * while IsActionRunning, GetData and TakeSnapshot let the framework poll progress, read the last
 * action and capture the control. A lock-guarded running flag and last-action value are shared
 * between those worker tasks and the polling calls. Load, HandleDestroyed and the end of each
 * automation action report to the global feature checkpoint, and calls from other threads are
 * marshalled with Invoke before UI work or events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;


namespace Com.daldaTia.iwAddinExtension
{
    public class WLinksToFilesBannerControl : LocalizableLinksToFilesBannerControl, ILinksToFilesBannerControl, IWTaskPaneInspector
    {
        #region IWTaskPaneInspector

        // lock for multi-threads
        private bool _automationRunning;
        /// <summary>
        /// Holds the last action started by RunAction, read by GetData and IsActionRunning; before
        /// any action has run it holds the enum's default value. Both fields are read and written
        /// only through the properties below, which take _lockAutomation.
        /// </summary>
        private EnumAutomationTaskPaneAction _lastAutomationAction;
        private readonly object _lockAutomation = new object();

        #endregion

        #region constructor and factory method

        /// <summary>
        /// Wires the lifecycle events to the checkpoint notifications, and the two buttons and the
        /// help link to the events the owner subscribes to.
        /// </summary>
        public WLinksToFilesBannerControl()
        {
            // events
            Load += WLinksToFilesBannerControl_Load;
            HandleDestroyed += WLinksToFilesBannerControl_HandleDestroyed;

            buttonOpen.Click += ButtonOpen_Click;
            buttonClose.Click += ButtonClose_Click;
            linkLabelHelp.LinkClicked += LinkLabelHelp_LinkClicked;
        }

        public static ILinksToFilesBannerControl CreateInstance()
        {
            return new WLinksToFilesBannerControl();
        }

        #endregion

        #region events


        /// <summary>
        /// 2023-01-05 request to open 'Links To Files' pane
        /// </summary>
        public event EventHandler OpenLinksToFilesPane;

        #endregion

        #region ILinksToFilesBannerControl


        /// <summary>
        /// Returns the control this banner was added to, or null before it has been added.
        /// </summary>
        public Control ParentControl => Parent;

        public void AddToControls(Control.ControlCollection controls)
        {
            Log.Debug("add LinksToFilesBanner to parent control");
            controls.Add(this);
        }

        /// <summary>
        /// Must run on the UI thread, so calls from other threads are re-dispatched through a
        /// blocking Invoke and return after it. The singular resource is used for exactly one
        /// instance; any other count, zero included, replaces %1 in the plural text.
        /// </summary>
        public void ShowLinksInfo(IWOleLink[] links)
        {
            if (InvokeRequired)
            {
                Invoke(() => ShowLinksInfo(links));
                return;
            }

            var wlinks = WOleLinks.CreateInstance(links);
            var count = wlinks.InstanceCount();

            SuspendLayout();

            labelLinkInfo.Text = count == 1
                ? LocalizableResources.IDS_LINKSTOFILES_FOUND_SINGLE
                : LocalizableResources.IDS_LINKSTOFILES_FOUND.Replace(@"%1", $@"{count}");

            using (Graphics g = CreateGraphics())
            {
                // calculate what is the width of labelLinkInfo using its font
                SizeF linkInfoLength = g.MeasureString(labelLinkInfo.Text, labelLinkInfo.Font);

                // some margin
                SizeF margin = g.MeasureString("AAAAA", labelLinkInfo.Font);

                // The needed width is the text width plus the width of five 'A's as a margin,
                // rounded to the nearest pixel: 180.3 + 40.2 = 220.5, plus 0.5, truncates to 221.
                int labelWidth = (int)(linkInfoLength.Width + margin.Width + 0.5);

                // The label only ever widens: with a 200-pixel label, the 21-pixel excess moves
                // every control whose TabIndex is greater than the label's 21 pixels to the right,
                // then the label grows to 221. A label already wide enough is left unchanged.
                if (labelWidth > labelLinkInfo.Width)
                {
                    // control(link-detail) too small to display whole text
                    int widthToSettle = labelWidth - labelLinkInfo.Width;

                    // move other controls
                    foreach (Control c in Controls)
                    {
                        if (c.TabIndex <= labelLinkInfo.TabIndex)
                        {
                            continue;
                        }

                        c.Location = new Point(c.Location.X + widthToSettle, c.Location.Y);
                    }

                    // resize control
                    labelLinkInfo.Size = new Size(labelWidth, labelLinkInfo.Height);
                }
            }

            ResumeLayout();
        }

        #endregion

        #region IWTaskPaneInspector

        /// <summary>
        /// IWAutomationTaskPaneInspector domain name
        /// Work.LinksToFilesBannerPane.Inspector
        ///
        /// will be used to get an instance of IWAutomationTaskPaneInspector
        /// </summary>
        public string InspectorName => "daldaTia.Work.LinksToFilesBannerPane.Inspector";

        /// <summary>
        /// if positive, some actions will not complete
        /// unless passing this window-handle to GetActionStatus()
        ///
        /// not really used in WorkOffice
        /// </summary>
        public IntPtr WindowHandle => Handle;

        /// <summary>
        /// Tells the automation framework that this inspector accepts user actions and returns a
        /// data item; a new array is built on each read.
        /// </summary>
        public EnumAutomationInspectorCapability[] InspectorCapabilities =>
            new[]
            {
                EnumAutomationInspectorCapability.InspectorObject_UserAction,
                EnumAutomationInspectorCapability.InspectorObject_DataItem
            };

        /// <summary>
        /// Open and close are the only actions RunAction carries out; any other requested action
        /// returns false.
        /// </summary>
        public EnumAutomationTaskPaneAction[] InspectorActions =>
            new[]
            {
                EnumAutomationTaskPaneAction.WAutoTaskActionOpenPane,
                EnumAutomationTaskPaneAction.WAutoTaskActionClosePane,
            };

        /// <summary>
        /// Read by polling threads and written by worker tasks, so every access goes through the
        /// shared lock.
        /// </summary>
        private bool AutomationRunning
        {
            get
            {
                bool ret;
                lock (_lockAutomation)
                {
                    ret = _automationRunning;
                }

                return ret;
            }
            set
            {
                lock (_lockAutomation)
                {
                    _automationRunning = value;
                }
            }
        }

        private EnumAutomationTaskPaneAction LastAutomationAction
        {
            get
            {
                EnumAutomationTaskPaneAction action;
                lock (_lockAutomation)
                {
                    action = _lastAutomationAction;
                }
                return action;
            }

            set
            {
                lock (_lockAutomation)
                {
                    _lastAutomationAction = value;
                }
            }
        }

        /// <summary>
        /// Only InspectorObject_DataItem yields data, namely the integer value of
        /// LastAutomationAction formatted as a string; any other capability, or an exception,
        /// yields an empty string.
        /// </summary>
        public string GetData(EnumAutomationInspectorCapability cap)
        {
            Log.TraceEnter();
            string ret = string.Empty;
            try
            {
                switch (cap)
                {
                    case EnumAutomationInspectorCapability.InspectorObject_DataItem:
                        ret = $@"{(int)LastAutomationAction}";
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
            }
            Log.TraceExit();
            return ret;
        }

        /// <summary>
        /// Returns true when an open or close action has been started, not when it has finished. A
        /// request that fails to parse, arrives while an action is running, or names another action
        /// returns false, and a published exception also gives false.
        /// </summary>
        public bool RunAction(string jsonActionRequest)
        {
            Log.TraceEnter(jsonActionRequest);
            bool ret = false;
            try
            {
                var request = WJsonConvert.FromJsonString<WAutomationOleLinkActionRequest>(jsonActionRequest);
                if (request == null)
                {
                    Log.Warn("abort, reason: bad action request");
                    Log.TraceExit();
                    return false;
                }

                if (AutomationRunning)
                {
                    Log.Warn("abort, reason: previous action is still running");
                    Log.TraceExit();
                    return false;
                }

                switch (request.TaskPaneAction)
                {
                    case EnumAutomationTaskPaneAction.WAutoTaskActionOpenPane:
                        ret = RunActionOpenLinksToFilesPane();
                        break;

                    case EnumAutomationTaskPaneAction.WAutoTaskActionClosePane:
                        ret = RunActionClosePane();
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
            }
            Log.TraceExit($@"{ret}");
            return ret;
        }

        /// <summary>
        /// The worker sets the flag and the last action, then OnClosePane marshals the event onto
        /// the UI thread with a blocking Invoke, so the flag stays set until the ClosePane handlers
        /// return. The finally block clears the flag and reports completion to the checkpoint even
        /// when a handler throws.
        /// </summary>
        private bool RunActionClosePane()
        {
            // close the banner pane in another thread !!!
            var task = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // lock the flag
                    AutomationRunning = true;
                    // remember the previous action
                    LastAutomationAction = EnumAutomationTaskPaneAction.WAutoTaskActionClosePane;

                    OnClosePane();
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
                }
                finally
                {
                    // unlock the flag
                    AutomationRunning = false;
                    // tell framework action complete
                    WGlobals.FeatureCheckpoint2.EmitOnTaskPaneComplete(
                        EnumCheckpointenabledTaskPane.WFC_TASKPANE_LINKS_TO_FILES, this,
                        EnumCheckpointEnabledFeature.WFC_ENABLED_BANNERPANE_LINKSTOFILES);
                }
            });

            // return value means the action request is accepted or rejected
            // sync or async operations, both return 'true'
            return true;
        }

        /// <summary>
        /// Follows the same pattern as RunActionClosePane, but records WAutoTaskActionOpenPane and
        /// raises OpenLinksToFilesPane. The task is not awaited, so the caller sees progress
        /// through IsActionRunning, GetData and the completion checkpoint.
        /// </summary>
        private bool RunActionOpenLinksToFilesPane()
        {
            // open "Links To Files" pane in another thread !!!

            var task = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // lock the flag
                    AutomationRunning = true;
                    // remember the previous action
                    LastAutomationAction = EnumAutomationTaskPaneAction.WAutoTaskActionOpenPane;

                    OnOpenLinksToFilesPane();
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
                }
                finally
                {
                    // unlock the flag
                    AutomationRunning = false;
                    // tell framework action complete
                    WGlobals.FeatureCheckpoint2.EmitOnTaskPaneComplete(
                        EnumCheckpointenabledTaskPane.WFC_TASKPANE_LINKS_TO_FILES, this,
                        EnumCheckpointEnabledFeature.WFC_ENABLED_BANNERPANE_LINKSTOFILES);
                }
            });

            // return value means the action request is accepted or rejected
            // sync or async operations, both return 'true'
            return true;
        }


        /// <summary>
        /// Answers whether the requested action is the one now running. While the open action is in
        /// progress, a request for open returns true, a request for close returns false, and a
        /// request naming WAutoTaskActionNone returns false.
        /// </summary>
        public bool IsActionRunning(string jsonActionRequest)
        {
            Log.TraceEnter(jsonActionRequest);

            // Checked before parsing, so an idle control returns false even for a request that
            // would not parse.
            if (!AutomationRunning)
            {
                Log.TraceExit("no automation is running");
                return false;
            }

            bool ret = false;
            try
            {
                var request = WJsonConvert.FromJsonString<WAutomationOleLinkActionRequest>(jsonActionRequest);
                if (request == null)
                {
                    Log.Warn("abort, reason: bad action request");
                    Log.TraceExit();
                    return false;
                }

                ret = request.TaskPaneAction != EnumAutomationTaskPaneAction.WAutoTaskActionNone &&
                    request.TaskPaneAction == LastAutomationAction;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
            }
            Log.TraceExit($@"{ret}");
            return ret;
        }

        /// <summary>
        /// From another thread, the method calls itself through Invoke on the UI thread and returns
        /// the captured result. On the UI thread it snapshots this control's window handle; a null
        /// spy gives null, and an exception gives an empty string.
        /// </summary>
        public string TakeSnapshot()
        {
            string ret = string.Empty;

            // handle un-thread-safe control
            if (InvokeRequired)
            {
                Invoke((Action) (() => ret = TakeSnapshot()));
            }
            else
            {
                try
                {
                    ret = WAutomationControlSpy.CreateInstance(Handle)?.TakeSnapshot();
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reports not busy whatever the query contains.
        /// </summary>
        public bool IsBusy(string jsonQueryRequest)
        {
            return false;
        }
        #endregion

        #region event handlers

        /// <summary>
        /// 2023-01-09 Handling WLinksToFilesBannerControl loaded event
        /// 
        /// Initialize this control
        /// </summary>
        private void WLinksToFilesBannerControl_Load(object sender, EventArgs e)
        {
            // Clears the label text so nothing is shown until ShowLinksInfo fills it, then reports
            // the loaded pane to the checkpoint; failures are published and do not stop loading.
            try
            {
                // load link image
                pictureBoxLink.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Link);
                // clear link info
                labelLinkInfo.Text = string.Empty;
                // tell checkpoint we are loaded
                WGlobals.FeatureCheckpoint2.EmitOnTaskPaneLoad(
                    EnumCheckpointenabledTaskPane.WFC_TASKPANE_LINKS_TO_FILES,
                    this);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
            }
        }

        /// <summary>
        /// Counterpart of the load notification: reports this pane as destroyed when its window
        /// handle goes away, publishing any exception instead of throwing it.
        /// </summary>
        private void WLinksToFilesBannerControl_HandleDestroyed(object sender, EventArgs e)
        {
            try
            {
                WGlobals.FeatureCheckpoint2.EmitOnTaskPaneDestroyed(
                    EnumCheckpointenabledTaskPane.WFC_TASKPANE_LINKS_TO_FILES,
                    this);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
            }
        }

        /// <summary>
        /// 2023-01-09 close the banner pane after clicking buttonClose
        /// </summary>
        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // Exceptions from ClosePane subscribers surface here and are published, so a failing
            // handler does not escape the click.
            try
            {
                OnClosePane();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
            }
        }

        /// <summary>
        /// 2023-01-09 open 'Links To Files' pane after clicking buttonOpen
        /// </summary>
        private void ButtonOpen_Click(object sender, EventArgs e)
        {
            // The same handling applies to exceptions from OpenLinksToFilesPane subscribers.
            try
            {
                OnOpenLinksToFilesPane();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
            }
        }

        /// <summary>
        /// Reached both from the close button, already on the UI thread, and from automation worker
        /// tasks, which wait in Invoke until the ClosePane handlers finish.
        /// </summary>
        private void OnClosePane()
        {
            // thread-safe
            if (InvokeRequired)
            {
                Invoke(() => OnClosePane());
                return;
            }
            Log.Debug("fire CloseLinksToFileBannerPane event");
            ClosePane?.Invoke(this, EventArgs.Empty);
        }

        private void OnOpenLinksToFilesPane()
        {
            // thread-safe
            if (InvokeRequired)
            {
                Invoke(() => OnOpenLinksToFilesPane());
                return;
            }
            Log.Debug("fire OpenLinksToFilesPane event");
            OpenLinksToFilesPane?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 2023-03-21 Handling link "Help"
        /// </summary>
        private void LinkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Exceptions from ShowOnlineHelp subscribers are published instead of being
            // propagated.
            try
            {
                OnShowOnlineHelp();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
            }
        }

        private void OnShowOnlineHelp()
        {
            // thread-safe
            if (InvokeRequired)
            {
                Invoke(() => OnShowOnlineHelp());
                return;
            }
            Log.Debug("fire ShowOnlineHelp event");
            ShowOnlineHelp?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised with EventArgs.Empty by the close button or by an automation close action.
        /// </summary>
        public event EventHandler ClosePane;

        /// <summary>
        /// Raised by a click on the help link, and by Enter or Space while that link has focus.
        /// </summary>
        public event EventHandler ShowOnlineHelp;

        /// <summary>
        /// Enter or Space on the focused help link raises ShowOnlineHelp directly with a
        /// KeyEventArgs carrying the key, and returning true consumes the key so the base class
        /// does not process it; all other keys take the normal path.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData == Keys.Return || keyData == Keys.Space) && linkLabelHelp.Focused)
            {
                ShowOnlineHelp?.Invoke(this, new KeyEventArgs(keyData));
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion
    }
}

/*
 * Shows setup progress: a title pane, and a detail pane with a tag label, an info label and a
 * progress bar. The constructor sets the default texts and sets the bar to run from 0 to the
 * common progress maximum in steps of 1. The Load handler applies TitleFont. ShowProgressView is
 * the single entry point for updates. When called from another thread it moves itself onto the UI
 * thread. It then sets texts and the bar position according to the phase value, so callers report
 * phases and percentages but never touch the controls.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using jalvoTra;
using norteNex;

namespace telveTo
{
    [ExcludeFromCodeCoverage]
    public class UserControlProgress : LocalizableUserControlProgress, IWUserControlProgress
    {
        /// <summary>
        /// The bar starts at 0 and moves one unit for each PerformStep call.
        /// </summary>
        private const int PROG_MINMUM = 0;
        private const int PROG_STEP = 1;

        public UserControlProgress(bool enableAccessibility)
        {
            EnableAccessibility = enableAccessibility;
            InitializeProperties();
            UpdateAccessibility();
            SetupProgressBar();
            RegisterEventHandlers();
        }

        public bool TitlePaneVisible
        {
            get { return panelTitle.Visible; }
            set { panelTitle.Visible = value; }
        }

        public bool ProgressPaneVisible
        {
            get { return panelDetail.Visible; }
            set { panelDetail.Visible = value; }
        }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public Font TitleFont { get; set; }

        public string DetailTag
        {
            get { return lblDetailTag.Text; }
            set { lblDetailTag.Text = value; }
        }

        public string DetailInfo
        {
            get { return lblDetailInfo.Text; }
            set { lblDetailInfo.Text = value; }
        }

        public bool EnableAccessibility { get; set; }

        private void UpdateAccessibility()
        {
            if (EnableAccessibility)
            {
                // With accessibility on, the title and tag labels are given the plain Text role.
                lblTitle.AccessibleRole = AccessibleRole.Text;
                lblDetailTag.AccessibleRole = AccessibleRole.Text;
            }
            else
            {
                lblDetailInfo.DisableEnhancedAccessibility();
            }
        }

        private void InitializeProperties()
        {
            Title = LocalizableResources.IDS_MODIFY_SETUP;
            DetailTag = LocalizableResources.IDS_PROCESSING_TAG;
            DetailInfo = LocalizableResources.IDS_INITIALIZING;

            TitlePaneVisible = true;
            ProgressPaneVisible = true;
        }

        private void SetupProgressBar()
        {
            // Change default settings
            progressBar1.Minimum = PROG_MINMUM;
            progressBar1.Maximum = WConstants.Common.PROGRESS_MAXIMUM;
            progressBar1.Step = PROG_STEP;
            progressBar1.Value = PROG_MINMUM;
        }

        private void RegisterEventHandlers()
        {
            Load += UserControlProgress_Load;
        }

        private void UserControlProgress_Load(object sender, EventArgs e)
        {
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            if (TitleFont != null)
            {
                lblTitle.Font = TitleFont;
            }
        }

        /// <summary>
        /// percentComplete must lie between 0 and the progress maximum wherever it is assigned to
        /// the bar directly, because ProgressBar.Value throws ArgumentOutOfRangeException outside
        /// that range.
        /// </summary>
        public void ShowProgressView(EProgressView progressView, string detailInfo, int percentComplete)
        {
            // setupcmd uses another thread to process the progress, so needs invoke in UI thread!
            if (InvokeRequired)
            {
                // Invoke runs the same call again on the UI thread and blocks the caller until it
                // finishes, so updates appear in the order they were sent.
                Invoke(new Action(() =>
                {
                    ShowProgressView(progressView, detailInfo, percentComplete);
                }
                ));

                return;
            }

            switch (progressView)
            {
                // Hides the detail pane and leaves the bar's value as it is.
                case EProgressView.NoProgress:
                    Title = LocalizableResources.IDS_MODIFY_SETUP;
                    ProgressPaneVisible = false;
                    break;
                case EProgressView.RepairInitializing:
                    ProgressPaneVisible = true;
                    Title = LocalizableResources.IDS_MODIFY_SETUP;
                    DetailTag = LocalizableResources.IDS_PROCESSING_TAG;
                    DetailInfo = LocalizableResources.IDS_INITIALIZING;
                    progressBar1.Value = percentComplete;
                    progressBar1.Update();
                    break;
                case EProgressView.UninstallInitializing:
                    ProgressPaneVisible = true;
                    Title = LocalizableResources.IDS_SETUP_PROGRESS;
                    DetailTag = LocalizableResources.IDS_PROCESSING_TAG;
                    DetailInfo = LocalizableResources.IDS_INITIALIZING;
                    // Uninstall initialization changes the texts but not the bar, unlike the
                    // repair case above.
                    break;
                case EProgressView.RepairStarted:
                    DetailInfo = detailInfo;
                    progressBar1.Value = percentComplete;
                    progressBar1.Update();
                    Console.WriteLine($"RepairStarted: {progressBar1.Value}");
                    break;
                case EProgressView.UninstallStarted:
                    DetailInfo = detailInfo;
                    // Ignores percentComplete and moves the bar forward by one step. PerformStep
                    // stops at Maximum, so repeated calls never overflow.
                    progressBar1.PerformStep();
                    Console.WriteLine($"UninstallStarted: {progressBar1.Value}");
                    break;
                case EProgressView.CleanupStarted:
                    Title = LocalizableResources.IDS_CLEANUP_EARLIER_BUILDS;
                    DetailInfo = detailInfo;
                    // The bar is set to 1 and then stepped, so cleanup always starts with the bar
                    // at 2. The 100 ms sleep runs on the UI thread and blocks it for that time.
                    progressBar1.Value = PROG_MINMUM + 1;
                    progressBar1.PerformStep();
                    Console.WriteLine($"UninstallStarted: {progressBar1.Value}");
                    Thread.Sleep(100);
                    break;
                case EProgressView.RepairProgressing:
                case EProgressView.UninstallProgressing:
                case EProgressView.CleanupProgressing:
                    // Keep the detail information since perform some steps take long time.
                    DetailInfo = detailInfo;
                    if (progressBar1.Value <= WConstants.Common.PROGRESS_MAXIMUM)
                    {
                        progressBar1.Value = percentComplete;
                        progressBar1.Update();
                        DetailTag = LocalizableResources.IDS_PROCESSING_TAG;
                        Console.WriteLine($"RepairProgressing: {progressBar1.Value}");
                    }
                    break;
                case EProgressView.RepairCompleted:
                    Title = LocalizableResources.IDS_REPAIR_COMPLETE;
                    DetailInfo = detailInfo;
                    // The tag shows the completed label followed by a colon.
                    DetailTag = LocalizableResources.IDS_COMPLETED + ":";
                    progressBar1.Value = WConstants.Common.PROGRESS_MAXIMUM;
                    progressBar1.Update();
                    Console.WriteLine($"RepairCompleted: {progressBar1.Value}");
                    break;
                case EProgressView.UninstCompleted:
                    Title = LocalizableResources.IDS_UNINST_COMPLETED;
                    DetailInfo = detailInfo;
                    // Uninstall and cleanup completion fill the bar to Maximum, like repair
                    // completion, but leave DetailTag unchanged. Any phase not listed changes
                    // nothing.
                    progressBar1.Value = progressBar1.Maximum;
                    Console.WriteLine($"UninstCompleted: {progressBar1.Value}");
                    break;
                case EProgressView.CleanupCompleted:
                    Title = LocalizableResources.IDS_CLEANUP_COMPLETED;
                    DetailInfo = detailInfo;
                    progressBar1.Value = progressBar1.Maximum;
                    Console.WriteLine($"UninstCompleted: {progressBar1.Value}");
                    break;
            }
        }

        public void Release()
        {
            Load -= UserControlProgress_Load;
        }
    }
}

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Assembly = System.Reflection.Assembly;
using Regex = System.Text.RegularExpressions.Regex;
using Thread = System.Threading.Thread;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Most properties only store values in fields; Initialize and the Load handler are what move
    /// those values into the controls.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AboutBox : LocalizableAboutBox, IfAboutBox, IfiwForm
    {

        /// <summary>
        /// Written through the explicit IfAboutBox.ConnectionModeToDiplay property and copied into
        /// the label text only when Initialize runs.
        /// </summary>
        private string connectionModeToDisplay;
        private string userInfo;
        private string dialogueTitle;
        private string applicationName;
        private WContextItems wsCache;
        private IWDaldaTiaServer daldaTiaServer;
        /// <summary>
        /// Joins a localized property name and its value, so the name "Version" with the value
        /// "1.2" becomes "Version: 1.2".
        /// </summary>
        private readonly string PROPERTY_LABEL_FORMAT = "{0}: {1}";
        #region Public Definitions
        public AboutBox()
        {
            this.applicationName = null;
            this.copyrightLabel.Text = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).LegalCopyright;

            // Layout and accessibility setup waits for Load, because it measures label texts that
            // callers set after construction.
            this.Load += new EventHandler(this.AboutBox_Load);
            IDOK.Click += new EventHandler(this.IDOK_Click);
            versionLabel.Paint += new PaintEventHandler(VersionLabel_Paint);
        }

        private void AboutBox_Load(object sender, EventArgs e)
        {
            // With enhanced accessibility on, the version label takes focus first and later tabs
            // itself out through VersionLabel_TabbingOut.
            if (WOptionsSettings.Accessibility.Enhanced)
            {
                this.versionLabel.AutoTabbing = true;
                this.versionLabel.TabbingOut += VersionLabel_TabbingOut;
                ActiveControl = this.versionLabel;
            }
            else
            {
                this.versionLabel.DisableEnhancedAccessibility();
            }

            #region resize the versionLabel if it's height is not enough
            using (Graphics g = CreateGraphics())
            {
                // The label is widened to fit the widest of the three texts, because
                // VersionLabel_Paint later draws all three texts inside it.
                SizeF labelSize = g.MeasureString(this.versionLabel.Text, this.versionLabel.Font);
                SizeF cSize = g.MeasureString(this.copyrightLabel.Text, this.copyrightLabel.Font);
                SizeF mSize = g.MeasureString(this.connectionModeLabel.Text, this.connectionModeLabel.Font);
                SizeF spaceSize = g.MeasureString("AAAAA", this.connectionModeLabel.Font);
                // Each width is rounded up by 0.5 and padded by the width of five characters. For
                // example, widths of 180.2, 150 and 120 with a padding of 40 give (int)(180.7 +
                // 40) = 220.
                int maxWidth = (int)(Math.Max(Math.Max(labelSize.Width + 0.5, cSize.Width + 0.5), mSize.Width + 0.5) + spaceSize.Width);
                if (maxWidth > versionLabel.Width)
                {
                    versionLabel.Size = new Size(maxWidth, versionLabel.Height);
                }
            }

            // If the label is shorter than the two lines it will also paint, it is stretched down
            // to the top of connectedServersLabel.
            if (this.versionLabel.Height < copyrightLabel.Height + connectionModeLabel.Height)
            {
                this.versionLabel.Size = new Size(this.versionLabel.Width, 
                    this.connectedServersLabel.Location.Y - this.versionLabel.Location.Y);
            }
            #endregion
            // These labels are hidden but keep their text and location, which VersionLabel_Paint
            // reads to draw them inside the version label.
            this.copyrightLabel.Visible = false;
            this.connectionModeLabel.Visible = false;
            // A screen reader announces all three texts as one name, because only the version
            // label is focusable.
            this.versionLabel.AccessibleName = this.versionLabel.Text + " " + this.copyrightLabel.Text + " " + this.connectionModeLabel.Text;
        }

        private void IDOK_Click(object sender, EventArgs e)
        {
            // Only a Ctrl+click on OK logs memory; a plain click does nothing here beyond the
            // button's own dialog result.
            if (Control.ModifierKeys.HasFlag(Keys.Control))
            {
                var currentProcessName = Process.GetCurrentProcess().ProcessName;
                var privateWorkingSetCounter = new PerformanceCounter("Process", "Working Set - Private", currentProcessName);
                // RawValue is in bytes, so 104857600 becomes "100.00 MB".
                var memory = string.Format("{0:0.00} MB", ((float)(privateWorkingSetCounter.RawValue / 1024.0 / 1024.0)));
                Log.Debug("memory (private working set) before GC: " + memory);

                //let's force garbage collection to see where we stand
                GC.AddMemoryPressure(50000);
                // Finalizers that run between collections can release more objects, which the next
                // Collect then reclaims, so the "after" figure is as low as it can get.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.RemoveMemoryPressure(50000);

                privateWorkingSetCounter = new PerformanceCounter("Process", "Working Set - Private", currentProcessName);
                memory = string.Format("{0:0.00} MB", ((float)(privateWorkingSetCounter.RawValue / 1024.0 / 1024.0)));
                Log.Debug("memory (private working set) after GC: " + memory);
            }
        }

        #endregion

        #region Private Definitions

        private string InternalVersionToDisplay
        {
            get
            {
                return versionLabel.Text;
            }

            set
            {
                // Adding the "Name: value" prefix means the getter returns the formatted text, not
                // the bare value that was set.
                versionLabel.Text = this.FormatPropertyLabel(LocalizableResources.ABOUT_BOX_PROPERTY_NAME_VERSION, value);
            }
        }

        private string ConnectionModeToDisplay
        {
            set
            {
                connectionModeLabel.Text = this.FormatPropertyLabel(LocalizableResources.ABOUT_BOX_PROPERTY_NAME_CONNECTION_MODE, value);
            }
        }

        private string FormatPropertyLabel(string propertyName, string propertyValue)
        {
            return string.Format(this.PROPERTY_LABEL_FORMAT, propertyName, propertyValue);
        }

        internal object InternalApplicationObject
        {
            set
            {
                // The logo is set only when ApplicationName is non-empty, so ApplicationName must
                // be assigned before ApplicationObject.
                if (!string.IsNullOrEmpty(applicationName))
                {
                    Bitmap backgroundImage;
                    switch (GetCurrentDPIScale())
                    {
                        case 120:
                            backgroundImage = Properties.Resources._2015_office_top_120;
                            break;
                        case 144:
                            backgroundImage = Properties.Resources._2015_office_top_144;
                            break;
                        case 168:
                            backgroundImage = Properties.Resources._2015_office_top_168;
                            break;
                        case 192:
                            backgroundImage = Properties.Resources._2015_office_top_192;
                            break;
                        case 96:
                        default:
                            backgroundImage = Properties.Resources._2015_office_top_96;
                            break;
                    }
                    this.logoPictureBox.Image = backgroundImage;
                    this.logoPictureBox.Location = new Point(0, -4);
                    // The height keeps the bitmap's aspect ratio at the full client width. For
                    // example, a client width of 400 and an 800x200 image give 400x100.
                    this.logoPictureBox.Size = new Size(ClientSize.Width, ClientSize.Width * backgroundImage.Height / backgroundImage.Width);
                }
            }
        }

        private int GetCurrentDPIScale()
        {
            // The system icon height is turned into a scale percentage and snapped to a bitmap
            // size. A 32 px icon gives 100 and picks 96; a 40 px icon gives 125 and picks 120; a
            // 48 px icon gives 150 and picks 144.
            int dpi = SystemInformation.IconSize.Height * 100 / 32;
            if (dpi < 112)
            {
                return 96;
            }
            else if (dpi < 137)
            {
                return 120;
            }
            else if (dpi < 162)
            {
                return 144;
            }
            else if (dpi < 187)
            {
                return 168;
            }
            else
            {
                return 192;
            }
        }

        #endregion

        #region Public Internal Definitions

        /// <summary>
        /// Reads the title, server, connection mode and user fields, so their setters must run
        /// first. Each call rebuilds the session list as exactly one row.
        /// </summary>
        internal void Initialize()
        {
            this.Text = this.dialogueTitle;

            this.lvwSession.Items.Clear();

            IWDaldaTiaServer daldaTiaServer = this.daldaTiaServer;
            this.ConnectionModeToDisplay = this.connectionModeToDisplay;

            // With no server, or a server whose URL is empty, the localized "none" label is shown
            // instead.
            string url = daldaTiaServer?.Url;
            string[] lvi = { !string.IsNullOrEmpty(url) ? url : LocalizableResources.IDS_LABEL_NONE, this.userInfo };
            System.Windows.Forms.ListViewItem listViewItem = new System.Windows.Forms.ListViewItem(lvi);

            this.lvwSession.Items.Add(listViewItem);

            // The first column gets two thirds of the width and the second gets the rest less 6. A
            // 300 px list gives 200 and 94.
            int width = lvwSession.Width * 2 / 3;
            lvwSession.Columns[0].Width = width;
            lvwSession.Columns[1].Width = lvwSession.Width - width - 6;
        }

        #endregion

        #region IfAboutBox Implementation

        public string DialogTitle
        {
            get
            {
               return this.dialogueTitle;
            }
            set
            {
                this.dialogueTitle = value;
            }
        }

        public string VersionToDisplay
        {
            get
            {
                return this.InternalVersionToDisplay;
            }
            set
            {
                this.InternalVersionToDisplay = value; ;
            }
        }

        public IWDaldaTiaServer PreferedServer
        {
            get
            {
                return this.daldaTiaServer;
            }
            set
            {
                this.daldaTiaServer = value;
            }
        }

        public IWContextItems ContextItems
        {
            set
            {
                this.wsCache = value as WContextItems;
            }
        }

        public string ApplicationName
        {
            set
            {
                this.applicationName = value;
            }
        }

        public object ApplicationObject
        {
            set
            {
                this.InternalApplicationObject = value;
            }
        }

        void IfAboutBox.Initialize()
        {
            this.Initialize();
        }

        #endregion

        #region IfiwForm Implementation

        public DialogResult ShowForm()
        {
            return this.ShowDialog();
        }

        public DialogResult ShowForm(IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }

        public void CloseForm()
        {
            this.Close();
        }

        public void DisposeForm()
        {
            this.Dispose();
        }

        #endregion

        #region IfAboutBox Explicit Implementation

        string IfAboutBox.UserInformation
        {
            get
            {
                return this.userInfo;
            }

            set
            {
                this.userInfo = value;
            }
        }

        string IfAboutBox.ConnectionModeToDiplay
        {
            get
            {
                return connectionModeToDisplay;
            }

            set
            {
                connectionModeToDisplay = value;
            }
        }

        #endregion

        /// <summary>
        /// This is a settable delegate, so callers can swap in another factory. By default it
        /// returns a plugin-loaded IfAboutBox when one exists and a new AboutBox otherwise.
        /// </summary>
        public static Func<IfAboutBox> CreateInstance { get; set; } = () =>
        {
            IfAboutBox customAboutBox = null;

            //  check  if extension exists
            customAboutBox = WUIPluginLoader.Load<IfAboutBox>();
            if (customAboutBox == null)
            {
                customAboutBox = new AboutBox();
            }
            return customAboutBox;
        };

        private void VersionLabel_Paint(object sender, PaintEventArgs e)
        {
            // Clears the label background, because this handler draws all three texts itself.
            e.Graphics.FillRectangle(SystemBrushes.Control, versionLabel.DisplayRectangle);
            e.Graphics.TranslateTransform(-versionLabel.Location.X, -versionLabel.Location.Y);
            e.Graphics.DrawString(versionLabel.Text, versionLabel.Font, SystemBrushes.ControlText, versionLabel.Location);
            e.Graphics.DrawString(copyrightLabel.Text, copyrightLabel.Font, SystemBrushes.ControlText, copyrightLabel.Location);
            e.Graphics.DrawString(connectionModeLabel.Text, connectionModeLabel.Font, SystemBrushes.ControlText, connectionModeLabel.Location);
        }

        private void VersionLabel_TabbingOut(object sender, EventArgs e)
        {
            // The one-second wait runs off the UI thread, so the dialog stays responsive before
            // focus is moved on.
            IWorkTask.Run_Async(() =>
            {
                IWorkThread.Sleep(1000);
                this.TryTabOut(versionLabel); 
            });
        }

        private void TryTabOut(CustomLabel label)
        {
            if (this.InvokeRequired)
            {
                // SendKeys and the focus check must run on the UI thread, so a call from the
                // background task re-enters there.
                this.Invoke((MethodInvoker)delegate { this.TryTabOut(label); });
                return;
            }
            try
            {
                // The Tab is sent only if the label still has focus and tabbing is still armed.
                // Clearing AutoTabbing makes it happen at most once.
                if(label.Focused && label.AutoTabbing)
                {
                    SendKeys.Send("{TAB}");
                    label.AutoTabbing = false;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Closure, ex, "");
            }
        }
    }
}

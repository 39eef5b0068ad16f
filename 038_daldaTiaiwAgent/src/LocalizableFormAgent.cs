/*
 * Builds a borderless agent window that is hidden from the taskbar, along with a notification-area
 * icon that has its own menu. Subclasses wire everything up through the protected fields. The
 * constructor runs InitializeComponent, which creates every control and suspends layout. It then
 * applies resources by each control's name key (the form itself uses "$this"), fills both menus in
 * display order, and resumes layout. The menus, icon and timer are owned by the components
 * container, so Dispose releases them through it; the panels are child controls and are released
 * by the base Dispose.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Requires the complete set of CONTROL_* definitions from LocalizableFormAgent.resx, since both files
    /// contains a form with same name.
    /// </summary>
    public class LocalizableFormAgent : Form
    {
        /// <summary>
        /// Stays null until InitializeComponent runs, which is why Dispose checks it before use.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Holds three notification options, clear-all, the update items and what's-new, split by
        /// separators; no code in this class attaches it to a control.
        /// </summary>
        protected ContextMenuStrip contextMenuStripConfigure;
        protected ToolStripMenuItem toolStripMenuItemClearAll;
        protected ToolStripSeparator toolStripSeparator1;
        protected ToolStripMenuItem toolStripMenuItemOptionAllNotifications;
        protected ToolStripMenuItem toolStripMenuItemOptionAttentionOnly;
        protected ToolStripMenuItem toolStripMenuItemOptionNoNotifications;
        /// <summary>
        /// NotifyIcon supports a context menu (that appears when right — or left-clicked on the associated icon in the
        /// notification area) set using the ContextMenuStrip property.
        /// </summary>
        protected ContextMenuStrip contextMenuStripAgent;
        /// <summary>
        /// Defines the icon, tooltip (tooltip text can be no greater than 63 characters in length), and context menu for
        /// an icon in the notification area of Microsoft Windows.
        /// </summary>
        protected NotifyIcon notifyIconAgent;
        /// <summary>
        /// The Timer component is used to track time.
        /// </summary>
        protected Timer timerAgent;
        /// <summary>
        /// Default container of caption panel.
        /// </summary>
        protected Panel panelCaption;
        /// <summary>
        /// Default container of view panel.
        /// </summary>
        protected Panel panelView;
        /// <summary>
        /// Default container of workarea panel.
        /// </summary>
        protected Panel panelWorkarea;
        /// <summary>
        /// Default container of auto update panel.
        /// </summary>
        protected Panel panelAutoupdate;
        /// <summary>
        /// Like separator 1, these are set to ToolStripItemOverflow.Always.
        /// </summary>
        protected ToolStripSeparator toolStripSeparator2;
        protected ToolStripMenuItem toolStripMenuItemUpdateSettings;
        protected ToolStripMenuItem toolStripMenuItemAboutUpdate;
        protected ToolStripMenuItem toolStripMenuItemCheckUpdates;
        protected ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// The code contains the items that appear when the NotifyIcon control is right clicked.
        /// </summary>
        protected ToolStripMenuItem toolStripMenuItemTrayOpen;
        /// <summary>
        /// Separators 4 to 6 in the tray menu get only a name and their resources, with no Overflow
        /// setting.
        /// </summary>
        protected ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// The code contains the items that appear when the NotifyIcon control is right clicked.
        /// </summary>
        protected ToolStripMenuItem toolStripMenuItemTrayUpdateSettings;
        /// <summary>
        /// The code contains the items that appear when the NotifyIcon control is right clicked.
        /// </summary>
        protected ToolStripMenuItem toolStripMenuItemTrayCheckUpdates;
        protected ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// The code contains the items that appear when the NotifyIcon control is right clicked.
        /// </summary>
        protected ToolStripMenuItem toolStripMenuItemTrayAbout;
        protected ToolStripSeparator toolStripSeparator6;
        /// <summary>
        /// The code contains the items that appear when the NotifyIcon control is right clicked.
        /// </summary>
        protected ToolStripMenuItem toolStripMenuItemTrayRestart;
        /// <summary>
        /// Unlike the other items in the options menu, it gets no DisplayStyle and so keeps the
        /// default.
        /// </summary>
        protected ToolStripMenuItem toolStripMenuItemWhatIsNew;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LocalizableFormAgent()
        {
            // The base constructor runs before any subclass constructor body, so the protected
            // fields are filled by the time a subclass uses them.
            this.InitializeComponent();
        }

        /// <summary>
        /// Dispose control.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, the managed components are left alone and only the base
            // class cleans up.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All objects are created first; layout is suspended on both menus, panelView and the
        /// form, and resumed at the end without forcing a pass. The timer gets a 5000 ms interval,
        /// which is 5 seconds, but it is not enabled here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalizableFormAgent));
            this.contextMenuStripConfigure = new ContextMenuStrip(this.components);
            this.toolStripMenuItemOptionAttentionOnly = new ToolStripMenuItem();
            this.toolStripMenuItemOptionAllNotifications = new ToolStripMenuItem();
            this.toolStripMenuItemOptionNoNotifications = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripMenuItemClearAll = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripMenuItemUpdateSettings = new ToolStripMenuItem();
            this.toolStripMenuItemCheckUpdates = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripMenuItemAboutUpdate = new ToolStripMenuItem();
            this.toolStripMenuItemWhatIsNew = new ToolStripMenuItem();
            this.contextMenuStripAgent = new ContextMenuStrip(this.components);
            this.toolStripMenuItemTrayOpen = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripMenuItemTrayUpdateSettings = new ToolStripMenuItem();
            this.toolStripMenuItemTrayCheckUpdates = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.toolStripMenuItemTrayAbout = new ToolStripMenuItem();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.toolStripMenuItemTrayRestart = new ToolStripMenuItem();
            this.notifyIconAgent = new NotifyIcon(this.components);
            this.timerAgent = new Timer(this.components);
            this.panelCaption = new Panel();
            this.panelView = new Panel();
            this.panelWorkarea = new Panel();
            this.panelAutoupdate = new Panel();
            this.contextMenuStripConfigure.SuspendLayout();
            this.contextMenuStripAgent.SuspendLayout();
            this.panelView.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripConfigure
            // 
            resources.ApplyResources(this.contextMenuStripConfigure, "contextMenuStripConfigure");
            this.contextMenuStripConfigure.DropShadowEnabled = false;
            this.contextMenuStripConfigure.Items.AddRange(new ToolStripItem[]
                {
                this.toolStripMenuItemOptionAttentionOnly,
                this.toolStripMenuItemOptionAllNotifications,
                this.toolStripMenuItemOptionNoNotifications,
                this.toolStripSeparator1,
                this.toolStripMenuItemClearAll,
                this.toolStripSeparator2,
                this.toolStripMenuItemUpdateSettings,
                this.toolStripMenuItemCheckUpdates,
                this.toolStripSeparator3,
                this.toolStripMenuItemAboutUpdate,
                this.toolStripMenuItemWhatIsNew
                });
            this.contextMenuStripConfigure.Name = "contextMenuStripConfigure";
            this.contextMenuStripConfigure.ShowImageMargin = false;
            this.contextMenuStripConfigure.TabStop = true;
            // 
            // Attention only
            // 
            resources.ApplyResources(this.toolStripMenuItemOptionAttentionOnly, "toolStripMenuItemOptionAttentionOnly");
            this.toolStripMenuItemOptionAttentionOnly.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemOptionAttentionOnly.Name = "toolStripMenuItemOptionAttentionOnly";
            this.toolStripMenuItemOptionAttentionOnly.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            // 
            // toolStripMenuItemOptionAllNotifications
            // 
            resources.ApplyResources(this.toolStripMenuItemOptionAllNotifications, "toolStripMenuItemOptionAllNotifications");
            this.toolStripMenuItemOptionAllNotifications.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemOptionAllNotifications.Name = "toolStripMenuItemOptionAllNotifications";
            this.toolStripMenuItemOptionAllNotifications.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            // 
            // toolStripMenuItemOptionNoNotifications
            // 
            resources.ApplyResources(this.toolStripMenuItemOptionNoNotifications, "toolStripMenuItemOptionNoNotifications");
            this.toolStripMenuItemOptionNoNotifications.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemOptionNoNotifications.Name = "toolStripMenuItemOptionNoNotifications";
            this.toolStripMenuItemOptionNoNotifications.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Overflow = ToolStripItemOverflow.Always;
            // 
            // Clear all
            // 
            resources.ApplyResources(this.toolStripMenuItemClearAll, "toolStripMenuItemClearAll");
            this.toolStripMenuItemClearAll.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemClearAll.Name = "toolStripMenuItemClearAll";
            this.toolStripMenuItemClearAll.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Overflow = ToolStripItemOverflow.Always;
            // 
            // Update settings...
            // 
            resources.ApplyResources(this.toolStripMenuItemUpdateSettings, "toolStripMenuItemUpdateSettings");
            this.toolStripMenuItemUpdateSettings.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemUpdateSettings.Name = "toolStripMenuItemUpdateSettings";
            this.toolStripMenuItemUpdateSettings.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            // 
            // Check for updates
            // 
            resources.ApplyResources(this.toolStripMenuItemCheckUpdates, "toolStripMenuItemCheckUpdates");
            this.toolStripMenuItemCheckUpdates.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemCheckUpdates.Name = "toolStripMenuItemCheckUpdates";
            this.toolStripMenuItemCheckUpdates.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            // 
            // toolStripSeparator3
            // 
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Overflow = ToolStripItemOverflow.Always;
            // 
            // About update
            // 
            resources.ApplyResources(this.toolStripMenuItemAboutUpdate, "toolStripMenuItemAboutUpdate");
            this.toolStripMenuItemAboutUpdate.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItemAboutUpdate.Name = "toolStripMenuItemAboutUpdate";
            this.toolStripMenuItemAboutUpdate.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            // 
            // What is new
            // 
            resources.ApplyResources(this.toolStripMenuItemWhatIsNew, "toolStripMenuItemWhatIsNew");
            this.toolStripMenuItemWhatIsNew.Name = "toolStripMenuItemWhatIsNew";
            this.toolStripMenuItemWhatIsNew.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            // 
            // contextMenuStripAgent
            // 
            resources.ApplyResources(this.contextMenuStripAgent, "contextMenuStripAgent");
            this.contextMenuStripAgent.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.contextMenuStripAgent.Items.AddRange(new ToolStripItem[]
                {
                this.toolStripMenuItemTrayOpen,
                this.toolStripSeparator4,
                this.toolStripMenuItemTrayUpdateSettings,
                this.toolStripMenuItemTrayCheckUpdates,
                this.toolStripSeparator5,
                this.toolStripMenuItemTrayAbout,
                this.toolStripSeparator6,
                this.toolStripMenuItemTrayRestart
                });
            this.contextMenuStripAgent.Name = "contextMenuStripAgent";
            // 
            // Open daldaTia Work
            // 
            this.toolStripMenuItemTrayOpen.Name = "toolStripMenuItemTrayOpen";
            resources.ApplyResources(this.toolStripMenuItemTrayOpen, "toolStripMenuItemTrayOpen");
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // toolStripMenuItemTrayUpdateSettings
            // 
            this.toolStripMenuItemTrayUpdateSettings.Name = "toolStripMenuItemTrayUpdateSettings";
            resources.ApplyResources(this.toolStripMenuItemTrayUpdateSettings, "toolStripMenuItemTrayUpdateSettings");
            // 
            // toolStripMenuItemTrayCheckUpdates
            // 
            this.toolStripMenuItemTrayCheckUpdates.Name = "toolStripMenuItemTrayCheckUpdates";
            resources.ApplyResources(this.toolStripMenuItemTrayCheckUpdates, "toolStripMenuItemTrayCheckUpdates");
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripMenuItemTrayAbout
            // 
            this.toolStripMenuItemTrayAbout.Name = "toolStripMenuItemTrayAbout";
            resources.ApplyResources(this.toolStripMenuItemTrayAbout, "toolStripMenuItemTrayAbout");
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // toolStripMenuItemTrayRestart
            // 
            this.toolStripMenuItemTrayRestart.Name = "toolStripMenuItemTrayRestart";
            resources.ApplyResources(this.toolStripMenuItemTrayRestart, "toolStripMenuItemTrayRestart");
            // 
            // notifyIconAgent
            // 
            this.notifyIconAgent.ContextMenuStrip = this.contextMenuStripAgent;
            resources.ApplyResources(this.notifyIconAgent, "notifyIconAgent");
            // 
            // timerAgent
            // 
            this.timerAgent.Interval = 5000;
            // 
            // panelCaption
            // 
            this.panelCaption.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.panelCaption, "panelCaption");
            this.panelCaption.Name = "panelCaption";
            // 
            // panelView
            // 
            this.panelView.Controls.Add(this.panelWorkarea);
            this.panelView.Controls.Add(this.panelAutoupdate);
            resources.ApplyResources(this.panelView, "panelView");
            this.panelView.Name = "panelView";
            // 
            // panelWorkarea
            // 
            this.panelWorkarea.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.panelWorkarea, "panelWorkarea");
            this.panelWorkarea.Name = "panelWorkarea";
            // 
            // panelAutoupdate
            // 
            resources.ApplyResources(this.panelAutoupdate, "panelAutoupdate");
            this.panelAutoupdate.Name = "panelAutoupdate";
            // 
            // LocalizableFormAgent
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ControlBox = false;
            this.Controls.Add(this.panelView);
            this.Controls.Add(this.panelCaption);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LocalizableFormAgent";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.contextMenuStripConfigure.ResumeLayout(false);
            this.contextMenuStripAgent.ResumeLayout(false);
            this.panelView.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

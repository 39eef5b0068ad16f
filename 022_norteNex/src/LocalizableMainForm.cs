using System.Drawing;
using System.Windows.Forms;

namespace norteNex
{
    /// <summary>
    /// Layout of the setup maintenance window: title pane on top, work area, action pane at the
    /// bottom. MainForm fills the panes with its user controls.
    /// </summary>
    public class LocalizableMainForm : Form
    {
        protected Panel panelTitle;
        protected Panel panelArea;
        protected Panel panelAction;

        public LocalizableMainForm()
        {
            panelTitle = new Panel { Name = "panelTitle", Dock = DockStyle.Top, Height = 110 };
            panelArea = new Panel { Name = "panelArea", Dock = DockStyle.Fill };
            panelAction = new Panel { Name = "panelAction", Dock = DockStyle.Bottom, Height = 56 };
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(560, 380);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Icon = LocalizableResources.daldaTia;
            Name = "MainForm";
            Controls.Add(panelArea);
            Controls.Add(panelAction);
            Controls.Add(panelTitle);
            ResumeLayout(false);
        }
    }
}

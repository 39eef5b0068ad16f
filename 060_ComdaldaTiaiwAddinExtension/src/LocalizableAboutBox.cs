using System.Drawing;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Layout of the About box: banner, version/copyright/connection labels, the session list
    /// (server, user) and OK. AboutBox fills in the texts.
    /// </summary>
    public class LocalizableAboutBox : Form
    {
        protected PictureBox logoPictureBox;
        protected CustomLabel versionLabel;
        protected Label copyrightLabel;
        protected Label connectionModeLabel;
        protected Label connectedServersLabel;
        protected ListView lvwSession;
        protected Button IDOK;

        public LocalizableAboutBox()
        {
            SuspendLayout();
            logoPictureBox = new PictureBox { Name = "logoPictureBox", Location = new Point(0, 0), Size = new Size(420, 60), SizeMode = PictureBoxSizeMode.StretchImage, TabStop = false };
            versionLabel = new CustomLabel { Name = "versionLabel", Location = new Point(12, 72), Size = new Size(396, 20), TabIndex = 0 };
            copyrightLabel = new Label { Name = "copyrightLabel", Location = new Point(12, 92), Size = new Size(396, 20) };
            connectionModeLabel = new Label { Name = "connectionModeLabel", Location = new Point(12, 112), Size = new Size(396, 20) };
            connectedServersLabel = new Label { Name = "connectedServersLabel", Location = new Point(12, 136), Size = new Size(396, 18), Text = "Connected servers:" };
            lvwSession = new ListView { Name = "lvwSession", Location = new Point(12, 156), Size = new Size(396, 80), View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable, TabIndex = 1 };
            lvwSession.Columns.Add("Server");
            lvwSession.Columns.Add("User");
            IDOK = new Button { Name = "IDOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 246), Size = new Size(75, 23), TabIndex = 2 };
            Controls.AddRange(new Control[] { logoPictureBox, versionLabel, copyrightLabel, connectionModeLabel, connectedServersLabel, lvwSession, IDOK });
            AcceptButton = IDOK;
            CancelButton = IDOK;
            ClientSize = new Size(420, 281);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "AboutBox";
            Text = "About";
            ResumeLayout(false);
        }
    }
}

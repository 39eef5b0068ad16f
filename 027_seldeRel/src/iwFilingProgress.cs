using System;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using dalveMex;

namespace seldeRel
{
    /// <summary>
    /// The small filing progress window shown near the mail client's corner: a status image, a
    /// caption and a progress line.
    /// </summary>
    public class iwFilingProgress : Form, IfiwFilingProgress
    {
        private readonly PictureBox m_oImage = new PictureBox { Size = new Size(32, 32), Location = new Point(8, 8) };
        private readonly Label m_oCaption = new Label { AutoSize = false, Location = new Point(48, 8), Size = new Size(260, 20) };
        private readonly Label m_oProgress = new Label { AutoSize = false, Location = new Point(48, 30), Size = new Size(260, 20) };
        private readonly Button m_oClose = new Button { Location = new Point(232, 56), Size = new Size(76, 24), Visible = false };

        private iwFilingProgress()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(316, 88);
            Controls.AddRange(new Control[] { m_oImage, m_oCaption, m_oProgress, m_oClose });
            m_oClose.Click += (s, e) => CloseForm();
            FormClosed += (s, e) => IsClosed = true;
        }

        public static IfiwFilingProgress CreateInstance() => new iwFilingProgress();

        public string Caption { get => m_oCaption.Text; set => m_oCaption.Text = value; }

        public string ProgressInfo { get => m_oProgress.Text; set => m_oProgress.Text = value; }

        public bool IsClosed { get; private set; }

        public int FormWidth => Width;

        public int FormHeight => Height;

        public void Initialize(Point oPoint) => Initialize(oPoint, null);

        /// <summary>Places the window's bottom-right corner at the point; a close text shows the close button.</summary>
        public void Initialize(Point oPoint, string sClose)
        {
            SetLocation(new Point(oPoint.X - Width, oPoint.Y - Height));
            if (!string.IsNullOrEmpty(sClose))
            {
                m_oClose.Text = sClose;
                m_oClose.Visible = true;
            }
        }

        public void UpdateProgress(string str)
        {
            ProgressInfo = str;
            Refresh();
        }

        public void SetLocation(Point pt) => Location = pt;

        public void SetImage(FilingProgress_Images nIconIndex) => SetFormImage((int)nIconIndex);

        /// <summary>The status image: a blank placeholder of the image's number.</summary>
        public void SetFormImage(int nIconIndex)
        {
            m_oImage.Tag = nIconIndex;
            m_oImage.Image = new Bitmap(32, 32);
        }

        public void ShowControl() => Show();

        public DialogResult ShowForm() => ShowDialog();

        public DialogResult ShowForm(IWin32Window owner) => ShowDialog(owner);

        public void CloseForm() => Close();

        public void DisposeForm() => Dispose();
    }
}

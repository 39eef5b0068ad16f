/*
 * Check-in dialog view that exposes its option controls (replace original, new version, new
 * document, e-mail preview) through check and enable accessors, and offers measuring, sizing and
 * moving helpers. A controller reads and sets the options, calls MeasureString and
 * GetMessageBoxSize to work out how much the view must change for a message, and then calls
 * ResizeView and the Move methods. SuspendViewLayout and ResumeViewLayout bracket batches of such
 * changes so the view lays out once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    // its interface stands in CoAuthorFormContracts.cs, which is built
    public partial class CoAuthorCheckinFormView : Form, IfCoAuthorCheckinFormView
    {
        /// <summary>
        /// Controller paired with this view; it starts null and is set from outside.
        /// </summary>
        public IfCoAuthorCheckinForm Form { get; set; } = null;
        public CoAuthorCheckinFormView()
        {
            // The height is set before InitializeComponent, so any height the designer code
            // assigns replaces 210.
            this.Height = 210;
            InitializeComponent();
        }

        #region IfCoAuthorCheckinFormView

        public bool IsOptionReplaceOriginalChecked() { return OptionReplaceOriginal.Checked; }
        public void EnableOptionReplaceOriginal(bool enable) { OptionReplaceOriginal.Enabled = enable; }
        public void CheckOptionReplaceOriginal(bool check) { OptionReplaceOriginal.Checked = check; }

        public bool IsOptionNewVersionChecked() { return OptionNewVersion.Checked; }
        public void EnableOptionNewVersion(bool enable) { OptionNewVersion.Enabled = enable; }
        public void CheckOptionNewVersion(bool check) { OptionNewVersion.Checked = check; }

        public bool IsOptionNewDocumentChecked() { return OptionNewDocument.Checked; }
        public void EnableOptionNewDocument(bool enable) { OptionNewDocument.Enabled = enable; }
        public void CheckOptionNewDocument(bool check) { OptionNewDocument.Checked = check; }

        public bool IsOptionEmailPreviewChecked() { return OptionEmailPreview.Checked; }
        public void CheckOptionEmailPreview(bool check) { OptionEmailPreview.Checked = check; }

        /// <summary>
        /// Each call fixes the message box at 400 by 100 with no border; a null message leaves the
        /// previous text in place.
        /// </summary>
        public void ShowMessage(string message) 
        {
            messageBox.Width = 400;
            messageBox.Height = 100;
            messageBox.BorderStyle = BorderStyle.None;

            if (message != null)
            {
                messageBox.Text = message;
            }
        }

        public void SuspendViewLayout() { View.SuspendLayout(); }

        public void ResumeViewLayout() { View.ResumeLayout(); }

        /// <summary>
        /// Measures with the message box's own settings, so the result matches how the text renders
        /// there.
        /// </summary>
        public SizeF MeasureString(string message) { return CoAuthorFormHelper.MeasureTextBoxString(message, messageBox); }

        public Size GetMessageBoxSize() { return messageBox.Size; }

        /// <summary>
        /// A zero delta leaves that dimension untouched; width changes the whole form, height only
        /// View's client area, and the signs work oppositely, a positive wDelta widening and a
        /// positive hDelta shortening.
        /// </summary>
        public void ResizeView(int wDelta, int hDelta)
        {
            if (wDelta > 0 || wDelta < 0)
            {
                // Client width grows by wDelta along with the form.
                Width = Width + wDelta;
            }
            if (hDelta > 0 || hDelta < 0)
            {
                // Client height becomes the current client height minus hDelta.
                View.SetClientSizeCore(View.ClientSize.Width, View.ClientSize.Height - hDelta);
            }
        }

        /// <summary>
        /// Each button move shifts its control up by hDist pixels (down when negative) and ignores
        /// wDist.
        /// </summary>
        public void MoveYesButton(int hDist, int wDist) { YesButton.Bounds = new Rectangle(YesButton.Bounds.X, YesButton.Bounds.Y - hDist, YesButton.Bounds.Width, YesButton.Bounds.Height); }

        public void MoveNoButton(int hDist, int wDist) { NoButton.Bounds = new Rectangle(NoButton.Bounds.X, NoButton.Bounds.Y - hDist, NoButton.Bounds.Width, NoButton.Bounds.Height); }

        public void MoveOptionBoxEmailPreview(int hDist, int wDist) { OptionEmailPreview.Bounds = new Rectangle(OptionEmailPreview.Bounds.X, OptionEmailPreview.Bounds.Y - hDist, OptionEmailPreview.Bounds.Width, OptionEmailPreview.Bounds.Height); }

        /// <summary>
        /// Unlike the other moves, the options group also shifts left by wDist.
        /// </summary>
        public void MoveOptionsGroup(int hDist, int wDist)
        {
            optionsGroupBox.Bounds = new Rectangle(optionsGroupBox.Bounds.X - wDist, optionsGroupBox.Bounds.Y - hDist, optionsGroupBox.Bounds.Width, optionsGroupBox.Bounds.Height);
        }

        #endregion
    }
}

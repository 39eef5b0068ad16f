/*
 * Prompt view holding the message box, yes/no and OK buttons, option box and two title labels that
 * the prompt controller sizes and moves. It exposes the client rectangle, a position captured at
 * construction and whether the message has a top caption, and it provides suspend, resize, move
 * and option helpers. Showing a message always hides the title labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    // its interface stands in CoAuthorFormContracts.cs, which is built
    public partial class CoAuthorPromptFormView : Form, IfCoAuthorPromptFormView
    {
        public IfCoAuthorPromptForm Form { get; set; } = null;
        public CoAuthorPromptFormView()
        {
            // Captured before InitializeComponent from the Location at that moment, shifted 8
            // pixels left; it is not updated when the form later moves.
            _viewRectangleLocation = new Point(Location.X - 8, Location.Y);
            InitializeComponent();
            // Widens by 25 after the designer has sized the form, so the controller measures
            // against the designer width plus 25.
            Width += 25;
        }


        /// <summary>
        /// The new modifier hides the inherited ClientRectangle, but it returns the same value, so
        /// reads through this type and through Form agree.
        /// </summary>
        public new Rectangle ClientRectangle
        {
            get
            {
                return base.ClientRectangle;
            }
        }
        Point _viewRectangleLocation;
        public Point ViewRectangleLocation
        {
            get { return _viewRectangleLocation; }
        }

        bool _messageHasTopCaption = false;
        /// <summary>
        /// The prompt controller uses this to choose the captioned layout and to shift controls for
        /// it.
        /// </summary>
        public bool MessageHasTopCaption
        {
            get { return _messageHasTopCaption; }
        }

       
        #region IfCoAuthorPromptFormView

        public void SuspendViewLayout() { View.SuspendLayout(); }

        public void ResumeViewLayout() { View.ResumeLayout(); }

        public SizeF MeasureString(string message) { return CoAuthorFormHelper.MeasureTextBoxString(message, messageBox); }

        public Size GetMessageBoxSize() { return messageBox.Size; }

        public void ResizeView(int wDelta, int hDelta)
        {
            if (wDelta > 0 || wDelta < 0) Width = Width + wDelta;
            // Height changes apply to the whole form and add hDelta, so -36 makes the form 36
            // shorter.
            if (hDelta > 0 || hDelta < 0) Height = Height + hDelta;
        }

        /// <summary>
        /// Each move shifts its control up by hDist and ignores wDist.
        /// </summary>
        public void MoveYesButton(int hDist, int wDist) { YesButton.Bounds = new Rectangle(YesButton.Bounds.X, YesButton.Bounds.Y - hDist, YesButton.Bounds.Width, YesButton.Bounds.Height); }

        public void MoveNoButton(int hDist, int wDist) { NoButton.Bounds = new Rectangle(NoButton.Bounds.X, NoButton.Bounds.Y - hDist, NoButton.Bounds.Width, NoButton.Bounds.Height); }

        public void MoveOptionBox(int hDist, int wDist) { OptionBox.Bounds = new Rectangle(OptionBox.Bounds.X, OptionBox.Bounds.Y - hDist, OptionBox.Bounds.Width, OptionBox.Bounds.Height); }

        public void CheckOptionBox(bool check) { OptionBox.Checked = check; }
        public bool IsOptionBoxChecked() { return OptionBox.Checked; }

        /// <summary>
        /// The title labels are hidden whenever a message is shown, so the message takes their
        /// place.
        /// </summary>
        public void ShowMessage(string message)
        {
            ShowTitle(false);
            messageBox.Text = message;
        }
        #endregion
        #region Private methods
        void ShowTitle(bool show)
        {
            if (show)
            {
                label1.Visible = true;
                label2.Visible = true;
            }
            else
            {
                label1.Visible = false;
                label2.Visible = false;
            }
        }
        #endregion
    }
}

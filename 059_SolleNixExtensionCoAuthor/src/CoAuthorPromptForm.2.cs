/*
 * Prompt controller that, when its view loads with a non-empty Message, picks one of three layouts
 * and fits the view around it. A message too wide for the view gets an OK-only text layout. A view
 * with a top caption, or a message containing "Checked in document", gets the full message. Any
 * other message gets a yes/no prompt with an option box. Measurements come from the local
 * messageBox and imageBox, and sizes and positions are applied through FormView, which must be set
 * before the load event. After resizing, the view is centered, and with a top caption the controls
 * are shifted to make room for it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    // its interface stands in CoAuthorFormContracts.cs, which is built
    public partial class CoAuthorPromptForm : Form, IfCoAuthorPromptForm
    {
        public CoAuthorPromptFormView FormView { get; set; }
        public CoAuthorPromptForm()
        {
            InitializeComponent();
        }

        #region IfCoAuthorPromptForm
        public string Message { get; set; } = "";
        #endregion

        #region Private methods
        SizeF MeasureString(string message) { return CoAuthorFormHelper.MeasureTextBoxString(message, messageBox); }

        bool IsMessageMultiLine(string message)
        {
            // Only a CRLF pair counts, so a message split by a bare \n is treated as single-line.
            return message.IndexOf("\r\n") != -1;
        }

        /// <summary>
        /// The horizontal gap between the view's client origin and the image: an image at X 30 with
        /// the origin at 0 gives 30.
        /// </summary>
        int imageBoxSpace()
        {
            var point = FormView.ClientRectangleLocation;
            var imgBounds = imageBox.Bounds;
            var p1 = imgBounds.Location;
            return p1.X - point.X;
        }

        /// <summary>
        /// Adds the fixed space around the text (image gap, message box right edge, option box left
        /// and its label width) to the rounded-up text width; widthDelta is that total minus
        /// viewWidth and is negative when the text fits. Text 300.4 wide with 250 extra against 500
        /// gives 551, a delta of 51, and true.
        /// </summary>
        bool IsMessageWiderThanView(string message, int viewWidth, out int widthDelta)
        {
            var extraSpace = imageBoxSpace() + messageBox.Bounds.Right + FormView.OptionBox.Left + FormView.OptionBoxText.Bounds.Width;
            var sizeF = MeasureString(message);
            var temp = (int)Math.Ceiling(sizeF.Width) + extraSpace;
            widthDelta = temp - viewWidth;
            return temp > viewWidth;
        }

        /// <summary>
        /// The height is applied only when FormView.Height - hDelta stays between the taskbar top
        /// height and the screen height less the bottom taskbar height; otherwise only the width
        /// changes.
        /// </summary>
        void ResizeForm(int wDelta, int hDelta)
        {
            if (FormView.Height - hDelta >= FormView.TaskbarTopHeight &&
                FormView.Height - hDelta <= FormView.ScreenHeight - FormView.TaskbarBottomHeight)
                FormView.ResizeView(wDelta, hDelta);
            else // View doesn't fit within screen height
                FormView.ResizeView(wDelta, 0);
        }

        /// <summary>
        /// A zero distance skips the moves; a positive hDist moves both buttons up.
        /// </summary>
        void RelocateButtons(int hDist)
        {
            if (hDist != 0)
            {
                FormView.MoveYesButton(hDist, 0);
                FormView.MoveNoButton(hDist, 0);
            }
        }

        void RelocateOptionBox(int hDist)
        {
            if (hDist != 0)
                FormView.MoveOptionBox(hDist, 0);
        }

        void MaximizeMessageBox()
        {
            FormView.MaximizeMessageBox();
        }

        #endregion

        #region IfCoAuthorPromptForm
        #endregion

        #region Events
        void View_ViewLoad(object sender, EventArgs e)
        {
            if (Message != null && Message.Length > 0)
            {
                // IsMessageWiderThanView sets wDist on every path, and the chosen layout then
                // replaces or extends it; hDist stays 0 except in the too-wide case.
                int wDist, hDist = 0;
                if (IsMessageWiderThanView(Message, FormView.ClientRectangleWidth, out wDist))
                {
                    // Too wide: the width grows by the overflow plus the text width plus 30 (an
                    // overflow of 51 with text 301 gives 382), and hDist -11 later moves the
                    // buttons and option box down 11.
                    showText(Message);
                    var sizeF = MeasureString(Message);
                    int plusWidth = 30;
                    wDist += (int)Math.Ceiling(sizeF.Width) + plusWidth;
                    hDist = -11;
                }
                else
                {
                    // With a top caption the full message is shown, and wDist keeps the measured
                    // overflow.
                    if (FormView.MessageHasTopCaption)
                        showComplexMessage(Message);
                    else if (isComplexMessage())
                    {
                        showComplexMessage(Message);
                        // The width change is the negative of the message box right edge plus this
                        // form's width minus the client width: 350, 500 and 484 give -366.
                        wDist = -(messageBox.Bounds.Right + Width - FormView.ClientRectangleWidth);
                    }
                    else
                    {
                        // Yes/no prompt with the option box unchecked; the extra 5-pixel margin
                        // makes the change 5 larger than in the "Checked in document" case.
                        showTextAndOption(Message, false);
                        int clientRightMargin = 5;
                        wDist = -(messageBox.Bounds.Right + Width - FormView.ClientRectangleWidth + clientRightMargin);

                    }
                    // Relocates View window horizontally
                    FormView.Width += wDist;
                }

                // This runs after FormView.Width has already been changed, so it only lowers the
                // width passed on to ResizeForm by 20.
                if (IsMessageMultiLine(Message)) wDist -= 20; // Adjustment for multiline messages

                RelocateButtons(hDist);
                RelocateOptionBox(hDist);
                // The buttons and option box move by the same hDist before the resize; in the
                // branches that already changed FormView.Width by wDist, ResizeView changes it
                // again by that amount.
                ResizeForm(wDist, hDist);
                if (FormView != null)
                {
                    FormView.CenterViewToScreen();
                    if (FormView.MessageHasTopCaption)
                        RelocateControlsToTopToAccountForCaption(Message);
                }
                
            }
        }

        /// <summary>
        /// The Y the message box was last moved to; each show method lifts the box from its current
        /// Y, so repeated calls keep lifting it.
        /// </summary>
        int _textLocationY = 0;
        /// <summary>
        /// Both the local buttons and the view's buttons are toggled, the view's inside a
        /// suspend/resume pair; the message box is sized to the text width plus 20 and placed so
        /// its left edge is the text width plus 8 left of the OK button: OK at X 400 with text 200
        /// gives X 192.
        /// </summary>
        void showText(string message)
        {
            var sizeF = MeasureString(message);

            YesButton.Visible = false;
            NoButton.Visible = false;
            OKButton.Visible = true;

            FormView.SuspendViewLayout();
            FormView.YesButton.Visible = false;
            FormView.NoButton.Visible = false;
            FormView.OKButton.Visible = true;
            FormView.ResumeViewLayout();

            imageBox.Visible = false;
            messageBox.Width = (int)sizeF.Width + 20;
            _textLocationY = messageBox.Location.Y - 11;
            messageBox.Location = new Point((int)(FormView.OKButton.Bounds.Left - sizeF.Width - 8), _textLocationY);
            messageBox.Text = message;
            FormView.ShowMessage(message);
            MaximizeMessageBox();
        }

        bool isComplexMessage()
        {
            // The match is case-sensitive and may sit anywhere in Message.
            return Message != null && Message.IndexOf("Checked in document") >= 0;
        }

        void showComplexMessage(string message)
        {
            var sizeF = MeasureString(message);
            var messageSize = FormView.GetMessageBoxSize();
            // The width difference between the text and the current box: text 420.7 (truncated to
            // 420) against a 400-wide box widens the view by 20, and the height is left as it is.
            var wDelta = (int)sizeF.Width - (int)messageSize.Width;
            ResizeForm(wDelta, 0);
            FormView.ShowMessage(message);
        }

        void showYesNoPrompt(string message)
        {
            var sizeF = MeasureString(message);

            YesButton.Visible = true;
            NoButton.Visible = true;
            OKButton.Visible = false;

            FormView.SuspendViewLayout();
            FormView.YesButton.Visible = true;
            FormView.NoButton.Visible = true;
            FormView.OKButton.Visible = false;
            FormView.ResumeViewLayout();

            messageBox.Width = (int)sizeF.Width + 20;
            _textLocationY = messageBox.Location.Y - 12;
            // The yes/no layout pins the message box at X 38 and lifts it by 12; a newline is
            // appended to the local box text, while the view gets the message as given.
            messageBox.Location = new Point(38, _textLocationY);
            messageBox.Text = message + Environment.NewLine;
            FormView.ShowMessage(message);
        }

        /// <summary>
        /// Builds the yes/no layout, then shows the option box and its label and sets the view's
        /// option box to check.
        /// </summary>
        void showTextAndOption(string message, bool check)
        {
            showYesNoPrompt(message);
            optionBox.Visible = true;
            optionBoxText.Visible = true;
            FormView.CheckOptionBox(check);
            MaximizeMessageBox();
        }

        void RelocateControlsToTopToAccountForCaption(string message)
        {
            var segments = message.Split('\n'); // Note: trimmed messages such as message.Trim(new char[4] { '\n', '\r', ' ', '\t' }) -- caused buggy behavior: 'Please, check in' missing 'p'
            int wDist = 0;
            // Controls move 12 pixels per line: 3 segments split on '\n' give hDist -36, so
            // subtracting it lowers the image, buttons and option box by 36, and the same -36 goes
            // to ResizeForm.
            int hDist = -12 * segments.Length;
            imageBox.Top -= hDist;
            messageBox.Width += 10;
            FormView.SuspendViewLayout();
            YesButton.Top -= hDist;
            NoButton.Top -= hDist;
            OptionBox.Top -= hDist;
            // The option label also shifts 10 left while the message box grows 10 wider.
            OptionBoxText.Left -= 10;
            OptionBoxText.Top -= hDist;
            FormView.ResumeViewLayout();

            // Only text w/o Options and buttons
            if (FormView.OptionBox.Visible == false)
            {
                wDist = -(messageBox.Bounds.Right + Width - FormView.ClientRectangleWidth + 5);
                FormView.Width += wDist;
            }

            ResizeForm(wDist, hDist);
        }




        #endregion

        #region FormEvents
        private void CoAuthorPromptForm_Load(object sender, EventArgs e)
        {

        }
        #endregion
    }
}

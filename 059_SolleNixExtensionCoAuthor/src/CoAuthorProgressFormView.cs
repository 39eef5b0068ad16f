/*
 * Progress view that hides its message box and two labels when the message, measured with a
 * margin, is wider than the view's client width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    // its interface stands in CoAuthorFormContracts.cs, which is built
    public partial class CoAuthorProgressFormView : Form, IfCoAuthorProgressFormView
    {
        public IfCoAuthorProgressForm Form { get; set; } = null;
        public CoAuthorProgressFormView()
        {
            InitializeComponent();

        }

        #region PrivateMethods
        /// <summary>
        /// When the text does not fit, all three controls are hidden, and the text is still written
        /// to the message box.
        /// </summary>
        void maximizeMessageBoxIfNecessary(int margin)
        {
            if (isMessageWiderThanView(margin))
            {
                showText(false);
                messageBox.Text = Message;
            }
        }

        bool isMessageWiderThanView(int margin)
        {
            var sizeF = MeasureMessage(Message);
            // The width is rounded up, so 199.2 counts as 200; with a margin of 20 and a client
            // width of 219, that message counts as too wide.
            int w = (int)Math.Ceiling(sizeF.Width);
            int vw = ClientRectangleWidth;
            var wF = w + margin;
            return (wF > vw);
        }

        void showText(bool isVisible)
        {
            messageBox.Visible = isVisible;
            this.label1.Visible = isVisible;
            this.label2.Visible = isVisible;
        }

        #endregion
        #region IfCoAuthorProgressFormView
        #endregion
    }
}

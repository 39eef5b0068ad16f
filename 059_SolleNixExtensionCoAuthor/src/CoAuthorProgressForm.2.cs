/*
 * Progress controller that, when its view loads, sizes the view to fit the message, shrinks and
 * repositions the image, places the message box under it and shows the text. The layout is applied
 * through FormView, so FormView must be set before the load event fires, while the local imageBox
 * and messageBox supply the measurements.
 */
using System;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    // its interface stands in CoAuthorFormContracts.cs, which is built
    public partial class CoAuthorProgressForm : Form, IfCoAuthorProgressForm
    {
        public IfCoAuthorProgressFormView FormView { get; set; }

        public CoAuthorProgressForm()
        {
            InitializeComponent();
        }

        #region PrivateMethods
        int m_messageBoxLocationY = 80;
        /// <summary>
        /// Places the message box so its vertical middle sits on the image's bottom edge: an image
        /// at Y 20, 100 high, with a 40-high message box gives 100; the result is also cached in
        /// m_messageBoxLocationY.
        /// </summary>
        int messageBoxLocationY()
        {
            m_messageBoxLocationY = (imageBox.Location.Y + imageBox.Bounds.Height - (messageBox.Size.Height / 2));
            return m_messageBoxLocationY;
        }
        int _clientMinHeight = 250;
        int _clientMinWidth = 470;

        /// <summary>
        /// The height argument is raised to at least the larger of image top plus 196 and the
        /// message bottom, and the width only ever grows past 470; with the image at Y 10 the
        /// minimum height is 206 unless the message reaches further.
        /// </summary>
        void CenterToClient(int height, int width)
        {
            var minHeight = imageBox.Location.Y + 10 + 186;
            var sizeF = CoAuthorFormHelper.MeasureTextBoxString(Message, messageBox);
            var messageHeight = messageBoxLocationY() + (int)Math.Ceiling(sizeF.Height);

            if (minHeight < messageHeight)
                minHeight = messageHeight;

            var minWidth = _clientMinWidth;

            if (width > minWidth)
                minWidth = width;

            if (height < minHeight)
                height = minHeight;


            FormView.SetViewClientSize(new System.Drawing.Size(minWidth, height));
            FormView.CenterViewToScreen();

        }

        void RelocateImage()
        {
            if (FormView != null && imageBox != null)
            {
                // The image X is divided by 40 and its size by 4: X 400 becomes 10, and 200 by 160
                // becomes 50 by 40.
                var width = imageBox.Location.X;
                int divider = 40;
                var p = new System.Drawing.Point(width / divider, imageBox.Location.Y);
                var s = new System.Drawing.Size(imageBox.Size.Width / 4, imageBox.Size.Height / 4);
                FormView.RelocateImage(p, s);
                RelocateMessageBox();
            }
        }
        void RelocateMessageBox()
        {
            // The message box X is fixed at 470 / 6, which is 78 after integer division.
            var point = new System.Drawing.Point(_clientMinWidth / 6, messageBoxLocationY());
            FormView.RelocateMessageBox(point);
        }

        void ShowMessage(string message) { FormView.ShowMessage(message); }

        #endregion

        #region IfCoAuthorProgressForm
        public string Message { get; set; } = "";
        public void Terminate() { FormView.CloseView(); }
        #endregion
        #region Events
        /// <summary>
        /// Order matters: the view size is set first, then the image and message box are placed,
        /// and the text is shown last.
        /// </summary>
        private void CoAuthorProgressFormView_ViewLoad(object sender, EventArgs e)
        {
            CenterToClient(_clientMinHeight, _clientMinWidth);
            RelocateImage();
            ShowMessage(Message);
        }

        #endregion
    }
}

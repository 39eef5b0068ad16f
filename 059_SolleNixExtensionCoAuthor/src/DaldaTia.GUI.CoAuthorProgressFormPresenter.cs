/*
 * Presenter for a small progress window that shows an icon and a message and sizes itself to fit
 * them. On ViewLoad it derives the margins and an image size from the system icon height, then
 * shows the current message and fits and centres the window. Each later assignment to Message
 * repeats the show-and-fit step, but only once the view's handle exists. Reads and writes of the
 * message text go through a lock.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorProgressFormPresenter
    {
        /// <summary>
        /// These pixel values stay zero until Init runs. AutoFit depends on them, which is why
        /// ViewLoad calls Init before UpdateDisplay.
        /// </summary>
        protected float _dpiScale;
        protected Int32 _marginLeft;
        protected Int32 _marginText;
        protected Int32 _marginRight;
        protected Int32 _marginTop;
        protected Int32 _marginBottom;
        protected Int32 _pictureSize;

        protected IfCoAuthorProgressFormView View { get; set; }
        public CoAuthorProgressFormPresenter(IfCoAuthorProgressFormView v)
        {
            View = v;
            RegisterEventHandlers();
        }

        void RegisterEventHandlers()
        {
            View.ViewLoad += new EventHandler(View_ViewLoad);
            View.ViewTerminate += new EventHandler(View_ViewTerminate);
        }

        protected void
        View_ViewTerminate(Object sender,
                           EventArgs e)
        {
            View.CloseView();
        }

        protected void
        View_ViewLoad(Object sender,
                      EventArgs e)
        {
            Init();
            UpdateDisplay();
        }

        protected String _message = "";
        private readonly object _lock = new object();
        public String Message
        {
            get
            {
                String temp;
                lock (_lock)
                {
                    temp = _message;
                }
                return temp;
            }
            set
            {
                lock (_lock)
                {
                    _message = value;
                }
                // The display update runs outside the lock. When the view has no handle yet it is
                // skipped, and the stored text is shown later by ViewLoad.
                UpdateDisplay();
            }
        }

        protected virtual void
        AutoFit()
            {
            View.SuspendViewLayout();
            try
            {
                SizeF messageSize = new SizeF(0, 0);
                Boolean noMessage = String.IsNullOrEmpty(_message);
                if (!noMessage)
                    {
                    messageSize = View.MeasureMessage(_message);
                    }

                // The width is the icon plus the side margins, and, when there is a message, also
                // the text margin, the message width and 1. The height covers only the icon and
                // the vertical margins. At scale 1 with a 32-pixel icon and a message 100.4 wide,
                // the width is 12+32+12+6+100+1 = 163 and the height is 56. With the extra 2 added
                // to each, the client size becomes 165 by 58.
                Int32 horzClientSize = (_marginLeft + _pictureSize + _marginRight),
                      vertClientSize = (_marginTop + _pictureSize + _marginBottom);

                if (!noMessage)
                {
                    horzClientSize += (_marginText + (int)(messageSize.Width) + 1);
                }

                View.SetViewClientSize(new Size(horzClientSize + 2, vertClientSize + 2));

                if (!noMessage)
                {
                    // This centres the message vertically against the icon. A message 14 high,
                    // with a top margin of 12 and a 32-pixel icon, lands at y = 12 + (32-14)/2 =
                    // 21.
                    View.RelocateMessageBox(new Point(_marginLeft + _pictureSize + _marginText,
                                                      _marginTop + (_pictureSize - ((int)(messageSize.Height))) / 2));
                }
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }

            // These calls come after the catch, so a sizing error is only logged and the window is
            // still centred and its layout resumed.
            View.CenterViewToScreen();
            View.ResumeViewLayout();
        }

        void
        Init()
            {
            // The scale is relative to a 32-pixel icon. A 48-pixel icon gives 1.5, which makes the
            // margins 18 and the text margin 9 and selects image 150. Each range includes its
            // upper bound, so exactly 1.25 selects 125, and any scale of 1 or below selects 100.
            _dpiScale = (float)IWorkSystemInformation.IconSize().Height / 32;

            _pictureSize = IWorkSystemInformation.IconSize().Height;

            _marginLeft = (int)(12f * _dpiScale);
            _marginText = (int)(6f * _dpiScale);
            _marginRight = (int)(12f * _dpiScale);
            _marginTop = (int)(12f * _dpiScale);
            _marginBottom = (int)(12f * _dpiScale);

            if ((_dpiScale > 1) && (_dpiScale <= 1.25))
            {
                View.LoadImage(125);
            }
            else if ((_dpiScale > 1.25) && (_dpiScale <= 1.5))
            {
                View.LoadImage(150);
            }
            else if ((_dpiScale > 1.5) && (_dpiScale <= 1.75))
            {
                View.LoadImage(175);
            }
            else if (_dpiScale > 1.75)
            {
                View.LoadImage(200);
            }
            else
            {
                View.LoadImage(100);
            }

            View.RelocateImage(new Point(_marginLeft, _marginTop),
                               new Size(_pictureSize, _pictureSize));
            }

        private
        void UpdateDisplay()
        {
            if (View.IsViewHandleCreated())
            {
                View.ShowMessage(Message);
                AutoFit();
            }
        }
    }
}

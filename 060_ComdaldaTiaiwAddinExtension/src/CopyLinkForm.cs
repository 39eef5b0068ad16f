/*
 * Defines two link dialogs, each created through a settable static CreateInstance factory that
 * prefers a plugin implementation. CopyLinkForm2 is a modeless popup that shows link text with a
 * DPI-sized success icon and close image. It closes on a close click, or on losing focus once it
 * has been visible for FormVisibleMinimumTime milliseconds, and its FormClosed handler then
 * disposes it: unhooking events and releasing bitmaps and the DPI context. CopyLinkForm is a modal
 * dialog holding an editable link box; its copy button raises the Copy event with the box text,
 * and subscribers do the actual copying.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;
using Size = System.Drawing.Size;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The constructor is private, so instances come only from CreateInstance.
    /// </summary>
    public class CopyLinkForm2 : LocalizableCopyLinkForm2, IFIwCopyLink, IfiwForm
    {
        /// <summary>
        /// Milliseconds after ShowModelessForm during which a LostFocus is ignored; the default is
        /// 500.
        /// </summary>
        public int FormVisibleMinimumTime { get; set; } = 500;

        private Bitmap _bmpFinished;
        private Bitmap _bmpClosed;
        /// <summary>
        /// Starts in ShowModelessForm and stops in CloseForm or DisposeForm; LostFocus_Handler
        /// reads it.
        /// </summary>
        private readonly Stopwatch _showFormWatch = null;

        private bool _EnableAccessibility;
        private iwForms.WDpiContextBlock DpiContextBlock { get; set; } = null;
        private CopyLinkForm2(string linkInfo, bool enableAccessibility)
        {
            Log.TraceEnter(string.Format("{0} {1}", linkInfo, enableAccessibility));

            // The DPI context block is created before any other setup and kept until DisposeForm
            // disposes it.
            this.DpiContextBlock = iwForms.WDpiContextBlock.CreateInstanceSystemAware();
            this.LinkInfo = linkInfo;            
            // Assigning through the property runs SetAccessibility, which picks which close
            // control is visible.
            this.EnableAccessibility = enableAccessibility;

            //  Event Handlers
            this.Load += new System.EventHandler(this.CopyLinkControl_Load);
            this.pbClose.Click += new System.EventHandler(this.PbClose_Click);
            this.btnClose.Click += this.PbClose_Click;
            this.LostFocus += LostFocus_Handler;
            this.FormClosed += FormClosed_Handler;

            // The global accessibility setting can disable enhanced accessibility on the label
            // even when enableAccessibility is true.
            if (!WOptionsSettings.Accessibility.Enhanced)
            {
                this.lblLinkInfo.DisableEnhancedAccessibility();
            }

            _showFormWatch = new Stopwatch();

            Log.TraceExit();
        }

        public string LinkInfo
        {
            get
            {
                return this.lblLinkInfo.Text;
            }
            set
            {
                this.lblLinkInfo.Text = value;
                // The tooltip repeats the full link text, so text that the label cuts off can
                // still be read.
                this.lfToolTip.SetToolTip(this.lblLinkInfo, this.LinkInfo);
            }
        }

        public bool EnableAccessibility
        {
            get
            {
                return _EnableAccessibility;
            }
            set
            {
                _EnableAccessibility = value;
                SetAccessibility();
            }
        }

        #region IFIwCopyLink
        public bool ShowModelessForm(System.Windows.Forms.IWin32Window owner)
        {
            // The stopwatch starts before the Show call, so focus changes during showing count
            // as early and are ignored.
            _showFormWatch.Start();
            base.Show(owner);
            if (WOptionsSettings.Accessibility.Enhanced)
            {
                // Shift+Tab goes to the active window and moves keyboard focus back one control.
                SendKeys.Send("+{TAB}");
            }
            return true;
        }
        /// <summary>
        /// Same as the owner overload but without a return value; the same stopwatch and focus
        /// rules apply.
        /// </summary>
        public void ShowModelessForm()
        {
            _showFormWatch.Start();
            base.Show();
            if (WOptionsSettings.Accessibility.Enhanced)
            {
                SendKeys.Send("+{TAB}");
            }
        }
        #endregion

        #region IfiwForm
        public DialogResult ShowForm(IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }
        public DialogResult ShowForm()
        {
            return this.ShowDialog();
        }
        public void CloseForm()
        {
            // Stopping the watch first makes a later LostFocus skip the minimum-time check. Close
            // then raises FormClosed, which disposes the form.
            if (_showFormWatch.IsRunning)
            {
                _showFormWatch.Stop();
            }
            this.Close();
        }
        /// <summary>
        /// Reached from FormClosed_Handler, so every close path releases resources. Any exception
        /// during teardown is caught so the close finishes.
        /// </summary>
        public void DisposeForm()
        {
            Log.TraceEnter();
            try
            {
                if (_showFormWatch.IsRunning)
                {
                    _showFormWatch.Stop();
                }
                // Removing a handler with a newly created delegate works, because delegates
                // compare equal by target and method.
                this.Load -= new System.EventHandler(this.CopyLinkControl_Load);
                this.LostFocus -= LostFocus_Handler;
                this.FormClosed -= FormClosed_Handler;
                this.pbClose.Click -= new System.EventHandler(this.PbClose_Click);
                this.btnClose.Click -= this.PbClose_Click;

                if (_bmpFinished != null)
                {
                    _bmpFinished.Dispose();
                }
                if (_bmpClosed != null)
                {
                    _bmpClosed.Dispose();
                }
                if (this.DpiContextBlock != null)
                {
                    // Goes through TryDispose, so a failure is published instead of breaking the
                    // rest of the teardown.
                    TryDispose(this.DpiContextBlock);
                    this.DpiContextBlock = null; ;
                }
                base.Dispose();
            }
            catch
            {
            }
            Log.TraceExit();
        }

        #endregion

        /// <summary>
        /// Disposes only objects that implement IDisposable; others are left alone.
        /// </summary>
        private void TryDispose(object obj)
        {
            try
            {
                if (obj is IDisposable disposableObject)
                {
                    disposableObject.Dispose();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Closure, ex, "CopyLinkForm2::TryDispose");
            }
        }

        private void CopyLinkControl_Load(object sender, EventArgs e)
        {
            Log.TraceEnter();
            this.SuspendLayout();
            // Suspending layout keeps the form from re-laying out while two images are assigned.
            LoadImages();
            this.ResumeLayout();
            Log.TraceExit();
        }

        private void SetAccessibility()
        {
            // Without accessibility, the image close control is shown with a tooltip. With it, the
            // focusable button is shown instead.
            if (!this._EnableAccessibility)
            {
                this.lblLinkInfo.DisableEnhancedAccessibility();
                this.btnClose.Visible = false;
                this.pbClose.Visible = true;

                this.lfToolTip.SetToolTip(this.pbClose, LocalizableResources.labelClose);
            }
            else
            {
                this.btnClose.Visible = true;
                this.pbClose.Visible = false;

                this.lfToolTip.SetToolTip(this.btnClose, LocalizableResources.labelClose);
            }
        }

        private void LoadImages()
        {
            // Both sizes follow the scale factor divided by 96. For example, 144 gives 1.5, which
            // yields 40 px for the success icon and 24 px for the close icon.
            var sizeSpecial = GetSpecialHandlediMageSize();
            _bmpFinished = new Icon(Properties.Resources.success, sizeSpecial.Width, sizeSpecial.Height).ToBitmap();
            this.pictureBox.Image = _bmpFinished;

            var size = GetiMageSize();
            _bmpClosed = new Icon(Properties.Resources.close, size.Width, size.Height).ToBitmap();
            this.pbClose.Image = _bmpClosed;

            // The button gets the image only if it is visible at load time. Toggling
            // EnableAccessibility later does not reload images.
            if (this.btnClose.Visible)
            {
                this.btnClose.Image = _bmpClosed;
            }
        }

        // Adjust Image size according to Screen DPI
        private static Size GetiMageSize()
        {

            Size size = new Size
            {
                Width = 16,
                Height = 16
            };

            // Thresholds are checked from the largest down, so the first match wins. A scale below
            // 1.25 keeps 16x16, and 2.7 falls into the 2.5 band and gives 40x40.
            double DPIscale = iwForms.Utils.GetScaleFactor() / 96.0;

            if (DPIscale >= 4.0)
            {
                size.Width = 64;
                size.Height = 64;
            }
            else if (DPIscale >= 3.5)
            {
                size.Width = 56;
                size.Height = 56;
            }
            else if (DPIscale >= 3.0)
            {
                size.Width = 48;
                size.Height = 48;
            }
            else if (DPIscale >= 2.5)
            {
                size.Width = 40;
                size.Height = 40;
            }
            else if (DPIscale >= 2.0)
            {
                size.Width = 32;
                size.Height = 32;
            }
            else if (DPIscale >= 1.75)
            {
                size.Width = 28;
                size.Height = 28;
            }
            else if (DPIscale >= 1.5)
            {
                size.Width = 24;
                size.Height = 24;
            }
            else if (DPIscale >= 1.25)
            {
                size.Width = 20;
                size.Height = 20;
            }

            return size;
        }

        private static Size GetSpecialHandlediMageSize()
        {
            Size size = new Size
            {
                Width = 32,
                Height = 32
            };
            // The success icon uses coarser steps than the close icon, with 32x32 as the default
            // below 1.25; a scale of 3.5 gives 64x64.
            double DPIscale = iwForms.Utils.GetScaleFactor() / 96.0;

            if (DPIscale >= 4.0)
            {
                size.Width = 96;
                size.Height = 96;
            }
            else if (DPIscale >= 3.0)
            {
                size.Width = 64;
                size.Height = 64;
            }
            else if (DPIscale >= 2.0)
            {
                size.Width = 48;
                size.Height = 48;
            }
            else if (DPIscale >= 1.5)
            {
                size.Width = 40;
                size.Height = 40;
            }
            else if (DPIscale >= 1.25)
            {
                size.Width = 32;
                size.Height = 32;
            }

            return size;
        }

        private void PbClose_Click(object sender, EventArgs e)
        {
            Log.TraceEnter();
            this.CloseForm();
            Log.TraceExit();
        }
        /// <summary>
        /// Losing focus closes the popup unless it happened within FormVisibleMinimumTime of the
        /// show. With the default 500, a focus loss at 300 ms is ignored and one at 600 ms closes
        /// the form.
        /// </summary>
        private void LostFocus_Handler(object sender, EventArgs e)
        {
            Log.TraceEnter();
            if (_showFormWatch.IsRunning)
            {
                if (_showFormWatch.Elapsed.TotalMilliseconds < this.FormVisibleMinimumTime)
                {
                    Log.TraceExit();
                    return;
                }
            }
            this.CloseForm();
            Log.TraceExit();
        }

        private void FormClosed_Handler(object sender, FormClosedEventArgs e)
        {
            Log.TraceEnter();
            this.DisposeForm();
            Log.TraceExit();
        }

        /// <summary>
        /// A plugin IFIwCopyLink receives the same link text and accessibility flag; the built-in
        /// form is used only if none loads.
        /// </summary>
        public static Func<string, bool, IFIwCopyLink> CreateInstance { get; set; } = (linkInfo, enableAccessibility) =>
        {
            var copyLinkForm = WUIPluginLoader.Load<IFIwCopyLink>(linkInfo, enableAccessibility);
            if (copyLinkForm == null)
            {
                copyLinkForm = new CopyLinkForm2(linkInfo, enableAccessibility);
            }
            return copyLinkForm;
        };
    }

    
    /// <summary>
    /// The modal dialog only raises Copy; the clipboard work belongs to whoever subscribes.
    /// </summary>
    public class CopyLinkForm : LocalizableCopyLinkForm, IfiwCopyLinkForm, IfiwForm
    {
        public CopyLinkForm()
        {
            this.buttonCopy.Click += new System.EventHandler(buttonCopy_Click);
            if (!WOptionsSettings.Accessibility.Enhanced)
            {
                this.labelMsg.DisableEnhancedAccessibility();
            }
        }

        public string LinkToDocument
        {
            get
            {
                return this.HyperLink;
            }
            set
            {
                this.HyperLink = value;
            }
        }

        protected string HyperLink
        {
            get
            {
                // Reading trims surrounding whitespace, so "  x  " read back through
                // LinkToDocument is "x".
                return textBoxLink.Text.Trim();
            }
            set
            {
                textBoxLink.Text = value;
            }
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            // The untrimmed text box content is passed to subscribers.
            this.OnCopy(textBoxLink.Text);
            // The first click reveals the confirmation and relabels the button. Later clicks only
            // raise Copy again.
            if (!this.labelMsg.Visible)
            {
                this.labelMsg.Visible = true;
                this.buttonCopy.Text = LocalizableResources.IDS_COPY_AGIAN;
                //  Enabling accessibility tabbing 
                if (WOptionsSettings.Accessibility.Enhanced)
                {
                    SendKeys.Send("+{TAB}");
                }
            }
        }

        public event Action<object, string> Copy;

        protected void OnCopy(string text)
        {
            // Copying the delegate to a local means a handler removed after the null check cannot
            // turn it null before the call.
            var handler = this.Copy;
            if (handler != null)
            {
                handler(this, text);
            }
        }

        public static Func<IfiwCopyLinkForm> CreateInstance { get; set; } = () =>
        {
            IfiwCopyLinkForm customCopyLinkForm = null;

            //  check  if extension exists
            customCopyLinkForm = WUIPluginLoader.Load<IfiwCopyLinkForm>();
            if (customCopyLinkForm == null)
            {
                customCopyLinkForm = new CopyLinkForm();
            }
            return customCopyLinkForm;
        };

        #region IfiwForm Implementation
        public DialogResult ShowForm()
        {
            return this.ShowDialog();
        }

        public DialogResult ShowForm(IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }

        public void CloseForm()
        {
            this.Close();
        }

        public void DisposeForm()
        {
            this.Dispose();
        }

        #endregion
    }
}

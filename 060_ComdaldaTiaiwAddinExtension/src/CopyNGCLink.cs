using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Log = daldaTia.Utilities.Log;
using Icon = System.Drawing.Icon;
using daldaTia.iwObjects;
using iwForms;

namespace Com.daldaTia.iwAddinExtension
{
    public partial class CopyNGCLink : Form, IFIwCopyNgcLink
    {
        /// <summary>
        /// Factory hook, settable so callers can swap it. A loaded plugin implementation wins, and
        /// this form is built only when the loader returns null.
        /// </summary>
        public static Func<IWNgcFile, bool, string,string, bool, IFIwCopyNgcLink> CreateInstance { get; set; } =
            (ngcFile, isWebLink, coauthWeblink, coauthorDesktopLink, enableAccessibility) => WUIPluginLoader.Load<IFIwCopyNgcLink>(ngcFile, isWebLink, coauthWeblink, coauthorDesktopLink, enableAccessibility) ?? new CopyNGCLink( ngcFile,isWebLink,coauthWeblink, coauthorDesktopLink, enableAccessibility);

        private Bitmap _bmpFinished;

        /// <summary>
        /// For stop watching elapsed time after form showing
        /// </summary>
        private readonly Stopwatch _showFormWatch;
        /// <summary>
        /// For ignore LostFocus event if happen within this specified time after showing form. This will ensure a bit longer time for showing form as it is not always visible for first appearance.
        /// </summary>
        public int FormVisibleMinimumTime { get; set; } = 500;
        private WDpiContextBlock DpiContextBlock { get; set; }

        /// <summary>
        /// The link is put on the clipboard during construction, before the form is ever shown, so
        /// building the form is enough to copy.
        /// </summary>
        public CopyNGCLink(IWNgcFile ngcFile, bool isWebLink, string coWeblink, string coDesktopLink, bool enableAccessibility)
        {
            InitializeComponent();
            
            /* 
             * Start @DpiAwareness.
             * WDpiAwareness would be on stack. Constructor and Destructor would take care of setting proper thread DpiAwareness.
             * Constructor would ensure setting of required DPI Awareness and Destructor will set it back to what was original.
             * Make sure that this DpiContextBlock is available till form is being processed/operations are pending.
             */
            DpiContextBlock = WDpiContextBlock.CreateInstanceSystemAware();


            IsWebLink = isWebLink;
            NgcWeblink = coWeblink;
            NgcDesktopLink = coDesktopLink;
            // Copy first, then set the label text, so the label always describes what is now on
            // the clipboard.
            CopyToClipboard();

            SetCopyLinkInfo();
            Load += CopyNGCLink_Load;
            btnToggleCopyLink.Click += BtnToggleCopyLink_Click;
            // A lost focus closes the popup, and closing it ends in DisposeForm through
            // FormClosed.
            LostFocus += CopyNGCLink_LostFocus;
            FormClosed += CopyNGCLink_FormClosed;
            // Created last, and started as the form is shown, so a lost focus while it appears is
            // timed against it.
            _showFormWatch = new Stopwatch();
        }

        private void BtnToggleCopyLink_Click(object sender, EventArgs e)
        {
            // Each click flips the link kind, copies the other link and updates both texts, so the
            // clipboard and the label stay in step.
            IsWebLink = !IsWebLink;
            CopyToClipboard();
            SetCopyLinkInfo();
        }

        private void CopyToClipboard()
        {
            // Clipboard.SetText throws on a null or empty string, so both links must be non-empty
            // before this runs.
            Clipboard.SetText(IsWebLink ? NgcWeblink : NgcDesktopLink);
        }

        private void SetCopyLinkInfo()
        {
            if (IsWebLink)
            {
                LinkInfo = $@"Web link copied.";
                ToggleCopyLink = $@"Copy link to co-author in Microsoft 365 app instead";
            }
            else
            {
                LinkInfo = $@"Microsoft app link copied.";
                ToggleCopyLink = $@"Copy link to co-author in Web instead";
            }
        }

        public string LinkInfo
        {
            get => lblCopyLinkInfo.Text;
            set => lblCopyLinkInfo.Text = value;
        }
        public string ToggleCopyLink
        {
            get => btnToggleCopyLink.Text;
            set => btnToggleCopyLink.Text = value;
        }
        public bool IsWebLink { get; set; }
        public bool EnableAccessibility { get; set; }
        public string NgcWeblink { get; set; }
        public string NgcDesktopLink { get; set; }

        /// <summary>
        /// Always returns true. The timer starts before Show, so a lost focus while the form is
        /// appearing falls inside the grace period.
        /// </summary>
        public bool ShowModelessForm(IWin32Window owner)
        {
            _showFormWatch.Start();
            Show(owner);

            if (WOptionsSettings.Accessibility.Enhanced)
            {
                //we use SHIFT+TAB to positioning cursor at first available control.(previously disabled by KillFocus sent when Copy Link was triggered)
                SendKeys.Send("+{TAB}");
            }

            return true;
        }

        public void ShowModelessForm()
        {
            _showFormWatch.Start();
            Show();

            if (WOptionsSettings.Accessibility.Enhanced)
            {
                //we use SHIFT+TAB to positioning cursor at first available control.(previously disabled by KillFocus sent when Copy Link was triggered)
                SendKeys.Send("+{TAB}");
            }
        }

        public DialogResult ShowForm(IWin32Window owner)
        {
            return ShowDialog(owner);
        }
        public DialogResult ShowForm()
        {
            return this.ShowDialog();
        }

        public void CloseForm()
        {
            if (_showFormWatch.IsRunning)
            {
                _showFormWatch.Stop();
            }
            Close();
        }

        /// <summary>
        /// Unhooks the handlers, frees the bitmap and the DPI block, then disposes the form. Any
        /// failure is swallowed so closing never throws.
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
                Load -= CopyNGCLink_Load;
                LostFocus -= CopyNGCLink_LostFocus;
                this.FormClosed -= CopyNGCLink_FormClosed;
                _bmpFinished?.Dispose();
                
                if (DpiContextBlock != null)
                {
                    // Nulled after release so a second call to DisposeForm does not dispose it
                    // again.
                    TryDispose(DpiContextBlock);
                    DpiContextBlock = null;
                }

                Dispose();
            }
            catch
            {
                // ignored
            }

            Log.TraceExit();
        }

        private static void TryDispose(object obj)
        {
            try
            {
                (obj as IDisposable)?.Dispose();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Error, ex, $@"CopyLinkForm2::TryDispose");
            }
        }

        private void CopyNGCLink_Load(object sender, EventArgs e)
        {
            Log.TraceEnter();

            SuspendLayout();

            LoadImages();
            
            ResumeLayout();

            Log.TraceExit();
        }

        private void LoadImages()
        {
            // Done in Load rather than the constructor so the size is worked out from the DPI
            // context set up there.
            var imageSize = GetSpecialHandlediMageSize();
            _bmpFinished = new Icon(Properties.Resources.success, imageSize.Width, imageSize.Height).ToBitmap();
            pbCheckmark.Image = _bmpFinished;
        }

        private static Size GetSpecialHandlediMageSize()
        {
            // Due to limited icon file size between .net.4.6 and .net.framework 2.0/3.0,
            // write down logic to iterate image size to get better fit for different resolution such as 4K display etc.
            var imageSize = new Size
            {
                Width = 32,
                Height = 32
            };
            // The scale factor is divided by 96, the base DPI. For example 192 gives ratio 2, so
            // the icon is 48 px. Below 1.25 it stays at 32 px.
            var ratio = Utils.GetScaleFactor() / 96D;
            if (ratio >= 4)
            {
                // 3840*2160@24inch, 4096*2160@140inch
                imageSize.Width = imageSize.Height = 96;
            }
            else if (ratio >= 3)
            {
                // 2880*1620@17inch
                imageSize.Width = imageSize.Height = 64;
            }
            else if (ratio >= 2)
            {
                // 1920*1080@10inch
                imageSize.Width = imageSize.Height = 48;
            }
            else if (ratio >= 1.5)
            {
                // MS Surface etc.
                imageSize.Width = imageSize.Height = 40;
            }
            else if (ratio >= 1.25)
            {
                imageSize.Width = imageSize.Height = 32;
            }
            return imageSize;
        }

        private void CopyNGCLink_LostFocus(object sender, EventArgs e)
        {
            Log.TraceEnter();

            if (_showFormWatch.IsRunning)
            {
                // Lost focus inside the first FormVisibleMinimumTime ms (500 by default) is
                // ignored, so the popup does not close while it is still appearing.
                if (_showFormWatch.Elapsed.TotalMilliseconds < FormVisibleMinimumTime)
                {
                    Log.TraceExit();
                    return;
                }
            }

            // Also reached when the timer never started, as with ShowDialog, so there a lost focus
            // closes the form at once.
            CloseForm();

            Log.TraceExit();
        }

        private void CopyNGCLink_FormClosed(object sender, FormClosedEventArgs e)
        {
            Log.TraceEnter();

            DisposeForm();

            Log.TraceExit();
        }
    }
}

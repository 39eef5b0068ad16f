/*
 * Shows the application's name, version and logo. The logo may be a Bitmap or an Icon. When none
 * is set, a default icon from resources is loaded at 96x96. The picture is refreshed both when
 * Logo is assigned and on Load. With accessibility on, the name and version labels join tab order
 * and the name label gets initial focus. Otherwise their enhanced accessibility is turned off.
 * Release disposes the logo object and detaches the Load handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using norteNex;

namespace telveTo
{
    [ExcludeFromCodeCoverage]
    public class UserControlNameVersion : LocalizableUserControlNameVersion, IWUserControlNameVersion
    {
        /// <summary>
        /// Logo accepts any object, but SetImages only draws a Bitmap or an Icon. Any other
        /// non-null value makes the picture box visible and leaves its image unchanged.
        /// </summary>
        private object _imgLogo = null; // null, Icon, Bitmap

        public UserControlNameVersion(bool enableAccessibility)
        {
            EnableAccessibility = enableAccessibility;
            UpdateAccessibility();
            RegisterEventHandlers();
        }

        public bool EnableAccessibility { get; set; }

        public string AppName
        {
            get { return lblAppName.Text; }
            set { lblAppName.Text = value; }
        }

        public string AppVersion
        {
            get { return lblAppVersion.Text; }
            set { lblAppVersion.Text = value; }
        }

        public object Logo
        {
            get { return _imgLogo; }
            // Redraws at once, so a logo set after Load still appears. Setting null brings back
            // the default icon.
            set
            {
                _imgLogo = value;
                SetImages();
            }
        }

        public Font AppNameFont
        {
            get { return lblAppName.Font; }
            set
            {
                // A null font is ignored, so the label keeps its current font.
                if (value != null)
                {
                    lblAppName.Font = value;
                }
            }
        }

        private void UpdateAccessibility()
        {
            if (EnableAccessibility)
            {
                lblAppName.AutoTabbing = true;
                ActiveControl = lblAppName;
                lblAppVersion.AutoTabbing = true;
            }
            else
            {
                lblAppName.DisableEnhancedAccessibility();
                lblAppVersion.DisableEnhancedAccessibility();
            }
        }

        private void RegisterEventHandlers()
        {
            Load += UserControlTitle_Load;
        }

        private void UserControlTitle_Load(object sender, EventArgs e)
        {
            SetImages();
        }

        private void SetImages()
        {
            if (Logo != null)
            {
                pictureBoxLogo.Visible = true;

                if (Logo is Bitmap bitmap)
                {
                    pictureBoxLogo.Image = bitmap;
                }
                else if (Logo is Icon icon)
                {
                    // An icon is converted into a new Bitmap for display, while _imgLogo keeps the
                    // Icon.
                    pictureBoxLogo.Image = new Bitmap(icon.ToBitmap());
                }
            }
            else
            {
                // if NO specific image is provided, then load default icon from resource.
                // https://msdn.microsoft.com/en-US/library/ms229613.aspx
                // So,  the icon can be resized later
                // 96x96, 32x32, 48x48, 16x16
                _imgLogo = new Icon(LocalizableResources.daldaTia, new Size(96, 96));
                // Storing the default icon in _imgLogo means later reads of Logo return it and
                // Release disposes it. The next SetImages call then takes the Icon branch rather
                // than loading the resource again.
                pictureBoxLogo.Image = (_imgLogo as Icon).ToBitmap();
            }
        }

        /// <summary>
        /// The control owns whatever Logo holds. A Bitmap passed in by the caller is disposed here,
        /// and that same object is the one shown in the picture box. Any exception during cleanup
        /// is swallowed.
        /// </summary>
        public void Release()
        {
            try
            {
                if (_imgLogo is Icon icon)
                {
                    icon.Dispose();
                }
                else if (_imgLogo is Bitmap bitmap)
                {
                    bitmap.Dispose();
                }

                // Remove event handler
                Load -= UserControlTitle_Load;
            }
            catch
            { }
        }
    }
}

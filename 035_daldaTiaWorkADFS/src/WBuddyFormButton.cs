using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using daldaTia.Utilities;


namespace daldaTia.Work.ADFS
{
    /// <summary>
    /// This class defines a window that appears as part of the caption bar in WorkSite, to the left of the
    ///  main caption buttons.  This appears to expand the number of caption buttons that are available on Windows 8 and
    ///  above, where the caption bar is too narrow to support more than three main caption buttons.
    /// </summary>
    public class WBuddyFormButton : Form
    {
        private const int DWMWA_CAPTION_BUTTON_BOUNDS = 5;

        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBoxButton;


        private Icon ButtonImageLight { get; set; }
        private Icon ButtonImageDark { get; set; }
        private Color LastKnownAmbientColor { get; set; }

        private FormWindowState? OwnerLastWindowState { get; set; }
        private Color HotTrackColor { get; set; }
        private Color ButtonDownColor { get; set; }

        private Size CaptionButtonSize { get; set; }
        private Point CaptionButtonOffset { get; set; }
        private Color CaptionButtonColor { get; set; }


        /// <summary>
        ///  Constructor for the WBuddyFormButton class.
        /// </summary>
        public WBuddyFormButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Perform a deeper Dispose operation 
        /// </summary> 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Events

        /// <summary>
        /// Event that occurs when a click and release is performed on the
        ///  button.  To subscribe and unsubscribe to and from this event, use the
        ///  button's EventHandler object.
        /// </summary>
        public event EventHandler ButtonClicked;

        #endregion // Events


        /// <summary>
        /// Responsible for doing final setup of the window, right before it becomes
        ///   visible.
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void WBuddyFormButton_Load(object sender, EventArgs e)
        {
            if (Owner?.IsHandleCreated != true)
            {

                Visible = false;
                return;
            }

            // window border size
            int borderSize = Owner.Height - Owner.ClientSize.Height - (Owner.Width - Owner.ClientSize.Width) / 2;

            // borderSize is the caption height plus one frame edge. For example, Height 500,
            // ClientHeight 461, Width 400 and ClientWidth 384 give 39 - 8 = 31. On Windows 10 and
            // later the button is sized from this; earlier versions read the caption button area
            // from DWM.
            if (IsWindows10())
            {
                if (!Owner.MinimizeBox && !Owner.MaximizeBox)
                {
                    // An owner without minimize and maximize boxes shows only a close button. The
                    // offset is two button widths, so the button sits one width clear of it. For
                    // example, borderSize 31 and border 1 give a height of 29 and a width of 34
                    // (34.8 truncated), so the offset is 68.
                    int buttonHeight = borderSize - SystemInformation.BorderSize.Height - 1;
                    int buttonWidth = (int)(buttonHeight * 1.2);

                    CaptionButtonSize = new Size(buttonWidth, buttonHeight);
                    CaptionButtonOffset = new Point(buttonWidth * 2, SystemInformation.BorderSize.Height);
                }
                else
                {
                    // Skipping three caption buttons plus one gap takes four widths. For example,
                    // borderSize 31 gives a height of 28 and a width of 46 (46.76 truncated), so
                    // the offset is 184.
                    int buttonHeight = borderSize - SystemInformation.BorderSize.Height - 2;
                    int buttonWidth = (int)(buttonHeight * 1.67);

                    CaptionButtonSize = new Size(buttonWidth, buttonHeight);
                    CaptionButtonOffset = new Point(buttonWidth * 4, SystemInformation.BorderSize.Height + 1);
                }
            }
            else
            {
                // The call returns an HRESULT, and any nonzero value is treated as failure. The
                // form then stays hidden and no owner events are subscribed.
                if (NativeMethods.DwmGetWindowAttribute(Owner.Handle, DWMWA_CAPTION_BUTTON_BOUNDS, out NativeMethods.RECT boundsRect, Marshal.SizeOf(typeof(NativeMethods.RECT))) != 0)
                {
                    Log.Error($"Failed to show WBuddyFormButton - NativeMethods.DwmGetWindowAttribute() returned error");
                    Visible = false;
                    return;
                }

                CaptionButtonSize = SystemInformation.CaptionButtonSize;
                // The offset is the whole caption-button strip plus one more button. For example,
                // a strip 105 wide and buttons 36 wide give an offset of 141.
                CaptionButtonOffset = new Point((boundsRect.Right - boundsRect.Left) + CaptionButtonSize.Width, SystemInformation.BorderSize.Height * 2);
            }

            SuspendLayout();

            if (SystemInformation.HighContrast)
            {
                BackColor = SystemColors.Window;

                HotTrackColor = SystemColors.Highlight;
                ButtonDownColor = SystemColors.Highlight;
                CaptionButtonColor = HotTrackColor;
            }
            else
            {
                // Pixels painted in the transparency key show the owner through the form, so only
                // what the Paint handler draws is visible. High contrast skips this and uses a
                // solid system color.
                BackColor = Color.Fuchsia;
                TransparencyKey = Color.Fuchsia;
                HotTrackColor = SystemColors.ControlLight;
                ButtonDownColor = SystemColors.ButtonShadow;
                CaptionButtonColor = HotTrackColor;
            }

            SetButtonImages();

            Size = CaptionButtonSize;

            ResumeLayout();

            // Handlers are attached only after setup succeeds, so the early returns leave the
            // owner untouched. Owner_FormClosed removes the same five.
            Owner.Move += Owner_Move;
            Owner.Resize += Owner_Resize;
            Owner.Activated += Owner_Activated;
            Owner.Deactivate += Owner_Deactivate;
            Owner.FormClosed += Owner_FormClosed;
        }


        /// <summary>
        /// This returns true unless RtlGetVersion succeeds (returns 0) and reports a major version
        /// below 10. A failed call or an exception counts as Windows 10 or later.
        /// </summary>
        private bool IsWindows10()
        {
            bool isWindows10 = true;
            try
            {
                // The size field must be set before the call, or the structure is rejected.
                NativeMethods.OSVERSIONINFOEX OSVersionInfo = new NativeMethods.OSVERSIONINFOEX
                {
                    OSVersionInfoSize = Marshal.SizeOf(typeof(NativeMethods.OSVERSIONINFOEX))
                };
                if (NativeMethods.RtlGetVersion(ref OSVersionInfo) == 0 && OSVersionInfo.MajorVersion < 10)
                {
                    isWindows10 = false;
                }
            }
            catch { }
            return isWindows10;
        }


        #region EventHandlers


        /// <summary>
        /// Handlers are removed before Close so that the closing owner holds no references to this
        /// form.
        /// </summary>
        private void Owner_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Move -= Owner_Move;
                    Owner.Resize -= Owner_Resize;
                    Owner.Activated -= Owner_Activated;
                    Owner.Deactivate -= Owner_Deactivate;
                    Owner.FormClosed -= Owner_FormClosed;
                }

                Close();
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex, nameof(Owner_FormClosed));
            }
        }

        /// <summary>
        /// The caption color can change with activation, so the button is repainted to re-sample
        /// it.
        /// </summary>
        private void Owner_Activated(object sender, EventArgs e)
        {
            try
            {
                RelocateButton();
                pictureBoxButton.Invalidate();
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }

        private void Owner_Deactivate(object sender, EventArgs e)
        {
            try
            {
                pictureBoxButton.Invalidate();
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }

        private void Owner_Resize(object sender, EventArgs e)
        {
            try
            { 
                RelocateButton();

                FormWindowState ownerWindowState = Owner.WindowState;
                // The state is recorded at once, so the many Resize events of one transition
                // schedule a single delayed redraw. The nullable start makes the first Resize
                // always schedule one.
                if (!OwnerLastWindowState.HasValue || OwnerLastWindowState.Value != ownerWindowState)
                {
                    OwnerLastWindowState = ownerWindowState;
                    // Window is animated and it doesn't go back to its proper location/size after animation, so
                    //   do a workaround to redraw it when animation is over 
                    IWorkTask.Run_Async(new Action(() =>
                    {
                        try
                        {
                            // This runs off the UI thread and any failure is dropped silently.
                            IWorkThread.Sleep(1000);
                            RedrawButtonAfterWindowStateChanged();
                        }
                        catch { }
                    }));
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }


        private void RedrawButtonAfterWindowStateChanged()
        {
            // The call arrives from the background task, so it is marshalled to the UI thread.
            // Invoke blocks that task until the redraw finishes.
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    RedrawButtonAfterWindowStateChanged();
                }));
                return;
            }


            // Hiding here is the only way the button leaves a minimised owner. Any later state
            // change shows it again.
            if (OwnerLastWindowState == FormWindowState.Minimized)
            {
                Visible = false;
                return;
            }

            if (!Visible)
            {
                Visible = true;
            }

            pictureBoxButton.Invalidate();
        }


        private void Owner_Move(object sender, EventArgs e)
        {
            try
            { 
                RelocateButton();
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }

        /// <summary>
        /// Reposition the button on the window manager.  The position should be updated each time the window
        ///   main window is resized or moved.
        /// </summary>
        private void RelocateButton()
        {
            if (Owner?.IsHandleCreated ?? false)
            {
                // Move button onto the parent window's caption area.  The parent window's width should shrink
                //  slightly (6 pixels) each time a new button is added to the parent window. 
                // Making the form's size larger makes the button platform appear as an extension to the builtin control box buttons, but
                //  instead of drawing an entire rectangle for the size, it allows only the buttons to appear on top of the form's existing
                //  caption bar buttons.  Since the underlying form is painted with a transparent background, the form borders show up, but
                //  that portion of the form should not bother the user.
                Location = new Point(Owner.Location.X + ((Owner.Width + Owner.ClientSize.Width) / 2) - CaptionButtonOffset.X - 6, Owner.Location.Y + CaptionButtonOffset.Y);
            }
        }


        private void PictureBoxButton_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                pictureBoxButton.BackColor = CaptionButtonColor;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }


        private void PictureBoxButton_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                pictureBoxButton.BackColor = Color.Transparent;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }


        private void PictureBoxButton_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (!FormUtils.IsMouseClick(e.Button))
                    return;

                // The pressed color is kept until MouseUp, so MouseMove shows the pressed state
                // again when the pointer drags back in.
                CaptionButtonColor = ButtonDownColor;
                if (DisplayRectangle.Contains(e.Location))
                {
                    pictureBoxButton.BackColor = CaptionButtonColor;
                }
                else
                {
                    pictureBoxButton.BackColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }


        private void PictureBoxButton_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (!FormUtils.IsMouseClick(e.Button))
                    return;

                CaptionButtonColor = HotTrackColor;
                // The click is raised only when the release is inside the button. Releasing
                // outside cancels it.
                if (DisplayRectangle.Contains(e.Location))
                {
                    pictureBoxButton.BackColor = CaptionButtonColor;

                    ButtonClicked?.Invoke(this, EventArgs.Empty);

                    // The handlers run before focus goes back to the owner.
                    Owner.Focus();
                }
                else
                {
                    pictureBoxButton.BackColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }


        private void PictureBoxButton_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (DisplayRectangle.Contains(e.Location))
                {
                    pictureBoxButton.BackColor = CaptionButtonColor;
                }
                else
                {
                    pictureBoxButton.BackColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }
        #endregion // EventHandlers


        /// <summary>
        ///  Retrieve and assign the icons that will be used to paint this form.
        /// </summary>
        private void SetButtonImages()
        {
            ButtonImageLight = new Icon(Properties.Resources.RefreshLight, SystemInformation.SmallIconSize);
            ButtonImageDark = new Icon(Properties.Resources.RefreshDark, SystemInformation.SmallIconSize);

            LastKnownAmbientColor = Color.Fuchsia; // initialize to some other random color, to force initial check
        }


        /// <summary>
        ///  This method grabs the color underneath the button, to determine whether the background color is
        ///  dark or light.
        /// </summary>
        /// <returns>The color that represents the pixel in the upper left corner portion of the form, which in theory
        ///    is the color that represents its ambient background.
        /// </returns>
        private Color GetAmbientColor()
        {
            try
            {
                using (Bitmap bmp = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // This samples one screen pixel 3 pixels left of the form, at half its
                        // height. That pixel is the owner's caption bar just beside the button.
                        g.CopyFromScreen(PointToScreen(new Point(-3, this.Height / 2)), new Point(0, 0), new Size(1, 1));
                    }

                    // If the capture fails, the previous value is kept. Before any success that is
                    // the fuchsia seeded in SetButtonImages.
                    LastKnownAmbientColor = bmp.GetPixel(0, 0);
                }
            }
            catch { }


            return LastKnownAmbientColor;
        }

        /// <summary>
        /// Determines whether the specified color represents a dark color, weighted by the human eye's
        ///   sensitivity to red/green/blue colors.
        /// </summary>
        /// <param name="clr">The color to check.</param>
        /// <returns>True if the color is more dark than light; otherwise false.</returns>
        private bool IsDarkColor(Color clr)
        {
            // Weighted luminance is subtracted from 1. Pure green gives 0.2848 (light), pure blue
            // gives 0.9278 (dark), and mid grey 128 gives 0.498 (light).
            double darkness = 1 - (0.2126 * clr.R / 255 + 0.7152 * clr.G / 255 + 0.0722 * clr.B / 255);

            return darkness > 0.50;
        }


        private void PictureBoxButton_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Icon buttonImage = ButtonImageDark;
                if (SystemInformation.HighContrast)
                {
                    // When not hovered, the form's window color decides the icon. Otherwise the
                    // highlight color applied by the mouse handlers decides.
                    if (IsDarkColor(pictureBoxButton.BackColor == Color.Transparent ? this.BackColor : pictureBoxButton.BackColor))
                        buttonImage = ButtonImageLight;
                }
                else
                {
                    // When hovered or pressed in normal mode, the dark icon is always used on the
                    // hot-track or pressed color.
                    if (pictureBoxButton.BackColor == Color.Transparent)
                    {
                        Color ambientColor = GetAmbientColor();
                        using (SolidBrush sb = new SolidBrush(ambientColor))
                        {
                            // Filling with the sampled caption color makes the button opaque while
                            // it still matches its surroundings.
                            e.Graphics.FillRectangle(sb, pictureBoxButton.ClientRectangle);
                        }
                        if (IsDarkColor(ambientColor))
                            buttonImage = ButtonImageLight;
                    }
                }
                // The icon is centred without scaling. For example, a 46x28 button and a 16x16
                // icon draw at (15, 6).
                e.Graphics.DrawIconUnstretched(buttonImage, new Rectangle((pictureBoxButton.Width - buttonImage.Width) / 2, (pictureBoxButton.Height - buttonImage.Height) / 2, buttonImage.Width, buttonImage.Height));
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.Error, ex);
            }
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxButton = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxButton)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxButton
            // 
            this.pictureBoxButton.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxButton.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxButton.Margin = new System.Windows.Forms.Padding(6);
            this.pictureBoxButton.Name = "pictureBoxButton";
            this.pictureBoxButton.Size = new System.Drawing.Size(606, 363);
            this.pictureBoxButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxButton.TabIndex = 0;
            this.pictureBoxButton.TabStop = false;
            this.pictureBoxButton.Paint += new System.Windows.Forms.PaintEventHandler(this.PictureBoxButton_Paint);
            this.pictureBoxButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxButton_MouseDown);
            this.pictureBoxButton.MouseEnter += new System.EventHandler(this.PictureBoxButton_MouseEnter);
            this.pictureBoxButton.MouseLeave += new System.EventHandler(this.PictureBoxButton_MouseLeave);
            this.pictureBoxButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PictureBoxButton_MouseMove);
            this.pictureBoxButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PictureBoxButton_MouseUp);
            // 
            // WBuddyFormButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(606, 363);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBoxButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WBuddyFormButton";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.WBuddyFormButton_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxButton)).EndInit();
            this.ResumeLayout(false);

        }
    }
}

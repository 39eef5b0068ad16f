/*
 * Shows one file row: an icon, the file name as a link or plain label, and a button that opens an
 * owner-drawn action menu. The menu's Open, Upload, Discard and Unlock items raise the Open,
 * Upload and Discard events with the row's Link. The Hide flags and the tooltip text must be set
 * before Load. Load uses them to choose which items, link and button appear, shrinks the menu
 * height and sizes the name to the free width. Exceptions from event subscribers or from showing
 * the menu are logged as critical and not rethrown.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using static daldaTia.iwAgent.LoadedImages;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
 
namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]  // This class has UI logic only    
    public class UserControlUploadItem : LocalizableUserControlUploadItem
    {
        private OwnerDrawToolTip _tooltip;
        private OwnerDrawConfigureMenu _menuConfigure;

        #region Properties
        private string TooltipText { get; set; }
        /// <summary>
        /// Sent as ItemLink with every raised event, and stored as the link's data by
        /// SetDescription, so it should be set before that call.
        /// </summary>
        public string Link { get; set; }
        /// <summary>
        /// When all three Hide flags are true the action button is hidden entirely. HideOpen alone
        /// also replaces the link with the plain label.
        /// </summary>
        public bool HideOpen { get; set; }
        public bool HideUpload { get; set; }
        public bool HideDiscard { get; set; }
        #endregion

        #region Delegates and Events
 

        public event SyncCheckinActionEventHandler Open;
        public event SyncCheckinActionEventHandler Upload;
        public event SyncCheckinActionEventHandler Discard;
        #endregion

        public UserControlUploadItem()
        {
            RegisterEventHandlers();
            PrepareResources();
        }

        private void PrepareResources()
        {
            _tooltip = new OwnerDrawToolTip();
            _menuConfigure = new OwnerDrawConfigureMenu();
            _menuConfigure.Hook(contextMenuStripAction, new SizeF(AutoScaleDimensions.Width / 6, AutoScaleDimensions.Height / 13), false);
        }

        private bool disposedValue = false; // To detect redundant calls

        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Each helper is disposed in its own try, so a failure in one still lets the
                    // other and base.Dispose run.
                    try
                    {
                        _tooltip.Dispose();
                    }
                    catch
                    {
                    }
                    try
                    {
                        _menuConfigure?.Dispose();
                    }
                    catch
                    {
                    }
                }

                this.disposedValue = true;
            }
            base.Dispose(disposing);
        }

        #region Private Functions

        private void RegisterEventHandlers()
        {
            this.Load += UserControl_Load;
            this.buttonAction.Click += ButtonAction_Click;
            this.toolStripMenuItemOpen.Click += ToolStripMenuItemOpen_Click;
            this.toolStripMenuItemUpload.Click += ToolStripMenuItemUpload_Click;
            // Discard and Unlock share one handler, so both items raise the Discard event.
            this.toolStripMenuItemDiscard.Click += ToolStripMenuItemUnlock_Click;
            this.toolStripMenuItemUnlock.Click += ToolStripMenuItemUnlock_Click;
            this.linkLabelFile.Click += LinkLabelFile_Click;
        }

        #endregion

        #region Event Handlers

        private void LinkLabelFile_Click(object sender, EventArgs e)
        {
            try
            {
                // Clicking the file name does the same as the Open menu item.
                Open?.Invoke(this, new SyncCheckinActionEventArgs() { ItemLink = Link });
            }
            catch (Exception ex)
            {
                // The subscriber's exception is logged as critical and swallowed, so a failing
                // handler does not propagate out of the click.
                WProdCloudLog.PublishException(ExceptionType.Critical, ex, "ToolStripMenuItemOpen_Click");
            }
        }

        private void ToolStripMenuItemUnlock_Click(object sender, EventArgs e)
        {
            try
            {
                Discard?.Invoke(this, new SyncCheckinActionEventArgs() { ItemLink = Link });
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Critical, ex, "ToolStripMenuItemUnlock_Click");
            }
        }

        private void ToolStripMenuItemUpload_Click(object sender, EventArgs e)
        {
            try
            {
                Upload?.Invoke(this, new SyncCheckinActionEventArgs() { ItemLink = Link });
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Critical, ex, "ToolStripMenuItemUpload_Click");
            }
        }

        private void ToolStripMenuItemOpen_Click(object sender, EventArgs e)
        {
            try
            {
                Open?.Invoke(this, new SyncCheckinActionEventArgs() { ItemLink = Link });
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Critical, ex, "ToolStripMenuItemOpen_Click");
            }
        }

        private void ButtonAction_Click(object sender, EventArgs e)
        {
            try
            {
                Point screenCo = PointToScreen(buttonAction.Location);
                // The menu is right-aligned with the button and placed one pixel below it. For a
                // 20 by 20 button at screen (500, 900), a 150 by 120 menu and a working-area
                // bottom of 1040, X is 370 and Y is 921. Because 921 + 120 passes 1040, Y moves up
                // to 920.
                screenCo.X = screenCo.X + buttonAction.Width - contextMenuStripAction.Width;
                screenCo.Y += buttonAction.Height + 1;

                // If context menu is going out of view, then instead of placing it below, place it above.
                if (screenCo.Y + contextMenuStripAction.Height > Screen.PrimaryScreen.WorkingArea.Bottom)
                {
                    screenCo.Y = Screen.PrimaryScreen.WorkingArea.Bottom - contextMenuStripAction.Height;
                }
                
                contextMenuStripAction.Show(screenCo);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Critical, ex, "ButtonConfigure_Click");
            }
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            // The plain label takes the link's position so either one can stand in for the other.
            this.labelFile.Location = linkLabelFile.Location;
            SetImages();
            if (HideActionButton())
            {
                buttonAction.Visible = false;
                linkLabelFile.Visible = false;
                labelFile.Visible = true;
            }
            else
            {
                // Starts from the full menu height and subtracts the height of each item hidden
                // below.
                int contextHeight = contextMenuStripAction.Height;

                if (HideOpen)
                {
                    contextHeight -= toolStripMenuItemOpen.Height;
                    toolStripMenuItemOpen.Visible = false;

                    linkLabelFile.Visible = false;
                    labelFile.Visible = true;
                }

                if (HideUpload)
                {
                    // Hiding Upload also hides Discard.
                    contextHeight -= toolStripMenuItemUpload.Height;
                    toolStripMenuItemUpload.Visible = false;

                    contextHeight -= toolStripMenuItemDiscard.Height;
                    toolStripMenuItemDiscard.Visible = false;
                }

                if (HideDiscard)
                {
                    // Hiding Discard removes Unlock and the separator with it.
                    contextHeight -= toolStripMenuItemDiscard.Height + toolStripMenuItemUnlock.Height + toolStripSeparatorUnlock.Height;
                    toolStripSeparatorUnlock.Visible = false;
                    toolStripMenuItemDiscard.Visible = false;
                    toolStripMenuItemUnlock.Visible = false;
                }

                // If both Unlock and Discard are set for display, give preference to Discard and hide Unlock
                if (toolStripMenuItemDiscard.Visible && toolStripMenuItemUnlock.Visible)
                {
                    contextHeight -= toolStripMenuItemUnlock.Height;
                    toolStripMenuItemUnlock.Visible = false;
                }

                // The height is assigned only when at least one item was hidden.
                if (contextHeight != contextMenuStripAction.Height)
                {
                    contextMenuStripAction.Height = contextHeight;
                }
            }

            // The tooltip is applied only here, so SetTooltip must be called before Load to take
            // effect.
            if (!String.IsNullOrEmpty(TooltipText))
            {
                // Set tooltip only for controls that are visible
                if (linkLabelFile.Visible)
                {
                    _tooltip.SetToolTip(linkLabelFile, TooltipText);
                }
                else
                {
                    _tooltip.SetToolTip(labelFile, TooltipText);
                }
            }

            // The name ends 3 pixels short of the button, or extends over the button's space to
            // its right edge when the button is hidden. For example, button Left 300 and link Left
            // 40 give a width of 257; longer names are cut with an ellipsis.
            int labelWidth = ((buttonAction.Visible) ? buttonAction.Left - 3 : buttonAction.Right) - linkLabelFile.Left;

            if (linkLabelFile.Visible)
            {
                linkLabelFile.AutoSize = false;
                linkLabelFile.AutoEllipsis = true;
                linkLabelFile.Size = new Size(labelWidth, linkLabelFile.Height);
            }
            else if (labelFile.Visible)
            {
                labelFile.AutoSize = false;
                labelFile.AutoEllipsis = true;
                labelFile.Size = new Size(labelWidth, labelFile.Height);
            }
        }

        private bool HideActionButton()
        {
            // True only when all three actions are hidden.
            return HideOpen && HideUpload && HideDiscard;
        }

        private void SetImages()
        {
            this.buttonAction.Image = GetImage(EWorkImages.ContextMenu);
            this.toolStripMenuItemOpen.Image = GetImage(EWorkImages.Edit);
            this.toolStripMenuItemUpload.Image = GetImage(EWorkImages.Checkout);
            this.toolStripMenuItemDiscard.Image = GetImage(EWorkImages.Delete);
            this.toolStripMenuItemUnlock.Image = GetImage(EWorkImages.Checkout);
        }

        #endregion

        #region Public Methods

        public void SetDescription(string description)
        {
            this.linkLabelFile.Text = description;
            int descriptionLen = description.Length;
            // The whole text becomes one link that carries the Link value current at this call.
            this.linkLabelFile.Links.Add(0, descriptionLen).LinkData = Link;
            this.labelFile.Text = description;
        }

        public void SetTooltip(string tooltip)
        {
            TooltipText = tooltip;
        }

        public void SetFileIcon(string filePath)
        {
            this.pictureBoxFile.Image = GetShellIcon(filePath);
        }

        public void DisableControl()
        {
            pictureBoxFile.Enabled = false;
            linkLabelFile.Enabled = false;
            labelFile.Enabled = false;
            // Disabling hides the action button whatever the Hide flags say.
            buttonAction.Visible = false;
        }

        public void EnableControl()
        {
            pictureBoxFile.Enabled = true;
            linkLabelFile.Enabled = true;
            labelFile.Enabled = true;

            // Re-enabling shows the action button again only if at least one action is still
            // allowed.
            if (!HideActionButton())
            {
                buttonAction.Visible = true;
            }
        }
        
        #endregion
    }
}

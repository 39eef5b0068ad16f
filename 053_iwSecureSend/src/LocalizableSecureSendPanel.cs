/*
 * A two-tab panel. The Attachments tab shows the item list and the Settings tab shows the settings
 * control, and a bar under each tab button marks the active one. Derived classes fill and search
 * the list through the protected Add, Remove and GetListItemControlsWithID methods, and reach the
 * settings through the protected property. The Attachments tab is selected when the list control
 * loads, and keyboard shortcuts switch between the tabs.
 */
using System;
using System.Windows.Forms;

namespace iwSecureSend
{
    public partial class LocalizableSecureSendPanel : UserControl
    {
        public LocalizableSecureSendPanel() : base()
        {
            daldaTia.Utilities.FormUtils.InitializeComponent(Properties.Resources.Culture, () => InitializeComponent());
        }

        protected void Add(Control control)
        {
            this.localizableSecureSendItemListControl.AddControl(control);
        }

        protected void Remove(string key)
        {
            this.localizableSecureSendItemListControl.RemoveControl(key);
            // When the last item is removed, focus moves to the Attachments button so it does not
            // stay on a removed control.
            if (this.localizableSecureSendItemListControl.Count == 0)
            {
                this.buttonAttachments.Focus();
            }
        }

        protected Control[] GetListItemControlsWithID(string key)
        {
            return this.localizableSecureSendItemListControl.GetControlsWithID(key);
        }

        private void SelectAttachments()
        {
            // ProcessCmdKey uses panelAttachmentsBar.Visible to decide which tab is active, so
            // both Select methods must keep the bars and content panes in step.
            this.panelAttachmentsBar.Visible = true;
            this.panelSettingsBar.Visible = false;
            this.localizableSecureSendItemListControl.Visible = true;
            this.localizableSecureAttachmentSettingsControl.Visible = false;
        }

        private void SelectSettings()
        {
            this.panelAttachmentsBar.Visible = false;
            this.panelSettingsBar.Visible = true;
            this.localizableSecureSendItemListControl.Visible = false;
            this.localizableSecureAttachmentSettingsControl.Visible = true;
        }

        private void buttonlAttachments_Click(object sender, EventArgs e)
        {
            this.SelectAttachments();
            // Focus moves into the list only if it has items; otherwise it stays on the button.
            if (this.localizableSecureSendItemListControl.Count > 0)
            {
                this.localizableSecureSendItemListControl.Focus();
            }
        }

        private void buttonSettings_Click(object sender, EventArgs e)
        {
            this.SelectSettings();
            this.localizableSecureAttachmentSettingsControl.Focus();
        }

        /// <summary>
        /// This handler is attached to the item list control's Load event, not to this panel's.
        /// </summary>
        private void LocalizableSecureSendPanel_Load(object sender, EventArgs e)
        {
            this.SelectAttachments();
        }

        protected LocalizableSecureAttachmentSettingsControl LocalizableSecureAttachmentSettingsControl
        {
            get
            {
                return this.localizableSecureAttachmentSettingsControl;
            }
        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
            
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // These flag combinations equal Ctrl+PageUp, Ctrl+PageDown and Ctrl+Tab. Each of them
            // toggles to the other tab, whatever its direction.
            if (keyData == (Keys.Control | Keys.LButton | Keys.Space) ||
                keyData == (Keys.Control | Keys.RButton | Keys.Space)  ||
                keyData == (Keys.Control | Keys.LButton | Keys.Back))
            {
                if (panelAttachmentsBar.Visible)
                {
                    buttonSettings_Click(buttonSettings, null);
                }
                else
                {
                    buttonlAttachments_Click(buttonAttachments, null);
                    // Showing an empty list puts focus back on the Attachments button so keyboard
                    // focus stays visible.
                    if (this.localizableSecureSendItemListControl.Count == 0)
                    {
                        buttonAttachments.Focus();
                    }
                }
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// A button that always reports ShowFocusCues as true, so its focus rectangle is drawn even
        /// when keyboard cues are otherwise hidden.
        /// </summary>
        private class CustomButton : Button
        {
            protected override bool ShowFocusCues
            {
                get
                {
                    return true;
                }
            }
        }
    }
}

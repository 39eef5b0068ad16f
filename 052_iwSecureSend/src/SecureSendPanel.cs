using System;
using System.Linq;

namespace iwSecureSend
{
    /// <summary>
    /// The secure send panel: the attachment rows and the settings tab of
    /// <see cref="LocalizableSecureSendPanel"/> behind the <see cref="IiwSecureSendPanel"/> contract.
    /// </summary>
    public class SecureSendPanel : LocalizableSecureSendPanel, IiwSecureSendPanel
    {
        private readonly SendSecurePanelPresenter presenter = new SendSecurePanelPresenter();

        public SecureSendPanel()
        {
            var settings = LocalizableSecureAttachmentSettingsControl;
            settings.NeedDaysString += (object sender, DateTime picked, ref string daysString) => daysString = SendSecurePanelPresenter.GetDaysString(picked);
            settings.ExpirationDateChanged += sender => OnExpirationDateChanged?.Invoke(this, ExpirationDate);
            settings.AllowSharingCheckedChanged += sender => OnAllowSharingChanged?.Invoke(this, AllowSharing);
        }

        public event RemoveAttachmentEvent OnAttachmentRemove;
        public event ExpirationSettingChangeEvent OnExpirationSettingChanged;
        public event ExpirationDateChangeEvent OnExpirationDateChanged;
        public event AllowSharingSettingChangeEvent OnAllowSharingChanged;
        public event TryAgainEvent OnTryAgain;
        public event FileClickedEvent OnFileClicked;
        public event CopyLinkEvent OnCopyLink;

        public DateTime ExpirationDate
        {
            get { return LocalizableSecureAttachmentSettingsControl.ExpirationDate; }
            set { LocalizableSecureAttachmentSettingsControl.ExpirationDate = value; }
        }

        public bool AllowSharing
        {
            get { return LocalizableSecureAttachmentSettingsControl.AllowSharingSetting; }
            set { LocalizableSecureAttachmentSettingsControl.AllowSharingSetting = value; }
        }

        public bool AllowAddWatermark
        {
            get { return LocalizableSecureAttachmentSettingsControl.AllowAddWatermark; }
            set { LocalizableSecureAttachmentSettingsControl.AllowAddWatermark = value; }
        }

        public long MaxShareExpiryTime
        {
            get { return LocalizableSecureAttachmentSettingsControl.MaxShareExpiryTime; }
            set { LocalizableSecureAttachmentSettingsControl.MaxShareExpiryTime = value; }
        }

        public bool AddWatermark => LocalizableSecureAttachmentSettingsControl.AddWatermark;

        /// <summary>
        /// Adds a pending row for the id; an id already listed gets its row back to pending.
        /// </summary>
        public void AddAttachment(string id, string fileName, long fileSize)
        {
            var item = Find(id);
            if (item == null)
            {
                item = new SecureSendItemControl(id, fileName, SendSecurePanelPresenter.DeriveFileSizeString(fileSize), presenter.SelectIconForFile(fileName));
                item.RemoveAttachment += (sender, key) => OnAttachmentRemove?.Invoke(this, key);
                item.TryAgain += (sender, key) => OnTryAgain?.Invoke(this, key);
                item.FileClicked += (sender, key) => OnFileClicked?.Invoke(this, key);
                item.CopyLink += (sender, key) => OnCopyLink?.Invoke(this, key);
                Add(item);
            }
            item.Pending();
        }

        public void RemoveAttachment(string id) => Remove(id);

        public void UpdateProgress(string id, int percentProgress) => Find(id)?.SetProgress(percentProgress);

        public void Uploaded(string id) => Find(id)?.Uploaded();

        public void Failed(string id) => Find(id)?.Failed();

        public void Pending(string id) => Find(id)?.Pending();

        private SecureSendItemControl Find(string id) => GetListItemControlsWithID(id).OfType<SecureSendItemControl>().FirstOrDefault();

        /// <summary>
        /// One attachment row, keyed by the attachment's id.
        /// </summary>
        private class SecureSendItemControl : LocalizableSecureSendItemControl
        {
            public SecureSendItemControl(string id, string fileName, string fileSize, System.Drawing.Icon icon)
            {
                Key = id;
                FileName = fileName;
                FileSize(fileSize);
                FileIcon(icon);
            }

            public void SetProgress(int value) { Progress(value); ShowStatus("blueBoxBar"); }

            public new void Uploaded() { base.Uploaded(); ShowStatus("panelUploaded"); }

            public new void Failed() { base.Failed(); ShowStatus("panelFail"); }

            public new void Pending() { base.Pending(); ShowStatus("panelPending"); }

            /// <summary>
            /// The four status views share the status cell. Mono's table layout gives hidden
            /// controls cells too, pushing the others out of the row, so only the shown one stays
            /// in the table (the others are kept aside).
            /// </summary>
            private void ShowStatus(string name)
            {
                var table = (System.Windows.Forms.TableLayoutPanel)Controls[0];
                foreach (var status in statusViews ?? (statusViews = new[] { "blueBoxBar", "panelUploaded", "panelFail", "panelPending" }.Select(n => table.Controls[n]).ToArray()))
                {
                    table.Controls.Remove(status);
                }
                table.Controls.Add(statusViews.First(c => c.Name == name), 2, 1);
            }

            private System.Windows.Forms.Control[] statusViews;
        }
    }
}

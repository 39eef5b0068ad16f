/*
 * Defines the contract between an attachment panel and the code driving it. Callers push
 * attachments and per-attachment upload states into the panel under a string id, and read or set
 * the expiration, watermark and sharing options. They also subscribe to events that the panel
 * raises back with that same id or with the newly chosen setting.
 */
using System;
using System.Windows.Forms;
using daldaTia.Common.Properties;

namespace iwSecureSend
{
    /// <summary>
    /// Represents a notification that the removed document is triggered.
    /// </summary>
    /// <param name="sender">The object that triggers the event.</param>
    /// <param name="id">The id of the attachment.</param>
    public delegate void RemoveAttachmentEvent(object sender, string id);

    /// <summary>
    /// Each handler receives the sender plus either the new setting value or the string id of the
    /// attachment the user acted on.
    /// </summary>
    public delegate void ExpirationSettingChangeEvent(object sender, SendSecureAttachmentExpirationDurations expirationDuration);
    public delegate void ExpirationDateChangeEvent(object sender, DateTime expirationDate);
    public delegate void AllowSharingSettingChangeEvent(object sender, bool allowSharing);
    public delegate void TryAgainEvent(object sender, string id);
    public delegate void FileClickedEvent(object sender, string id);
    public delegate void CopyLinkEvent(object sender, string id);

    public interface IiwSecureSendPanel
    {
        /// <summary>
        /// The id passed here is the key that the other attachment methods and events use to refer
        /// to this attachment.
        /// </summary>
        void AddAttachment(string id, string fileName, long fileSize);
        void RemoveAttachment(string id);
        void UpdateProgress(string id, int percentProgress);
        void Uploaded(string id);
        void Failed(string id);
        void Pending(string id);

        DateTime ExpirationDate { get; set; }
        bool AllowAddWatermark { get; set; }
        long MaxShareExpiryTime { get; set; }
        bool AddWatermark { get; }
        bool AllowSharing { get; }

        event RemoveAttachmentEvent OnAttachmentRemove;
        event ExpirationSettingChangeEvent OnExpirationSettingChanged;
        event ExpirationDateChangeEvent OnExpirationDateChanged;
        event AllowSharingSettingChangeEvent OnAllowSharingChanged;
        event TryAgainEvent OnTryAgain;
        event FileClickedEvent OnFileClicked;
        event CopyLinkEvent OnCopyLink;
    }

    /// <summary>
    /// Represents the number of days that can pass before an item expires.
    /// </summary>
    public enum SendSecureAttachmentExpirationDurations
    {
        /// <summary>
        /// The values are consecutive integers from 0 through 6 in declaration order, so reordering
        /// the members changes their numeric values.
        /// </summary>
        OneWeek = 0,
        TwoWeeks,
        ThirtyDays,
        SixtyDays,
        NinetyDays,
        OneEightyDays,
        OneYear
    }
}

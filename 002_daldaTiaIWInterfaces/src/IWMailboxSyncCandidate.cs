using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// An e-mail that is a candidate for mailbox sync, identified by message ID and document ID.
    /// </summary>
    public interface IWMailboxSyncCandidate
    {
        /// <summary>
        /// Email's InternetMessageID
        /// </summary>
        string MsgId { get; set; }

        /// <summary>
        /// Document ID
        /// </summary>
        string DocId { get; set; }

        /// <summary>
        /// Email subject
        /// </summary>
        string Subject { get; set; }

        /// <summary>
        /// Email recipients
        /// </summary>
        IWEmailAddress[] Recipients { get; set; }

        /// <summary>
        /// Filner UTC
        /// </summary>
        DateTime FilingDate { get; set; }
    }
}

using System;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Document-specific event to hold the event argument.
    /// </summary>
    public class WDocumentEventArgs : WEventArgs
    {
        /// <summary>
        /// The DocumentProfile of the document being acted upon.
        /// </summary>
        public IWDocumentProfile DocumentProfile { get; set; }
    }

    /// <summary>
    /// Adds no members; the type alone marks the event as an email one.
    /// </summary>
    public class WEmailEventArgs : WDocumentEventArgs
    {
    }

    /// <summary>
    /// Derives from WEventArgs directly, so it has no single DocumentProfile, only the two being
    /// compared.
    /// </summary>
    public class WDocumentCompareEventArgs : WEventArgs
    {
        public IWDocumentProfile OriginalDocumentProfile { get; set; }

        public IWDocumentProfile RevisedDocumentProfile { get; set; }
    }

    public class WOfficeBeforeSaveEventArgs : WOfficeEventArgs
    {
        /// <summary>
        /// Held as an int rather than a bool, so its value is passed through as given.
        /// </summary>
        public int SaveAsUI { get; set; }
    }

    public class WEventArgs : EventArgs
    {
        /// <summary>
        /// Explicitly starts every event as not cancelled.
        /// </summary>
        public WEventArgs()
        {
            Cancel = false;
        }

        /// <summary>
        /// Indicates whether or not the event has cancelled.
        /// </summary>
        public bool Cancel { get; protected set; }
        /// <summary>
        /// Cancellation is one-way: there is no public member that sets Cancel back to false once a
        /// handler calls this.
        /// </summary>
        public void SetCancel()
        {
            Cancel = true;
        }

        /// <summary>
        /// Whether we are operating in Server or Desktop mode.
        /// </summary>
        public string ServerName { get; set; }
    }
}

using System;

using daldaTia.IWInterfaces;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinExtension
{


    /// <summary>
    /// this event argument is transparent to ExecuteLinksXXX from WLinksToFilesView
    /// </summary>
    public class WOleLinkActionEventArgs : EventArgs
    {
        /// <summary>
        /// Plain data holders passed between the links view and the commands; every property can be
        /// null or default unless the sender sets it.
        /// </summary>
        public IWOleLink OleLink { get; set; }

        public bool RequestSyncOnDrive { get; set; }

        public bool RequestRefresh { get; set; }
    }

    /// <summary>
    /// this event argument is transparent to ExecuteLinksXXX from WLinksToFilesView
    /// </summary>
    public class WOleLinksActionEventArgs : EventArgs
    {
        public IWOleLink[] OleLinks { get; set; }

        public bool RequestSyncOnDrive { get; set; }

        public bool RequestRefresh { get; set; }
    }

    /// <summary>
    /// this event argument is transparent to ExectueLinkXXX from WLinksToFilesView
    /// </summary>
    public class WOleLinkInstanceActionEventArgs : WOleLinkActionEventArgs
    {
        /// <summary>
        /// Set when the action targets a single instance of a link rather than every instance of
        /// the source.
        /// </summary>
        public string LinkId { get; set; }
    }

    /// <summary>
    /// this event argument is transparent to ChangeLinkXXX from WLinksToFilesView
    /// </summary>
    public class WOleLinkChangeSourceEventArgs : WOleLinkActionEventArgs
    {
        public string NewDriveFilePath { get; set; }
    }

    /// <summary>
    /// this event argument is transparent to ChangeLinkXXX from WLinksToFilesView
    /// </summary>
    public class WOleLinkInstanceChangeSourceEventArgs : WOleLinkChangeSourceEventArgs
    {
        /// <summary>
        /// Identifies the one link instance whose source changes to NewDriveFilePath.
        /// </summary>
        public string LinkId { get; set; }
    }

    /// <summary>
    /// this event argument is transparent to SyncLinkOnDriveXXX from WLinksToFilesView
    /// </summary>
    public class WOleLinkSyncOnDriveEventArgs : EventArgs
    {
        public IWOleLink OleLink { get; set; }

        public string SyncId { get; set; }

        /// <summary>
        /// Set by the handler to report the outcome back to the raiser.
        /// </summary>
        public bool Result { get; set; }
    }

    /// <summary>
    /// this event argument is transparent to SyncLinkOnDriveXXX from WLinksToFilesView
    /// </summary>
    public class WOleLinkSyncOnDriveQueryEventArgs : EventArgs
    {
        public IWOleLink OleLink { get; set; }

        public string SyncId { get; set; }

        public string DriveFilePath { get; set; }

        public bool Result { get; set; }
    }

    //
    // events from WLinksToFilesView
    //

    public class WLinksToFilesViewLinkActionEventArgs : EventArgs
    {
        public EnumOleLinkAction Action { get; set; }

        public string LinkSourceFullName { get; set; }
    }

    public class WLinksToFilesViewLinkInstanceActionEventArgs : WLinksToFilesViewLinkActionEventArgs
    {
        public string LinkId { get; set; }

    }

    /// <summary>
    /// Acts on a whole category of links instead of a single source.
    /// </summary>
    public class WLinksToFilesViewLinksActionEventArgs : EventArgs
    {
        /// <summary>
        /// compatible properties for parsing event args from WLinksToFilesPaneEx
        /// </summary>
        public EnumOleLinkAction Action { get; set; }

        public EnumLinksToFilesLinkCategory LinkCategory { get; set; }
    }


    public class WLinksToFilesViewResetEventArgs : EventArgs
    {
        public IWAddinFile ActiveFile { get; set; }

        public IWOleLink[] Links { get; set; }
    }

    public class WLinksToFilesViewRefreshEventArgs : EventArgs
    {
        public bool RequestRefresh { get; set; }

        public bool RequestSyncOnDrive { get; set; }

        public IWOleLink[] Links { get; set; }

        /// <summary>
        /// A null value means the refresh covers every link in Links.
        /// </summary>
        public string LinkId { get; set; }
    }

}

using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Outlook folder filing settings form.
    /// </summary>
    public interface IfiwEMMFilingFolderForm : IfiwForm
    {
        IWFolder Folder { get; set; } // SelectFolder2 is still present on the server side will be used with EMM 2.0 version (with Identity DB). 
        object MAPIFolder { set; } // outlook interop MAPIFolder object
        // The following values might be set and change over time in edit mode when user can change these settings. 
        Boolean EditMode { get; }
        string FilingLocationFolderAsJson { get; }
        Boolean LeaveMessagesInOutlookAfterFiling { get; }
        Boolean FileMessagesAsPrivate { get; }
        Boolean MapAllSubfolders { get; }
    }
}

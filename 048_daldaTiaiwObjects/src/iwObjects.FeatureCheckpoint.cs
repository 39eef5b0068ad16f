/*
 * Plain result holders for checkpoint events; two of them override ToString, which is what
 * WFeatureCheckpoint.EmitOnComplete writes to the log when it is passed such a result.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    public class WSyncOfflineOnStartupCheckpointResult : IWSyncOfflineOnStartupCheckpointResult
    {
        public bool UploadRequired { get; set; }

        public override string ToString()
        {
            // Produces text such as UploadRequired=True.
            return $"UploadRequired={UploadRequired}";
        }
    }

    public class WSwitchServerCheckpointResult : IWSwitchServerCheckpointResult
    {
        public IWDaldaTiaServer CurrentServer { get; set; }

        public override string ToString()
        {
            // A null CurrentServer yields just the prefix with nothing after it.
            return "CurrentServer=" + CurrentServer?.Display_name;
        }
    }

    public class WorkspaceSearchViewCheckpointResult : IWWorkspaceSearchViewCheckpointResult
    {
        public WorkspaceSearchViewCheckpointResult(IfiwWorkspaceSearchForm view, IWPropertiesChooser fieldChooser)
        {
            // Both values are fixed here; the private setters stop later changes from outside the
            // class.
            View = view;
            FieldChooser = fieldChooser;
        }

        public IfiwWorkspaceSearchForm View { get; private set; }
        public IWPropertiesChooser FieldChooser { get; private set; }
    }

    public class EmailFilingCheckpointResult : IWEmailFilingCheckpointResult
    {
        public int FiledEmailCount { get; set; }
        public int FilingRequestCount { get; set; }
    }

    /// <summary>
    /// Settable values only; they stay 0 or null until assigned.
    /// </summary>
    public class WFormReturnResults : IWFormReturnResults
    {
        public int SelectedActionID { get; set; }
        public IWObjects SelectedWObjects { get; set; }
        public string SelectedObjectsAsJson { get; set; }
        public IWObject ParentObject { get; set; }
        public string SelectedFileParentID { get; set; }
        public string SelectedServerName { get; set; }
        public string OutputParamsAsJson { get; set; }
        public string SavedFileName { get; set; }
        public int SelectedFilterIndex { get; set; }
    }

    public class WIWBackstageCheckpointResult : IWBackstageCheckpointResult
    {
        public IWObjects ReturnedObjects { get; set; }
    }
}

using System;

namespace dalveMexObjects
{
    /// <summary>The bits of a filing task's FilingOptions (FILING_REQUEST.FilingOptions; 32 is the tracker-task bit the databases query).</summary>
    [Flags]
    public enum eFilingTaskOption
    {
        NONE = 0,
        DELETE = 1,
        PRIVATE = 2,
        PRINT = 4,
        APPROVE = 8,
        DOCKET = 16,
        CREATE_TASK = 32,
        RENAME = 64
    }
}

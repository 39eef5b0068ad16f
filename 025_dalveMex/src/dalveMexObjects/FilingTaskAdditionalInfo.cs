using System;

namespace dalveMexObjects
{
    /// <summary>What a queued filing task needs from its caller beyond the task row: the mail store's kind and window.</summary>
    public interface IFilingTaskAdditionalInfo
    {
        int StoreType { get; set; }
        bool IsArchivedMailbox { get; set; }
        IntPtr Handle { get; set; }
        bool IsExchangeOnline { get; set; }
    }

    public class FilingTaskAdditionalInfo : IFilingTaskAdditionalInfo
    {
        public int StoreType { get; set; } = 1;
        public bool IsArchivedMailbox { get; set; }
        public IntPtr Handle { get; set; } = IntPtr.Zero;
        public bool IsExchangeOnline { get; set; }
    }
}

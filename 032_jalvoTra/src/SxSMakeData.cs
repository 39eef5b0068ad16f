/*
 * Carries a process id and a work location, serialized as process_id and work_location;
 * WRunningApp copies both into a running-app record.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace jalvoTra
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [DataContract]
    public class SxSMakeData
    {
        [DataMember(Name = "process_id")]
        public int ProcessId
        {
            get;
            set;
        }

        [DataMember(Name = "work_location")]
        public string WorkLocation
        {
            get;
            set;
        }
    }
}

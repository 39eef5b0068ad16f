/*
 * Data contract holding the sync state string from a sync status response.
 */
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [DataContract]
    public class DriveSyncState
    {
        [DataMember( Name = "state" )]
        public string State
        {
            get;
            set;
        }
    }
}

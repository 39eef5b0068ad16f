/*
 * Reads the features object of a drive/api response and gives callers a plain bool that is false
 * whenever the JSON flag is absent or null.
 */
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [DataContract]
    public class DriveApiFeatures
    {
        [DataMember( Name = "sync_single_document" )]
        public bool? SyncSingleDocumentBool
        {
            get;
            set;
        }

        [IgnoreDataMember]
        public bool SyncSingleDocument
        {
            get;
            set;
        }

        [OnDeserialized]
        private void OnDeserialized( StreamingContext ctx )
        {
            // Runs after deserialization. A missing or null sync_single_document becomes false,
            // and only an explicit true becomes true.
            SyncSingleDocument = SyncSingleDocumentBool.HasValue && SyncSingleDocumentBool.Value;
        }
    }
}

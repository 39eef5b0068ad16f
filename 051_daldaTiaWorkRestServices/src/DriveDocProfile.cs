/*
 * Data contract for one document as the local drive service reports it: name, size, hash, local
 * state flags, local paths, the server URL and the server's own profile. The two dates arrive as
 * strings in protected members. After deserialization they are converted into the public DateTime
 * properties, which are not serialized themselves. WDriveDocumentSyncStatus returns an array of
 * these.
 */
using System;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [DataContract]
    public class DriveDocProfile
    {
        [DataMember( Name = "name" )]
        public string Name
        {
            get;
            set;
        }

        [DataMember( Name = "size" )]
        public long Size
        {
            get;
            set;
        }

        [DataMember( Name = "hash" )]
        public string Hash
        {
            get;
            set;
        }

        /// <summary>
        /// Protected, so callers never see the raw text. Only the OnDeserialized callback reads it
        /// to fill CreatedDate.
        /// </summary>
        [DataMember( Name = "created_date" )]
        protected string JsonCreatedDate
        {
            get;
            set;
        }

        /// <summary>
        /// Holds whatever WRestJsonConvert.DeserializeDateTime makes of the created_date string. If
        /// the contract is serialized again, it is not written back.
        /// </summary>
        [IgnoreDataMember]
        public DateTime CreatedDate
        {
            get;
            set;
        }

        [DataMember( Name = "modified_date" )]
        protected string JsonModifiedDate
        {
            get;
            set;
        }

        [IgnoreDataMember]
        public DateTime ModifiedDate
        {
            get;
            set;
        }

        [DataMember( Name = "updated" )]
        public bool Updated
        {
            get;
            set;
        }

        [DataMember( Name = "server_updated" )]
        public bool ServerUpdated
        {
            get;
            set;
        }

        [DataMember( Name = "in_use" )]
        public bool InUse
        {
            get;
            set;
        }

        [DataMember( Name = "is_checked_out_locally" )]
        public bool CheckedOutLocally
        {
            get;
            set;
        }

        [DataMember( Name = "downloaded" )]
        public bool Downloaded
        {
            get;
            set;
        }

        [DataMember( Name = "overlay_status" )]
        public string OverlayStatus
        {
            get;
            set;
        }

        [DataMember( Name = "paths" )]
        public string[] Paths
        {
            get;
            set;
        }

        [DataMember( Name = "server" )]
        public string ServerUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as DriveServerMetaData, so the server's document profile fields and its
        /// checkout_info are read in one pass.
        /// </summary>
        [DataMember( Name = "server_metadata" )]
        public DriveServerMetaData ServerMetaData
        {
            get;
            set;
        }

        [OnDeserialized]
        private void OnDeserialized( StreamingContext ctx )
        {
            // Both dates are converted here and not in setters, because the contract serializer
            // fills members in no guaranteed order and the callback runs only once all are set.
            CreatedDate = WRestJsonConvert.DeserializeDateTime( JsonCreatedDate );
            ModifiedDate = WRestJsonConvert.DeserializeDateTime( JsonModifiedDate );
        }
    }
}

/*
 * Data contract for the body of a drive/api response: version strings, the native root path, and
 * nested capability and feature objects. WDriveApi.Get returns it unwrapped from the data member.
 * Members missing from the JSON stay null.
 */
using System;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    [DataContract]
    public class DriveApiData
    {
        [DataMember( Name = "version" )]
        public string Version
        {
            get;
            set;
        }

        [DataMember( Name = "build_version" )]
        public string BuildVersion
        {
            get;
            set;
        }

        [DataMember( Name = "native_root_path" )]
        public string NativeRootPath
        {
            get;
            set;
        }

        [DataMember( Name = "capabilities" )]
        public DriveApiCapabilities Capabilities
        {
            get;
            set;
        }

        /// <summary>
        /// Deserialized into DriveApiFeatures, whose own callback turns the nullable flag into a
        /// plain bool.
        /// </summary>
        [DataMember( Name = "features" )]
        public DriveApiFeatures Features
        {
            get;
            set;
        }
    }
}

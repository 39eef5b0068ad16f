/*
 * Reads folder details from a local REST service, addressed either by a path query or by namespace
 * and folder ids. Get issues one GET through the base class and returns the deserialized reply,
 * whose only declared field is lib_id.
 */
using daldaTia.IWInterfaces;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    [ExcludeFromCodeCoverage()]
    public class WDriveFolder : WDriveLocalApiBase
    {
        private const string OPERATION = "folders/folder";
        /// <summary>
        /// Filled with the namespace id, then the folder id; for example 3 and 7 give folders/3/7,
        /// and this constructor adds no query parameters.
        /// </summary>
        private const string OPERATION_BY_ID = "folders/{0}/{1}";

        private string Operation { get; set; }

        public WDriveFolder(string path)
        {
            // validate input
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            Operation = OPERATION;
            Query.Add("path", path);
        }

        /// <summary>
        /// Gets specific folder.
        /// </summary>
        public WDriveFolder(int namespaceId, int folderId)
        {
            Operation = string.Format(OPERATION_BY_ID, namespaceId, folderId);
        }

        public GetData Get()
        {
            Log.TraceEnter(LogLevel.DEBUG);
            Stopwatch _Timer = new Stopwatch();
            _Timer.Start();

            GetData _Result = this.Get<GetData>(Operation, Query);

            _Timer.Stop();
            Log.Debug($"performance: {_Timer.ElapsedMilliseconds} ms");
            Log.TraceExit();

            // Null when the return code was not OK or deserialization failed; the base properties
            // then hold the error details.
            return _Result;
        }

        [DataContract]
        public class GetData : IExtensibleDataObject
        {
            [DataMember(Name = "lib_id")]
            public string LibId { get; protected set; }

            /// <summary>
            /// Backing store for ExtensionData, where DataContract serializers keep members this
            /// class does not declare.
            /// </summary>
            System.Runtime.Serialization.ExtensionDataObject _extensionDataObject;
            public System.Runtime.Serialization.ExtensionDataObject ExtensionData
            { get { return _extensionDataObject; } set { _extensionDataObject = value; } }
        }
    }
}

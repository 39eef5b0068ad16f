/*
 * Requests one document from a local REST service, addressed either by a path query or by
 * namespace, folder and document ids, and asks the service to download it into a given folder. Get
 * sends a GET through the base class and returns the download_path field of the JSON reply.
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
    public class WDriveDocument : WDriveLocalApiBase
    {
        private const string OPERATION = "folders/documents/document";
        /// <summary>
        /// Filled with the namespace, folder and document ids in that order; for example 3, 7, 42
        /// gives folders/3/7/documents/42.
        /// </summary>
        private const string OPERATION_BY_ID = "folders/{0}/{1}/documents/{2}";

        private string Operation { get; set; }

        public WDriveDocument(string path)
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
        /// Gets specific document in folder.
        /// </summary>
        public WDriveDocument(int namespaceId, int folderId, int docId)
        {
            Operation = string.Format(OPERATION_BY_ID, namespaceId, folderId, docId);
        }

        public string Get(string downloadFolderPath)
        {
            Log.TraceEnter(LogLevel.DEBUG);
            Stopwatch _Timer = new Stopwatch();
            _Timer.Start();

            // Added on every call, next to the path query when the path constructor was used.
            _ = Query.Add("download_to", downloadFolderPath);

            GetData _Result = this.Get<GetData>(Operation, Query);

            _Timer.Stop();
            Log.Debug($"performance: {_Timer.ElapsedMilliseconds} ms");
            Log.TraceExit();

            // The base Get yields null when the return code is not OK or the reply does not
            // deserialize.
            if (null == _Result)
            {
                return null;
            }

            return _Result.DownloadPath;
        }

        [DataContract]
        public class GetData
        {
            [DataMember(Name = "download_path")]
            public string DownloadPath { get; protected set; }
        }
    }
}

/*
 * Reads settings and document data from a locally running Drive process through its REST
 * endpoints, and asks it to sync documents or change a document's content type. Each operation
 * builds a request object from the ES namespace and gives it the one DriveConnector this instance
 * owns. It sends a Get, Post, Put or Patch, calls PostRequest(agent) right after, and then parses
 * the response into interface types. Drive settings are cached per Drive process id in
 * WDriveSettingsCache, so repeated feature checks do not re-query Drive while the same process
 * keeps running. Only the settings lookup is serialized through _lock; document calls run
 * unsynchronized on the shared connector.
 */
using System;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using ES = daldaTia.Work.RestServices;
using System.Threading.Tasks;

namespace daldaTia.iwObjects
{
    public class WRestDriveAgent : WRestAgentBase, IWRestDriveAgent, IDisposable
    {
        /// <summary>
        /// Settable factory delegate. Assigning another delegate changes what every caller of
        /// CreateInstance receives; the default builds a new WRestDriveAgent.
        /// </summary>
        public static Func<IWRestDriveAgent> CreateInstance { get; set; } = () => { return new WRestDriveAgent(); };

        #region Properties
        /// <summary>
        /// Created once in the constructor from ES.WRestDriveConnector.CreateInstance and shared by
        /// every request object this agent builds.
        /// </summary>
        private IWDriveConnector DriveConnector { get; set; }

        #region Cache
        /// <summary>
        /// Keyed by the Drive process id as a string, so settings cached for one Drive process are
        /// not returned for a later process with a different id.
        /// </summary>
        protected WDriveSettingsCache SettingsCache { get; set; }
        #endregion
        #endregion

        #region Private instances
        /// <summary>
        /// Held only by GetDriveSettings. Two threads, for example the sync property and the
        /// Task.Run variant, cannot both miss the cache and both fetch settings at the same moment.
        /// </summary>
        private readonly object _lock = new object();
        #endregion

        #region ctor
        public WRestDriveAgent()
        {
            DriveConnector = ES.WRestDriveConnector.CreateInstance.Invoke();
            SettingsCache = new WDriveSettingsCache();
        }
        #endregion

        #region Drive Settings
        /// <summary>
        /// Gets the DMS Drive settings.
        /// </summary>
        /// <returns></returns>
        public IWRestDriveSettings GetDriveSettings()
        {
            // With the lock, a second concurrent caller waits and then finds the settings the
            // first caller cached, instead of sending its own request.
            lock (_lock)
            {
                return InternalGetDriveSettings();
            }
        }

        private IWRestDriveSettings InternalGetDriveSettings()
        {
            Log.TraceEnter();

            // When Drive is not running, the result is null and nothing is cached. The OLE linking
            // checks turn that null into false.
            if (!DriveConnector.IsDriveRunning(out int procId))
            {
                Log.TraceExit("drive not running");
                return null;
            }

            // GetCachedSettings returns null for a process id of zero or less, so such an id
            // always falls through to a live request.
            var settings = SettingsCache.GetCachedSettings(procId);
            if (settings != null)
            {
                Log.TraceExit($"return: cached drive settings - {settings.NativeRootPath}");
                return settings;
            }

            var agent = new ES.WDriveApi() { Connector = DriveConnector };
            var data = agent.Get();
            // Every request in this class is followed by PostRequest before its response is used.
            // Succeeded and LastReturnCode are read only after this call.
            PostRequest(agent);
            // Parse can yield null. Only non-null settings are cached, so a failed or unparsable
            // response is retried on the next call.
            settings = WRestDriveSettings.Parse(data);
            if (settings != null)
            {
                Log.Debug("cache returned drive settings");
                SettingsCache.Add(procId, settings);
            }

            Log.TraceExit($"{settings?.NativeRootPath}");
            return settings;
        }
        #endregion

        #region Document
        /// <summary>
        /// Gets an document in Drive.
        /// </summary>
        /// <param name="docDrivePath">the IP path or Drive path of the file</param>
        /// <returns></returns>
        public IWDriveDocument GetDocument(string docDrivePath)
        {
            Log.TraceEnter(docDrivePath ?? "");
            // Rejects empty, drive-letter, UNC and absolute URI paths, and rewrites the rest in
            // place. For example "Folder\Doc.docx" is sent as "/Folder/Doc.docx".
            ValidateDrivePath(ref docDrivePath);

            var agent = new ES.WDriveDocumentProfile() { Connector = DriveConnector };
            var data = agent.Post(docDrivePath);
            PostRequest(agent);

            var doc = WDriveDocument.Parse(data);

            Log.TraceExit(doc?.DocumentProfile?.ID ?? "");
            return doc;
        }

        /// <summary>
        /// Looks up Drive documents by the object's ID. It returns null when the response is null
        /// or empty; otherwise it returns the parsed documents with unparsable entries skipped,
        /// which can leave an empty array.
        /// </summary>
        public IWDriveDocument[] GetDocument(IWObject wObj)
        {
            Log.TraceEnter();

            ValidateDocId(wObj, out string id);
            var agent = new ES.WDriveDocumentProfile(id) { Connector = DriveConnector };
            var data = agent.Get();
            PostRequest(agent);

            IWDriveDocument[] rslt = null;
            if (data != null && data.Length > 0)
            {
                var docs = new System.Collections.Generic.List<IWDriveDocument>();
                foreach (var x in data)
                {
                    var doc = WDriveDocument.Parse(x);
                    if (doc != null)
                        docs.Add(doc);
                }

                rslt = docs.ToArray();
            }

            Log.TraceExit($"{rslt?.Length}");
            return rslt;
        }

        /// <summary>
        /// Takes document offline.
        /// </summary>
        /// <param name="docDrivePath"></param>
        /// <returns></returns>
        public bool TakeOffline(string docDrivePath)
        {
            Log.TraceEnter();

            ValidateDrivePath(ref docDrivePath);
            var agent = new ES.WDriveAvailableOffline() { Connector = DriveConnector };
            var data = agent.Post(docDrivePath);
            PostRequest(agent);

            // The outcome comes from the response's status through the base class
            // ValidateStatusCode, not from Succeeded.
            bool rslt = ValidateStatusCode(data);

            Log.TraceExit($"{rslt}");
            return rslt;
        }

        #region OLE Linking
        /// <summary>
        /// Determines if Integrated OLE linking is supported.
        /// </summary>
        public bool IsIntegratedOleLinkingFeatureSupported
        {
            get
            {
                // Runs synchronously, so the caller blocks on _lock and on any Drive request. It
                // is true only when settings exist and SyncSingleDocument is true; a missing Drive
                // or missing settings gives false.
                var settings = GetDriveSettings();

                return settings?.SyncSingleDocument == true;
            }
        }

        /// <summary>
        /// Determines if Integrated OLE linking is supported.
        /// <para>Use Task version as this returns Drive's sync state.</para>
        /// </summary>
        public async Task<bool> IsIntegratedOleLinkingFeatureSupportedAsync()
        {
            // using Task.Run to avoid UI blocking
            var rslt = await Task.Run(() =>
            {
                // Same check as the property, but run on a thread-pool thread so the awaiting
                // caller is not blocked.
                var settings = GetDriveSettings();

                return settings?.SyncSingleDocument == true;
            });

            Log.Debug($"IsIntegratedOleLinkingFeatureSupportedAsync: returned {rslt}");
            return rslt;
        }

        /// <summary>
        /// Syncs a document to the Drive.
        /// </summary>
        public EnumDriveSyncResultCode SyncDocument(IWDocument wDoc, out string syncId)
        {
            // Syncs without prompting.
            return SyncDocument(wDoc, false, out syncId);
        }

        /// <summary>
        /// Syncs a document to the Drive.
        /// </summary>
        public EnumDriveSyncResultCode SyncDocument(IWDocument wDoc, bool prompt, out string syncId)
        {
            Log.TraceEnter();

            // An ArgumentNullException naming wDoc is thrown when wDoc is null or when any of ID,
            // workspace_id or Database is null or empty.
            if (String.IsNullOrEmpty(wDoc?.ID) || String.IsNullOrEmpty(wDoc.workspace_id) || String.IsNullOrEmpty(wDoc.Database))
                throw new ArgumentNullException(nameof(wDoc));

            // The out parameter is set before the request; the value returned by Put then replaces
            // it, and it is returned even when the sync fails.
            syncId = string.Empty;

            var agent = new ES.WDriveSyncDocument(wDoc.ID) { Connector = DriveConnector };
            syncId = agent.Put(wDoc.workspace_id, wDoc.Database, prompt);
            PostRequest(agent);

            var rslt = EnumDriveSyncResultCode.Success;
            // On failure, return code 433 maps to SyncCanceledByUser and any other code maps to
            // SyncFail. For example a failed call with code 500 gives SyncFail.
            if (!Succeeded)
            {
                if (LastReturnCode == 433)
                {
                    rslt = EnumDriveSyncResultCode.SyncCanceledByUser;
                }
                else
                {
                    rslt = EnumDriveSyncResultCode.SyncFail;
                }
            }

            Log.TraceExit($"{rslt}");
            return rslt;
        }

        public bool GetDocumentSyncStatus(string syncId, out IWDriveDocument[] syncedDriveDocs)
        {
            Log.TraceEnter();

            syncedDriveDocs = null;

            // syncedDriveDocs is already null when this throws.
            if (String.IsNullOrEmpty(syncId))
                throw new ArgumentNullException(nameof(syncId));

            var agent = new ES.WDriveDocumentSyncStatus(syncId) { Connector = DriveConnector };
            var data = agent.Get();
            PostRequest(agent);

            // The lifted comparison is false when data or Data is null, so syncedDriveDocs stays
            // null unless at least one entry came back.
            if (data?.Data?.Length > 0)
            {
                var drldocs = new System.Collections.Generic.List<IWDriveDocument>();
                foreach (var x in data.Data)
                {
                    var doc = WDriveDocument.Parse(x);
                    if (doc != null)
                        drldocs.Add(doc);
                }

                syncedDriveDocs = drldocs.ToArray();
            }

            // True only when the reported state equals "syncing" ignoring case. A null response, a
            // missing status or any other state gives false, so false alone does not tell a
            // finished sync from a failed request.
            bool syncing = String.Equals("syncing", data?.Status?.State, StringComparison.OrdinalIgnoreCase);

            Log.TraceExit($"{syncing}");
            return syncing;
        }
        #endregion
        #endregion

        #region Validation
        private void ValidateDrivePath(ref string docDrivePath)
        {
            if (String.IsNullOrEmpty(docDrivePath))
                throw new ArgumentNullException(nameof(docDrivePath));
            // Rejects rooted paths whose root contains a colon, such as "C:\Docs\a.docx". A rooted
            // path without a colon, such as "\Docs\a.docx", passes and is normalized below.
            if (System.IO.Path.IsPathRooted(docDrivePath) && FileUtil.GetPathRoot(docDrivePath).Contains(":"))
                throw new ArgumentOutOfRangeException(nameof(docDrivePath), "full path is not allowed");
            if (docDrivePath.StartsWith(@"\\"))
                throw new ArgumentOutOfRangeException(nameof(docDrivePath), @"UNC path is not allowed");
            if (Uri.IsWellFormedUriString(docDrivePath, UriKind.Absolute))
                throw new ArgumentOutOfRangeException(nameof(docDrivePath), "Uri path is not allowed");
            // Backslashes become forward slashes and a leading slash is added if missing, so
            // "Docs\a.docx" becomes "/Docs/a.docx" and "/Docs/a.docx" is left unchanged.
            docDrivePath = docDrivePath.Replace('\\', '/');
            if (!docDrivePath.StartsWith("/"))
                docDrivePath = docDrivePath.Insert(0, "/");
        }

        /// <summary>
        /// Throws ArgumentNullException when wObj is null and ArgumentOutOfRangeException when its
        /// ID is null or empty; otherwise it hands the ID back through docId.
        /// </summary>
        private void ValidateDocId(IWObject wObj, out string docId)
        {
            if (wObj == null)
                throw new ArgumentNullException(nameof(wObj));
            docId = wObj.ID;
            if (String.IsNullOrEmpty(docId))
                throw new ArgumentOutOfRangeException(nameof(wObj));
        }
        #endregion

        #region IWRestAttributesAgent Members
        /// <summary>
        /// Updates the content type on document.
        /// </summary>
        public bool UpdateDocumentContentType(string docDrivePath, string contentType)
        {
            Log.TraceEnter(docDrivePath ?? "");
            if (String.IsNullOrEmpty(contentType))
                throw new ArgumentNullException(nameof(contentType));

            ValidateDrivePath(ref docDrivePath);
            var agent = new ES.WDriveDocumentProfile() { Connector = DriveConnector };
            // The Patch return value is not used; the result is taken from Succeeded after
            // PostRequest.
            agent.Patch(docDrivePath, contentType);
            PostRequest(agent);
            bool rslt = Succeeded;

            Log.TraceExit($"{rslt}");
            return rslt;
        }

        /// <summary>
        /// Updates the content type on document.
        /// </summary>
        public bool UpdateDocumentContentType(IWObject wObj, string contentType)
        {
            Log.TraceEnter();
            if (String.IsNullOrEmpty(contentType))
                throw new ArgumentNullException(nameof(contentType));

            ValidateDocId(wObj, out string id);
            var agent = new ES.WDriveDocumentProfile(id) { Connector = DriveConnector };
            // Same update as the path overload, but the document is addressed by the object's ID.
            agent.Patch(contentType);
            PostRequest(agent);
            bool rslt = Succeeded;

            Log.TraceExit($"{rslt}");
            return rslt;
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only records that disposal ran; calling Dispose again has no further effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Supporting Class
        /// <summary>
        /// Maps Drive process ids to the settings read from that process, using a string key built
        /// from the id.
        /// </summary>
        public class WDriveSettingsCache : WRestAgentCache<string, IWRestDriveSettings>
        {
            const int DEFAULT_EXPIRE_IN_SECONDS = 300;

            /// <summary>
            /// The base cache is constructed with 300.
            /// </summary>
            public WDriveSettingsCache() : base(300) { }

            /// <summary>
            /// Gets cached drive settings. If retrieved, start/restart the expiration timer.
            /// </summary>
            public IWRestDriveSettings GetCachedSettings(int driveProcId)
            {
                // A non-positive process id gives null without touching the cache.
                if (driveProcId <= 0)
                    return null;

                return Get($"{driveProcId}");
            }

            /// <summary>
            /// Adds drive settings to cache.
            /// </summary>
            public void Add(int driveProcId, IWRestDriveSettings settings)
            {
                // Non-positive ids and null settings are ignored without error, so nothing is
                // stored for them.
                if (driveProcId <= 0 || settings == null)
                    return;

                Add($"{driveProcId}", settings);
            }
        }
        #endregion
    }
}

/*
 * Fetches folder information over the REST connector handed to the base agent. GetFolder issues a
 * folder GET, records the request in the shared status cache and converts the response.
 * CanAddCustomFolders asks whether custom folders may be added and turns every failure into a null
 * answer. Instances come from the replaceable CreateInstance factory, and disposal only marks the
 * object as disposed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;

namespace daldaTia.iwObjects
{
    public class WRestFolderAgent : WRestOnlineAgentBase, IWRestFolderAgent, IDisposable
    {
        /// <summary>
        /// Callers can reassign this delegate to supply a different IWRestFolderAgent for a given
        /// connector.
        /// </summary>
        public static Func<IWRestConnector, IWRestFolderAgent> CreateInstance { get; set; } = (c) => new WRestFolderAgent(c);

        public WRestFolderAgent(IWRestConnector c) : base(c)
        {
        }

        #region IWRestFolderAgent implementation

        public IWFolder GetFolder(string database, string id)
        {
            Log.TraceEnter();

            var request = new WRestFolder(database, id) { Connector = RestConnector };
            var response = request.Get();

            // The request is recorded only after Get returns. If Get throws, nothing is cached and
            // the exception reaches the caller.
            StatusCache.AddOrUpdate(request);

            Log.TraceExit();
            return WRestConvert.ToWFolder(response);
        }

        public bool? CanAddCustomFolders(string database, string id, bool checkFlexibleFolders)
        {
            Log.TraceEnter();

            WRestAddCustomFoldersOperation inner = null;
            bool? canMapAllSubfolders;

            canMapAllSubfolders = null;

            try
            {
                inner = new WRestAddCustomFoldersOperation(database, id, checkFlexibleFolders) { Connector = RestConnector };

                // Any exception here, whether from the request itself or from reading Items,
                // leaves the result null instead of propagating.
                canMapAllSubfolders = inner.Get().Items.AddCustomFolders;
            }
            catch (Exception ex)
            {
                // A 200 return code means the call itself succeeded, so the failure came from
                // reading the flag out of the response. That case is logged only as a warning.
                if (inner != null && inner.LastReturnCode == 200)
                {
                    Log.PublishException(ExceptionType.WARNING, ex, $"The flag indicating whether or not the user is allowed to add custom folders was not present.");
                }
                else
                {
                    Log.PublishException(ExceptionType.ERROR, ex, $"There was a failure to retrieve a flag indicating whether or not the user is allowed to add custom folders.");
                }
            }

            Log.TraceExit($"canMapAllSubfolders = {canMapAllSubfolders}");
            return canMapAllSubfolders;
        }

        #endregion

        #region IDispose implementation

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

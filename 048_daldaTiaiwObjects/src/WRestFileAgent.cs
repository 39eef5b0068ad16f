/*
 * Downloads a file from an absolute URL to a local path through the REST connector passed in at
 * construction. Before the request it makes sure the target folder exists and clears attributes on
 * a file already at that path. The result is the agent's Succeeded flag after PostRequest.
 */
using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using ES = daldaTia.Work.RestServices;

namespace daldaTia.iwObjects
{
    public class WRestFileAgent : WRestOnlineAgentBase, IWRestFileAgent, IDisposable
    {
        public static Func<IWRestConnector, IWRestFileAgent> CreateInstance { get; set; } = (c) => { return new WRestFileAgent(c); };

        #region ctor
        public WRestFileAgent(IWRestConnector c) : base(c) { }
        #endregion

        #region Public Methods
        /// <summary>
        /// Downloads a file from DMS.
        /// </summary>
        public bool DownloadFile(string fileUrl, string localFilePath)
        {
            Log.TraceEnter();

            bool rslt = false;
            // Relative or malformed URLs throw before any local change is made.
            if (!Uri.IsWellFormedUriString(fileUrl, UriKind.Absolute))
                throw new ArgumentOutOfRangeException(nameof(fileUrl));
            var folder = Path.GetDirectoryName(localFilePath);
            // A missing folder is created. The attribute reset runs only when the folder already
            // existed, because a new folder cannot hold the file yet.
            if (!IWorkDirectory.Exists(folder))
            {
                IWorkDirectory.CreateDirectory(folder);
            }
            else if (IWorkFile.Exists(localFilePath))
            {
                // Resets a read-only or hidden file to normal attributes before the download
                // writes to that path.
                IWorkFile.SetAttributes(localFilePath, FileAttributes.Normal);
            }

            var agent = new ES.WRestFileDownload() { Connector = RestConnector };
            agent.Get(fileUrl, localFilePath);
            PostRequest(agent);
            
            rslt = Succeeded;
            Log.TraceExit($"{rslt}");
            return rslt;
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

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
    }
}

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// gets document to a file
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestDocumentDownload : WRestApiBase
    {
        #region constructors

        /// <summary>
        /// initializes a new instance of WRestDocumentDownload
        /// </summary>
        /// <param name="library"></param>
        /// <param name="docId"></param>
        public WRestDocumentDownload(string library, string docId)
        {
            Operation = string.Format(OperationString, library, docId);
        }
        #endregion

        #region private properties
        private string Operation { get; set; }
        #endregion

        #region public methods

        /// <summary>
        /// loads data from daldatia work and saves in local file
        /// </summary>
        /// <param name="localFilePath"></param>
        /// <returns></returns>
        public int Get(string localFilePath)
        {
            Log.TraceEnter();
            Stopwatch request = new Stopwatch();
            request.Start();

            // The response body is written to localFilePath instead of being parsed. The return
            // code is the only result, so callers check it before opening the file.
            int returnCode = GetDownload(Operation, localFilePath, Query);
            request.Stop();

            Log.Debug($"performance: {request.ElapsedMilliseconds} ms");
            Log.TraceExit($"{returnCode}");
            return returnCode;
        }
        #endregion

        #region private fields
        /// <summary>
        /// Same document path as WRestDocument, with "/download" appended.
        /// </summary>
        private const string OperationString = "libraries/{0}/documents/{1}/download";
        #endregion
    }
}

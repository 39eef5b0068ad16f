using daldaTia.Utilities;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
  /// <summary>
  /// Representation of the RESTful web service that return all versions given a document id.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class WRestDocumentVersions : WRestApiBase
  {
    // Constants
    const string OPERATION = "libraries/{0}/documents/{1}/versions";

    /// <summary>
    /// Library and document id are formatted into the path without escaping.
    /// </summary>
    public WRestDocumentVersions(string library, string docId)
    {
      Operation = string.Format(OPERATION, library, docId);
    }

    private string Operation { get; set; }

    /// <summary>
    /// Calls the RESTful API and returns the content.
    /// </summary>
    /// <returns>Content element instance.</returns>
    public GetData Get()
    {
      Log.TraceEnter(0);
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      // Listing and uploading share one path; GET lists the versions and the upload posts to the
      // same path.
      var retVal = Get<GetData>(Operation, Query);
      stopWatch.Stop();
      Log.Debug(string.Format("performance: {0} ms", stopWatch.ElapsedMilliseconds), 0);
      Log.TraceExit(string.Format("count: {0}", retVal?.Items?.Length), 0);
      return retVal;
    }

    /// <summary>
    /// Add new version to the document;
    /// </summary>
    /// <param name="profile">The new version profile.</param>
    /// <param name="uploadFilePath">File to upload.</param>
    /// <returns>The response of the server, including warnings.</returns>
    public RetData Post(WRestRequestContracts.CompactNewVersionUploadProfile profile, string uploadFilePath)
    {
      Log.TraceEnter(0);
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      // The file at uploadFilePath is sent together with the serialized profile, and the response
      // is read as RetData.
      var retVal = Upload<WHttpPostRequest, WRestRequestContracts.CompactNewVersionUploadProfile, RetData>(Operation, uploadFilePath, profile);
      stopWatch.Stop();
      Log.Debug(string.Format("performance: {0} ms", stopWatch.ElapsedMilliseconds), 0);
      Log.TraceExit(0);
      return retVal;
    }

    /// <summary>
    /// Add new version to the document;
    /// </summary>
    /// <param name="profile">The new version profile.</param>
    /// <param name="uploadFilePath">File to upload.</param>
    /// <returns>The response of the server, including warnings.</returns>
    public RetData Post(WRestRequestContracts.NewVersionUploadProfile profile, string uploadFilePath)
    {
      Log.TraceEnter(0);
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      var retVal = Upload<WHttpPostRequest, WRestRequestContracts.NewVersionUploadProfile, RetData>(Operation, uploadFilePath, profile);
      stopWatch.Stop();
      Log.Debug(string.Format("performance: {0} ms", stopWatch.ElapsedMilliseconds), 0);
      Log.TraceExit(0);
      return retVal;
    }

    #region Nested classes
    /// <summary>
    /// Data GET-ed following this structure.
    /// </summary>
    [DataContract]
    public class GetData
    {
      /// <summary>
      /// data is a bare array of profiles here, with no results or total_count wrapper.
      /// </summary>
      [DataMember(Name = "data")]
      public WRestResponseContracts.DocProfile[] Items { get; protected set; }
    }

    /// <summary>
    /// Data returned by the upload following this structure.
    /// </summary>
    [DataContract]
    public class RetData
    {
      /// <summary>
      /// The upload returns the single new version's profile under data.
      /// </summary>
      [DataMember(Name = "data")]
      public WRestResponseContracts.DocProfile Profile { get; protected set; }

      /// <summary>
      /// Warnings come back beside a successful result, so callers should check them even when
      /// Profile is set.
      /// </summary>
      [DataMember(Name = "warnings")]
      public WRestResponseContracts.Warning[] Warnings { get; protected set; }
    }
    #endregion
  } // WRestDocumentVersions
}

using daldaTia.Utilities;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
  /// <summary>
  /// Representation of the RESTful web service that provides the documents of the given library.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class WRestDocuments : WRestApiBase
  {
    // Constants
    const string OPERATION = "libraries/{0}/documents";

    /// <summary>
    /// The library name is formatted into the path without escaping.
    /// </summary>
    public WRestDocuments(string library)
    {
      Operation = string.Format(OPERATION, library);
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
      // Query comes from the base class, so any paging or filter set there before this call is
      // sent with the request.
      var retVal = Get<GetData>(Operation, Query);
      stopWatch.Stop();
      Log.Debug(string.Format("performance: {0} ms", stopWatch.ElapsedMilliseconds), 0);
      // The null-conditional chain logs an empty count instead of throwing when the response, data
      // or results is missing.
      Log.TraceExit(string.Format("count: {0}", retVal?.Data?.Items?.Length), 0);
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
      /// The documents sit one level down, under data.results, not directly under data.
      /// </summary>
      [DataMember(Name = "data")]
      public Results Data { get; protected set; }
    }

    /// <summary>
    /// Data GET-ed following this structure.
    /// </summary>
    [DataContract]
    public class Results
    {
      [DataMember(Name = "results")]
      public WRestResponseContracts.DocProfile[] Items { get; protected set; }

      /// <summary>
      /// total_count is the server's total, which may exceed Items.Length when results are paged.
      /// </summary>
      [DataMember(Name = "total_count")]
      public int TotalCount { get; protected set; }
    }
    #endregion
  } // WRestDocuments
}

using daldaTia.Utilities;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
  /// <summary>
  /// Representation of the RESTful web service that provides content types/subtypes/classes/sub-classess for the given library.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class WRestDatabaseCaptions : WRestApiBase
  {
    // Constants
    const string OPERATION = "libraries/{0}/captions";

    /// <summary>
    /// The library name is formatted into the path without escaping.
    /// </summary>
    public WRestDatabaseCaptions(string library)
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
      // One call returns every caption kind for the library; Type tells the kinds apart.
      var retVal = Get<GetData>(Operation, Query);
      stopWatch.Stop();
      // Operation and Query are logged here so that a slow or empty result can be traced to the
      // exact request.
      Log.Debug(string.Format("operation: {0}, query: {1}, performance: {2} ms", Operation, Query, stopWatch.ElapsedMilliseconds), 0);
      // Logs the server's total_count rather than the array length; it is empty when the response
      // is null.
      Log.TraceExit(string.Format("total count: {0}", retVal?.TotalCount), 0);
      return retVal;
    }

    #region Nested classes
    /// <summary>
    /// Data GET-ed following this structure.
    /// </summary>
    [DataContract]
    public class GetData
    {
      [DataMember(Name = "data")]
      public DatabaseCaption[] Items { get; protected set; }

      /// <summary>
      /// total_count is read as an int, so a missing field gives 0.
      /// </summary>
      [DataMember(Name = "total_count")]
      public int TotalCount { get; protected set; }
    }

    /// <summary>
    /// This class holds the information regarding content type, including caption.
    /// </summary>
    [DataContract]
    public class DatabaseCaption
    {
      [DataMember(Name = "database")]
      public string Database { get; protected set; }

      [DataMember(Name = "id")]
      public string ID { get; protected set; }

      [DataMember(Name = "label")]
      public string Label { get; protected set; }

      /// <summary>
      /// Locale is numeric, so the same caption may come back once per locale.
      /// </summary>
      [DataMember(Name = "locale")]
      public int Locale { get; protected set; }

      [DataMember(Name = "num")]
      public int Num { get; protected set; }

      /// <summary>
      /// SSNum is kept separate from Num so that both numbers from the server can be matched.
      /// </summary>
      [DataMember(Name = "ss_num")]
      public int SSNum { get; protected set; }

      [DataMember(Name = "type")]
      public string Type { get; protected set; }
    }
    #endregion
  } // WRestDatabaseCaptions
}

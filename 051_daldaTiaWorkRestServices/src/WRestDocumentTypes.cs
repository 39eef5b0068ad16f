using daldaTia.Utilities;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
  /// <summary>
  /// Representation of the RESTful web service that provides document type and availabilities for the given library.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class WRestDocumentTypes : WRestApiBase
  {
    // Constants
    const string OPERATION = "libraries/{0}/types";

    /// <summary>
    /// The library name is formatted into the path without escaping.
    /// </summary>
    public WRestDocumentTypes(string library)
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
      var retVal = Get<GetData>(Operation, Query);
      stopWatch.Stop();
      // Operation and Query are logged together so that the request can be reproduced.
      Log.Debug(string.Format("operation: {0}, query: {1}, performance: {2} ms", Operation, Query, stopWatch.ElapsedMilliseconds), 0);
      // Logs total_count, which is empty when the response is null.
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
      public DocumentType[] Items { get; protected set; }

      /// <summary>
      /// A missing total_count deserializes as 0.
      /// </summary>
      [DataMember(Name = "total_count")]
      public int TotalCount { get; protected set; }
    }

    /// <summary>
    /// This class holds the information regarding document type, including auto detect and indexable property.
    /// </summary>
    [DataContract]
    public class DocumentType
    {
      /// <summary>
      /// AppExtension and DmsExtension are separate fields from the server and are kept apart.
      /// </summary>
      [DataMember(Name = "app_extension")]
      public string AppExtension { get; protected set; }

      /// <summary>
      /// Booleans missing from the response default to false.
      /// </summary>
      [DataMember(Name = "auto_detect")]
      public bool AutoDetect { get; protected set; }

      [DataMember(Name = "database")]
      public string Database { get; protected set; }

      [DataMember(Name = "description")]
      public string Description { get; protected set; }

      [DataMember(Name = "dms_extension")]
      public string DmsExtension { get; protected set; }

      /// <summary>
      /// Hipaa is the server's hipaa flag, passed through as received.
      /// </summary>
      [DataMember(Name = "hipaa")]
      public bool Hipaa { get; protected set; }

      [DataMember(Name = "id")]
      public string ID { get; protected set; }

      [DataMember(Name = "indexable")]
      public bool Indexable { get; protected set; }
    }
    #endregion
  } // WRestDocumentTypes
}

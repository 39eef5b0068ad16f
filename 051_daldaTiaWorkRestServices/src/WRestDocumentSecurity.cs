using daldaTia.Utilities;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
  /// <summary>
  /// Representation RESTful web service GET security information for the requested document.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class WRestDocumentSecurity : WRestApiBase
  {
    // Constants
    const string OPERATION = "libraries/{0}/documents/{1}/security";

    /// <summary>
    /// Library and document id are formatted into the path without escaping.
    /// </summary>
    public WRestDocumentSecurity(string library, string docId)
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
      // Query is sent as currently set on the base class.
      var retVal = Get<GetData>(Operation, Query);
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
      /// Here data is an array of entries, not an object, which differs from the documents listing.
      /// </summary>
      [DataMember(Name = "data")]
      public DocSecurity[] Items { get; protected set; }

      /// <summary>
      /// The document's default security is a string beside the entries, not one of them.
      /// </summary>
      [DataMember(Name = "default_security")]
      public string DefaultSecurity { get; protected set; }
    }

    /// <summary>
    /// This class holds the information regarding a security entry of the document, including access level.
    /// </summary>
    [DataContract]
    public class DocSecurity
    {
      [DataMember(Name = "id")]
      public string Id { get; protected set; }

      [DataMember(Name = "type")]
      public string Type { get; protected set; }

      /// <summary>
      /// AccessLevel is the server's text form, and Access below is its numeric form; both are kept
      /// as received.
      /// </summary>
      [DataMember(Name = "access_level")]
      public string AccessLevel { get; protected set; }

      /// <summary>
      /// Sid is carried as an opaque string for matching against other responses.
      /// </summary>
      [DataMember(Name = "sid")]
      public string Sid { get; protected set; }

      [DataMember(Name = "name")]
      public string Name { get; protected set; }

      [DataMember(Name = "access")]
      public int Access { get; protected set; }
    }
    #endregion
  } // WRestDocumentSecurity
}

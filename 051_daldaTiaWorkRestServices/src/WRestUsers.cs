using daldaTia.Utilities;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
  /// <summary>
  /// Representation of the RESTful web service that get the details of the given user.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class WRestUser : WRestApiBase
  {
    // Constants
    const string OPERATION = "libraries/{0}/users/{1}";

    /// <summary>
    /// Library and user id are formatted into the path without escaping, so ids with slashes or
    /// spaces change the path.
    /// </summary>
    public WRestUser(string library, string id)
    {
      Operation = string.Format(OPERATION, library, id);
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
      // Returns a single user under data; see WUser for parsing the same shape from raw JSON.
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
      /// A single object here, while WRestUsers returns an array under the same data key.
      /// </summary>
      [DataMember(Name = "data")]
      public WRestResponseContracts.UserDetails Item { get; protected set; }
    }

    #endregion
  } // WRestUser

  /// <summary>
  /// Representation of the RESTful web service that search users for the given library.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class WRestUsers : WRestApiBase
  {
    // Constants
    const string OPERATION = "libraries/{0}/users";

    /// <summary>
    /// The library name is formatted into the path without escaping.
    /// </summary>
    public WRestUsers(string library)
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
      // Any search filter goes through Query; the path itself carries only the library.
      var retVal = Get<GetData>(Operation, Query);
      stopWatch.Stop();
      Log.Debug(string.Format("performance: {0} ms", stopWatch.ElapsedMilliseconds), 0);
      Log.TraceExit(string.Format("count: {0}", retVal?.Items?.Length), 0);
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
      /// The user list is a bare array under data, with no total count.
      /// </summary>
      [DataMember(Name = "data")]
      public WRestResponseContracts.UserDetails[] Items { get; protected set; }
    }

    #endregion
  } // WRestUsers
}

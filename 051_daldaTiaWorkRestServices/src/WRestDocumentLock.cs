/*
 * Locks and unlocks one document through the route libraries/{library}/documents/{docId}/lock,
 * which the constructor fills in once and both calls reuse. Post sends a PostData body, and Delete
 * issues a DELETE on the same route. Each call is timed with a Stopwatch, the milliseconds are
 * logged, and the base class's int result is returned unchanged.
 */
using daldaTia.Utilities;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
  /// <summary>
  /// Representation of a RESTful web service that lock/unlock a document.
  /// </summary>
  [ExcludeFromCodeCoverage]
  public class WRestDocumentLock : WRestApiBase
  {
    // Constants
    const string OPERATION = "libraries/{0}/documents/{1}/lock";

    public WRestDocumentLock(string library, string docId)
    {
      Operation = string.Format(OPERATION, library, docId);
    }

    private string Operation { get; set; }

    /// <summary>
    /// checkoutDueDate defaults to new DateTime(), which is DateTime.MinValue, and is passed on as
    /// a non-null value; only the optional strings default to null.
    /// </summary>
    public int Post(string checkoutPath, string checkoutComment = null, string checkoutLocation = null, DateTime checkoutDueDate = new DateTime())
    {
      Log.TraceEnter(0);
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      var retVal = Post(Operation, new PostData() {
        CheckoutPath = checkoutPath,
        CheckoutComment = checkoutComment,
        CheckoutDueDate = checkoutDueDate,
        CheckoutLocation = checkoutLocation});
      stopWatch.Stop();
      Log.Debug(string.Format("performance: {0} ms", stopWatch.ElapsedMilliseconds), 0);
      Log.TraceExit(0);
      return retVal;
    }

    public int Delete()
    {
      Log.TraceEnter(0);
      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      var retVal = base.Delete(Operation);
      stopWatch.Stop();
      Log.Debug(string.Format("performance: {0} ms", stopWatch.ElapsedMilliseconds), 0);
      Log.TraceExit(0);
      return retVal;
    }

    /// <summary>
    /// Data to be POSTed following this structure.
    /// </summary>
    [DataContract]
    public class PostData
    {
      /// <summary>
      /// This member leaves EmitDefaultValue at its default, unlike the three members below it.
      /// </summary>
      [DataMember(Name = "path")]
      public string CheckoutPath { get; set; }

      [DataMember(Name = "comments", EmitDefaultValue = false)]
      public string CheckoutComment { get; set; }

      [DataMember(Name = "location", EmitDefaultValue = false)]
      public string CheckoutLocation { get; set; }

      /// <summary>
      /// OnSerializing fills this from CheckoutDueDate; because EmitDefaultValue is false, a null
      /// result leaves due_date out of the body.
      /// </summary>
      [DataMember(Name = "due_date", EmitDefaultValue = false)]
      public string due_date { get; set; }

      /// <summary>
      /// Kept out of the payload so that only the string form in due_date is sent.
      /// </summary>
      [IgnoreDataMember]
      public DateTime? CheckoutDueDate { get; set; }

      /// <summary>
      /// Runs just before the object is serialized, so due_date always reflects the current
      /// CheckoutDueDate rather than a stale earlier value.
      /// </summary>
      [OnSerializing]
      private void OnSerializing(StreamingContext ctx)
      {
        due_date = WRestJsonConvert.SerializeDateTime(CheckoutDueDate);
      }
    }
  } //WRestDocumentLock
}

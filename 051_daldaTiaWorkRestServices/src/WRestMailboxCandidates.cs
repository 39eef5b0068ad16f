/*
 * Searches a library for emails that are candidates for mailbox sync. Post sends the caller's
 * request to the library's mailbox-sync/emails/search path and returns the response wrapper, which
 * holds the candidate array and an overflow flag.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestMailboxCandidates : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/mailbox-sync/emails/search";
		private string Operation { get; set; }

		public WRestMailboxCandidates(string library)
		{
			// For example, library "WORK" gives "libraries/WORK/mailbox-sync/emails/search".
			Operation = string.Format(OPERATION, library);
		}

		/// <summary>
		/// Post library/mailbox-sync/emails/search
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public PostData Post(WRestRequestContracts.MailboxSyncCandidateRequest input)
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			var retData = Post<WRestRequestContracts.MailboxSyncCandidateRequest, PostData>(Operation, input);
			sw.Stop();

			Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			Log.TraceExit();

			// The whole wrapper is returned, not just the array, so callers can also read
			// Overflow.
			return retData;
		}

		[DataContract]
		public class PostData
		{
			[DataMember(Name = "data")]
			public WRestResponseContracts.MailboxSyncCandidate[] Candidates { get; protected set; }
			[DataMember(Name = "overflow")]
			public bool Overflow { get; protected set; }
		}
	}
}

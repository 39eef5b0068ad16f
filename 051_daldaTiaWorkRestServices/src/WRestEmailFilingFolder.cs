using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage] // Exclude Rest call methods from code coverage counting
	public class WRestEmailFilingFolder : WRestApiBase
	{
		private const string OPERATION = "libraries/{0}/filing-folders/{1}";

		/// <summary>
		/// The sid is formatted into the path, so Put and Delete both target this one folder.
		/// </summary>
		public WRestEmailFilingFolder(string library, long sid)
		{
			Operation = string.Format(OPERATION, library, sid);
		}

		private string Operation { get; set; }

		/// <summary>
		/// update filing folder
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		public int Put(WRestRequestContracts.FilingFolder folder)
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			int retValue = Put(Operation, folder);
			sw.Stop();

			Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			Log.TraceExit();

			return retValue;
		}

		/// <summary>
		/// Delete filing folder
		/// </summary>
		/// <returns></returns>
		public int Delete()
		{
			Log.TraceEnter();

			var sw = new Stopwatch();
			sw.Start();
			// execute rest call
			int retValue = Delete(Operation);
			sw.Stop();

			Log.Debug($@"performance: {sw.ElapsedMilliseconds} ms"); // leave output for performance check

			Log.TraceExit();

			return retValue;
		}
	}
}

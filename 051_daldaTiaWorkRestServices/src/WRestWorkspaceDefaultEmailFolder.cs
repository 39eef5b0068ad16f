/*
 * Fetches one FolderNode from a workspace's default-email-folder route. The constructor builds the
 * route from the library and workspace id. Get returns the unwrapped node, or null when no
 * response object comes back.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestWorkspaceDefaultEmailFolder : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/workspaces/{1}/default-email-folder";

		public WRestWorkspaceDefaultEmailFolder(string library, string id)
		{
			Operation = string.Format(OPERATION, library, id);
		}

		#region Methods

		public WRestResponseContracts.FolderNode Get()
		{
			Log.TraceEnter();

			Stopwatch swatch = new Stopwatch();
			swatch.Start();

			GetData retdata = Get<GetData>(Operation, Query);

			swatch.Stop();

			Log.Debug($"operation: {Operation}, query: {Query}, performance: {swatch.ElapsedMilliseconds} ms");

			// The exit trace carries the folder id, falling back to an empty string so the logger
			// never receives null.
			Log.TraceExit(retdata?.Folder?.Id ?? "");

			if (retdata == null) return null;
			return retdata.Folder;
		}
		#endregion Methods

		[DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public WRestResponseContracts.FolderNode Folder
			{ get; protected set; }
		}
	}
}

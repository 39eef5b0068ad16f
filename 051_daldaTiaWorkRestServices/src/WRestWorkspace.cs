/*
 * Loads one workspace as a FolderNode. The constructor builds the route from the library and
 * workspace id. Get sends it with the inherited Query, logs the route, query and timing, and
 * returns the unwrapped node.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestWorkspace : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/workspaces/{1}";

		public WRestWorkspace(string library, string id)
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

			Log.TraceExit(retdata?.Folder?.Id ?? "");

			// A null response yields null, and a response without "data" also yields null through
			// Folder.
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

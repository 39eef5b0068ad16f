/*
 * Loads a single folder node by library and folder id. The route is built once in the constructor.
 * Get sends it with the inherited Query through the base generic Get, times the call, and returns
 * the unwrapped FolderNode rather than the response wrapper.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestFolder : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/folders/{1}";

		public WRestFolder(string library, string folderId)
		{
			Operation = string.Format(OPERATION, library, folderId);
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

			// Logs the folder id, or an empty string when the response or its data is null.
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

/*
 * Lists the child folder nodes of one workspace. The route is built from the library and workspace
 * id. Get sends it with the inherited Query and returns the wrapper, with the nodes under data and
 * total_count alongside.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestWorkspaceChildren : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/workspaces/{1}/children";

		public WRestWorkspaceChildren(string library, string id)
		{
			Operation = string.Format(OPERATION, library, id);
		}

		#region Methods
		public GetData Get()
		{
			Log.TraceEnter();

			Stopwatch swatch = new Stopwatch();
			swatch.Start();

			GetData retdata = Get<GetData>(Operation, Query);

			swatch.Stop();

			Log.Debug($"operation: {Operation}, query: {Query}, performance: {swatch.ElapsedMilliseconds} ms");
			// Logs Folders.Length, or an empty value when the response or array is null;
			// TotalCount is not logged.
			Log.TraceExit($"{retdata?.Folders?.Length}");

			return retdata;
		}
        #endregion Methods

        [DataContract]
        public class GetData
        {
            [DataMember(Name = "data")]
            public WRestResponseContracts.FolderNode[] Folders
            { get; protected set; }

            [DataMember(Name = "total_count")]
            public int TotalCount
            { get; protected set; }
        }
    }
}

/*
 * Fetches the chain of folder nodes for one folder. The constructor builds the route from the
 * library and folder id. Get sends it with the inherited Query through the base generic Get and
 * logs the route, query and timing.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestFolderPath : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/folders/{1}/path";

		public WRestFolderPath(string library, string folderId)
		{
			Operation = string.Format(OPERATION, library, folderId);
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

			Log.TraceExit();

			return retdata;
		}

        #endregion Methods

        [DataContract]
        public class GetData 
        {
            /// <summary>
            /// The nodes arrive as a FolderNode array under "data", and nothing shown reorders
            /// them.
            /// </summary>
            [DataMember(Name = "data")]
            public WRestResponseContracts.FolderNode[] Path
            { get; protected set; }
        }
    }
}

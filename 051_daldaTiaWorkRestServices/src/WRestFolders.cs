/*
 * Lists folders, either within one library or across all libraries. The constructor chooses the
 * route once. Get sends it with the inherited Query and logs the route, query, timing and item
 * count. It returns the wrapper holding the results and total_count.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestFolders : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/folders";
		private const string OPERATION_ALL = "folders";

        public WRestFolders(string library)
		{
			// Null, empty or comma-separated input switches to the library-free route: "A,B" gives
			// "folders", while "A" gives "libraries/A/folders"; the list itself is not put in the
			// route.
			if (string.IsNullOrEmpty(library) || library.Contains(','))
            {
				Operation = OPERATION_ALL;
            }
			else
            {
				Operation = string.Format(OPERATION, library);
            }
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
			// A null anywhere along the chain logs an empty count instead of throwing.
			Log.TraceExit($"{retdata?.Results?.Items?.Length}");

			return retdata;
		}
        #endregion Methods

        [DataContract]
		public class GetData
		{
			[DataMember(Name = "data")]
			public Results Results
			{ get; protected set; }

			[DataMember(Name = "total_count")]
			public int TotalCount
			{ get; protected set; }
		}

        [DataContract]
		public class Results
		{
			[DataMember(Name = "results")]
			public WRestResponseContracts.FolderNode[] Items
			{ get; protected set; }
		}
	}
}

/*
 * Fetches a reserved document number and version for one library. The constructor fills the
 * library into the route template. Get passes that route and the inherited Query to the base
 * class's generic Get and logs the elapsed milliseconds. The result comes back still wrapped, so
 * callers read Data.DocumentNumber and Data.Version themselves.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestDocumentsReserve : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/documents/reserve";

		public WRestDocumentsReserve(string library)
		{
			// For library "LIB1" this yields "libraries/LIB1/documents/reserve"; a null library
			// formats as empty, giving "libraries//documents/reserve".
			Operation = string.Format(OPERATION, library);
		}

		#region Methods
		public GetData Get()
		{
			Log.TraceEnter();

			Stopwatch swatch = new Stopwatch();
			swatch.Start();

			GetData retdata = Get<GetData>(Operation, Query);

			swatch.Stop();

			Log.Debug($"performance: {swatch.ElapsedMilliseconds} ms");

			Log.TraceExit();

			return retdata;
		}
        #endregion Methods

        [DataContract]
        public class GetData
        {
            [DataMember(Name = "data")]
            public Result Data
            { get; protected set; }
        }

        [DataContract]
        public class Result
        {
            [DataMember(Name = "document_number")]
            public long DocumentNumber
            { get; protected set; }

            [DataMember(Name = "version")]
            public long Version
            { get; protected set; }
        }
    }
}

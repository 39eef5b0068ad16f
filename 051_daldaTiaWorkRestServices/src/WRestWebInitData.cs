/*
 * Reads start-up settings. The constructor sets the inherited DoNotUseCustomerEndPoint flag and
 * the fixed route. Get passes them with the inherited Query to the base generic Get and logs the
 * route and timing. It returns the inner WebInitData, or null when no response object comes back.
 */
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;
using System.Diagnostics;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Uses URL: /work/api/v2/work/web/startup/init-data
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestWebInitData : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "work/web/startup/init-data";

		public WRestWebInitData() : base()
		{
			// Unlike the other request classes here, this one sets the inherited flag, and it does
			// so in the constructor so the flag is in place before Get runs.
			DoNotUseCustomerEndPoint = true;

			Operation = OPERATION;
		}

		#region Methods

		public WebInitData Get()
		{
			Log.TraceEnter();

			Stopwatch swatch = new Stopwatch();
			swatch.Start();

			GetData retdata = Get<GetData>(Operation, Query);

			swatch.Stop();

			Log.Debug($"operation: {Operation}, query: {Query}, performance: {swatch.ElapsedMilliseconds} ms");

			Log.TraceExit();

			if (retdata == null) return null;
			return retdata.Item;
		}
		#endregion Methods

		[DataContract]
        public class GetData
        {
			[DataMember(Name = "data")]
			public WebInitData Item
			{ get; protected set; }
		}

        [DataContract]
        public class WebInitData
        {
			[DataMember(Name = "app_settings")]
			public WebAppSettings AppSettings
			{ get; protected set; }
		}

        [DataContract]
        public class WebAppSettings
        { 
			/// <summary>
			/// When the member is absent from the JSON, the property keeps its default, false.
			/// </summary>
			[DataMember(Name = "enable_google_tag_manager")]
			public bool EnableGoogleTagManager
			{ get; protected set; }
		}
	}
}

/*
 * Fetches a list of field-name strings for one library. The constructor fills the library into the
 * visible-fields route. Get passes it with the inherited Query to the base generic Get and logs
 * only the elapsed time.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestFormsVisibleFields : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/forms/visible-fields";

		public WRestFormsVisibleFields(string library)
		{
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
        public class GetData : IExtensibleDataObject
        {
            #region IExtensibleDataObject Members
            ExtensionDataObject _extensionDataObject;
            public ExtensionDataObject ExtensionData
            {
                get { return _extensionDataObject; }
                set { _extensionDataObject = value; }
            }
            #endregion IExtensibleDataObject Members

            // List of visible profile field names
            [DataMember(Name = "data")]
            public List<string> Data
            { get; protected set; }
        }
    }
}

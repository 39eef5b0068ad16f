/*
 * Uploads a file into one folder together with a JSON profile. Each public Post overload
 * serializes its own profile type with WRestJsonConvert and passes the result to one private Post.
 * That method hands the route, file path and JSON to the base Upload as a WHttpPostRequest. It
 * returns the created document profile along with any warnings.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;


namespace daldaTia.Work.RestServices
{
	[ExcludeFromCodeCoverage]
	public class WRestFolderDocuments : WRestApiBase
	{
		private string Operation { get; set; }
		private const string OPERATION = "libraries/{0}/folders/{1}/documents";

		public WRestFolderDocuments(string library, string folderId)
		{
			Operation = string.Format(OPERATION, library, folderId);
		}

		#region Methods
		public RetData Post(string uploadFilePath, WRestRequestContracts.NewDocumentUploadProfile profile)
		{
			return Post(uploadFilePath, WRestJsonConvert.ToJsonString(profile));
		}

		public RetData Post(string uploadFilePath, WRestRequestContracts.EmailUploadProfile profile)
		{
			return Post(uploadFilePath, WRestJsonConvert.ToJsonString(profile));
		}

		/// <summary>
		/// Shared by both overloads; only the elapsed time is logged here, not the route or file
		/// path, and if Upload throws neither trace line is written.
		/// </summary>
		private RetData Post(string uploadFilePath, string jsonProfile)
		{
			Log.TraceEnter();

			Stopwatch swatch = new Stopwatch();
			swatch.Start();

			RetData retdata = Upload<WHttpPostRequest, RetData>(Operation, uploadFilePath, jsonProfile);

			swatch.Stop();

			Log.Debug($"performance: {swatch.ElapsedMilliseconds} ms");
			Log.TraceExit();

			return retdata;
		}
        #endregion Methods

        [DataContract]
        public class RetData
        {
            [DataMember(Name = "data")]
            public WRestResponseContracts.DocProfile Profile
            { get; protected set; }

            /// <summary>
            /// Warnings is a separate JSON member from the profile, so callers must check it even
            /// when Profile is present.
            /// </summary>
            [DataMember(Name = "warnings")]
            public WRestResponseContracts.Warning[] Warnings
            { get; protected set; }
        }
    }
}

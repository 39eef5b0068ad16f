/*
 * Lists the extensions registered under a fixed application path, asking for at most 100 items per
 * call, and maps the reply to nested data-contract classes. Get adds the limit to Query and hands
 * the operation path to the base GET helper. That helper adds the token retry loop and returns
 * null when the request or the JSON mapping fails.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace daldaTia.Work.RestServices
{
    /// <summary>implements rest api /apps/{application_id}/extensions</summary>
    [ExcludeFromCodeCoverage]
    public class WRestAppExtensions : WRestApiBase
    {
        private const string OPERATION = "apps/00000000-0000-0000-0000-000000000000/extensions";

		public WRestAppExtensions() :
            base()
        {
            // The constant has no placeholders, so string.Format with no arguments returns it
            // unchanged and every instance uses the same path.
            Operation = string.Format(OPERATION);
        }

		/// <summary>
        /// operatino URI
        /// </summary>
        private string Operation { get; set; }

        public GetData Get()
        {
            // limit=100 is added to Query before each GET; a null result means the call or the
            // parsing failed.
            Query.Add("limit", "100");
            return base.Get<GetData>(Operation, Query);
        }

        #region data contracts
        [DataContract]
        public class GetData
        {
            /// <summary>
            /// Maps the JSON "data" array. The setters are protected, so values come only from
            /// deserialization.
            /// </summary>
            [DataMember(Name = "data")]
            public AppExtentionDetails[] Items { get; protected set; }
        }

        [DataContract]
        public class AppExtensionPublisher
        {
            [DataMember(Name = "name")]
            public string Organization { get; protected set; }

            [DataMember(Name = "url")]
            public string Website { get; protected set; }
        }

        [DataContract]
        public class AppExtensionPackage
        {
            [DataMember(Name = "href")]
            public string Href { get; protected set; }
        }

        [DataContract]
        public class AppExtensionLinks
        {
            [DataMember(Name = "package")]
            public AppExtensionPackage Package { get; protected set; }
        }

        [DataContract]
        public class AppExtentionDetails
        {
            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "name")]
            public string Name { get; protected set; }
            
            [DataMember(Name = "publisher")]
            public AppExtensionPublisher Publisher { get; protected set; }

            /// <summary>
            /// edit_date is kept as raw text; WRestJsonConvert.DeserializeDateTime can turn it into
            /// a DateTime.
            /// </summary>
            [DataMember(Name = "edit_date")]
            public string LastFileUpdatedDate { get; protected set; }

            /// <summary>
            /// The nested _links object is read through AppExtensionLinks, whose package.href gives
            /// the package link.
            /// </summary>
            [DataMember(Name = "_links")]
            public AppExtensionLinks Links { get; protected set; }
        }
        #endregion data contracts
    }
}

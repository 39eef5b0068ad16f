using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// ClientResult - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointClientResultString : IfSharePointClientResultString
    {

        /// <summary>
        /// SharePoint client result string.
        /// </summary>
        private Microsoft.SharePoint.Client.ClientResult<string> ClientResult { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint client result string.</param>
        public SharePointClientResultString(Microsoft.SharePoint.Client.ClientResult<string> o)
        {
            // Stores the pending result; Value stays unset until the context runs the query.
            this.ClientResult = o;
        }

        /// <summary>
        /// SharePoint client result string.
        /// </summary>
        public Microsoft.SharePoint.Client.ClientResult<string> Object
        {
            get
            {
                // Returns the same pending result the request will fill in.
                return this.ClientResult;
            }
        }

        /// <summary>
        /// Gets the value of the client result. The value is only available on return from the execution of the request.
        /// </summary>
        public string Value
        {
            get
            {
                // Read only after the query has run; earlier reads give no server value.
                return this.ClientResult.Value;
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.ClientResult<string>, IfSharePointClientResultString> CreateInstance { get; set; } = (o) => { return new SharePointClientResultString(o); };

    }

}

using daldaTia.Utilities;
using System;
using System.IO;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// ClientResult - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointClientResultStream : IfSharePointClientResultStream
    {

        /// <summary>
        /// SharePoint client result stream.
        /// </summary>
        private Microsoft.SharePoint.Client.ClientResult<System.IO.Stream> ClientResult { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint client result stream.</param>
        public SharePointClientResultStream(Microsoft.SharePoint.Client.ClientResult<System.IO.Stream> o)
        {
            // Stores the pending stream result; Value is empty until the query runs.
            this.ClientResult = o;
        }

        /// <summary>
        /// SharePoint client result stream.
        /// </summary>
        public Microsoft.SharePoint.Client.ClientResult<System.IO.Stream> Object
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
        public IfIWorkStream Value
        {
            get
            {
                // Wraps the stream as is; the caller owns it and is responsible for closing it.
                return IWorkStream.CreateInstance(this.ClientResult.Value);
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.ClientResult<System.IO.Stream>, IfSharePointClientResultStream> CreateInstance { get; set; } = (o) => { return new SharePointClientResultStream(o); };

    }

}

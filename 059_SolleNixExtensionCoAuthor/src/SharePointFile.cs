using daldaTia.Utilities;
using System;
using Microsoft.SharePoint.Client.Utilities;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// File - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointFile : IfSharePointFile
    {

        /// <summary>
        /// SharePoint file.
        /// </summary>
        private Microsoft.SharePoint.Client.File File { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint file.</param>
        public SharePointFile(Microsoft.SharePoint.Client.File o)
        {
            // Stores the file proxy without a null check; each member below reads from it.
            this.File = o;
        }

        /// <summary>
        /// SharePoint file.
        /// </summary>
        public Microsoft.SharePoint.Client.File Object
        {
            get
            {
                // Returns the live proxy, so loads queued on it fill in this wrapper too.
                return this.File;
            }
        }

        /// <summary>
        /// Gets a value that specifies the SPWeb-relative or list-QRL-relative path to which the file is saved when opened from a workspace. If the file is to be opened in the browser, do not
        /// append the value of this property to the base URL of the SharePoint site.
        /// </summary>
        public string LinkingUrl
        {
            get
            {
                // Must be loaded before reading, or CSOM throws on access.
                return this.File.LinkingUrl;
            }
        }

        /// <summary>
        /// Gets the user object that represents the user who holds the current lock on the file.
        /// </summary>
        public IfSharePointUser LockedByUser
        {
            get
            {
                // Wraps whatever user object CSOM gives, even when no lock is held; check it
                // before trusting its values.
                return SharePointUser.CreateInstance(this.File.LockedByUser);
            }
        }

        /// <summary>
        /// Gets the user object that represents the user who has checked out the file.
        /// </summary>
        public IfSharePointUser CheckedOutByUser
        {
            get
            {
                // Wraps whatever user object CSOM gives, even when the file is not checked out;
                // check it before trusting its values.
                return SharePointUser.CreateInstance(this.File.CheckedOutByUser);
            }
        }

        /// <summary>
        /// Gets a value that specifies whether the file exists.
        /// </summary>
        public bool Exists
        {
            get
            {
                // False for a proxy to a missing file; other members of such a file are not
                // usable.
                return this.File.Exists;
            }
        }

        /// <summary>
        /// Gets a value that specifies the user who modified the file last.
        /// </summary>
        public IfSharePointUser ModifiedBy
        {
            get
            {
                return SharePointUser.CreateInstance(this.File.ModifiedBy);
            }
        }

        /// <summary>
        /// Gets a collection object that is used to retrieve, add, and delete different versions of this file.
        /// </summary>
        public IfSharePointFileVersionCollection Versions
        {
            get
            {
                return SharePointFileVersionCollection.CreateInstance(this.File.Versions);
            }
        }

        /// <summary>
        /// Gets a value that specifies the date and time that the file was last modified.
        /// </summary>
        public DateTime TimeLastModified
        {
            get
            {
                // Must be loaded before reading, or CSOM throws on access.
                return this.File.TimeLastModified;
            }
        }

        /// <summary>
        /// Gets a value that specifies the decoded site-collection-relative URL of the file.
        /// </summary>
        public string ServerRelativeUrl
        {
            get
            {
                return this.File.ServerRelativeUrl;
            }
        }

        /// <summary>
        /// Returns the file length in bytes, reflecting system wide quota setting.
        /// </summary>
        public long Length
        {
            get
            {
                // Must be loaded before reading; a long, so files larger than 2 GB still fit.
                return this.File.Length;
            }
        }

        /// <summary>
        /// Gets the major version of the file.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return this.File.MajorVersion;
            }
        }

        /// <summary>
        /// Gets the minor version of the file.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                return this.File.MinorVersion;
            }
        }

        /// <summary>
        /// Reads the file content as a binary stream.
        /// </summary>
        /// <returns>Stream representation.</returns>
        public IfSharePointClientResultStream OpenBinaryStream()
        {
            // The stream is filled only after the context runs the query; read it from Value then.
            return SharePointClientResultStream.CreateInstance(this.File.OpenBinaryStream());
        }

        /// <summary>
        /// Gets a value that specifies the display name for the file.
        /// </summary>
        public string Name
        {
            get
            {
                return this.File.Name;
            }
        }

        /// <summary>
        /// Gets the list item that represents the file in a SharePoint document library.
        /// </summary>
        public IfSharePointListItem ListItemAllFields
        {
            get
            {
                // Wraps the item proxy; its fields have to be loaded before they are read.
                return SharePointListItem.CreateInstance(this.File.ListItemAllFields);
            }
        }

        /// <summary>
        /// Returns the URL of the WOPI frame for the given action on the file.
        /// </summary>
        /// <param name="action">An SPWOPIFrameAction that specifies the action to be requested.</param>
        /// <returns>Result representation.</returns>
        public IfSharePointClientResultString GetWOPIFrameUrl(SPWOPIFrameAction action)
        {
            // Only queues the request; the frame URL is in Value after the query runs.
            return SharePointClientResultString.CreateInstance(this.File.GetWOPIFrameUrl(action));
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.File, IfSharePointFile> CreateInstance { get; set; } = (o) => { return new SharePointFile(o); };

        /// <summary>
        /// Uploads the contents of a stream to a site-relative URL in a single method call.
        /// </summary>
        /// <param name="context">A client context object that represents a client request to the server. Use the context to create and submit client requests.</param>
        /// <param name="serverRelativeUrl">A string that specifies the site-relative URL to which to save the binary stream.</param>
        /// <param name="stream">The object that contains the file content.</param>
        /// <param name="overwriteIfExists"> A bool that specifies whether to overwrite a file that already exists.</param>
        public static Action<IfSharePointClientContext, string, IfIWorkFileStream, bool> SaveBinaryDirect { get; set; } = (context, serverRelativeUrl, stream, overwriteIfExists) => { Microsoft.SharePoint.Client.File.SaveBinaryDirect(context.Object, serverRelativeUrl, stream.Object, overwriteIfExists); };

    }

}

using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// FileVersion - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointFileVersion : IfSharePointFileVersion
    {

        /// <summary>
        /// SharePoint file version.
        /// </summary>
        private Microsoft.SharePoint.Client.FileVersion FileVersion { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">SharePoint file version.</param>
        public SharePointFileVersion(Microsoft.SharePoint.Client.FileVersion o)
        {
            // Stores the version without a null check.
            this.FileVersion = o;
        }

        /// <summary>
        /// SharePoint file version.
        /// </summary>
        public Microsoft.SharePoint.Client.FileVersion Object
        {
            get
            {
                // Returns the live version object this wrapper reads from.
                return this.FileVersion;
            }
        }

        /// <summary>
        /// Gets the user object that represents the user who created the file version.
        /// </summary>
        public IfSharePointUser CreatedBy
        {
            get
            {
                // Wraps the user proxy; its values must be loaded before reading.
                return SharePointUser.CreateInstance(this.FileVersion.CreatedBy);
            }
        }

        /// <summary>
        /// Gets a value that specifies the date and time when the file version was created.
        /// </summary>
        public DateTime Created
        {
            get
            {
                return this.FileVersion.Created;
            }
        }

        /// <summary>
        /// Gets a value that specifies the decoded site-collection-relative URL of the file's previous version.
        /// </summary>
        public string Url
        {
            get
            {
                return this.FileVersion.Url;
            }
        }

        /// <summary>
        /// Gets a value that specifies the length of the file in bytes.
        /// </summary>
        public long Length
        {
            get
            {
                return this.FileVersion.Length;
            }
        }

        /// <summary>
        /// Gets a value that specifies the identifier and the indication flag for the file version.
        /// </summary>
        public string VersionLabel
        {
            get
            {
                // A text label that shows major and minor number, not a number value.
                return this.FileVersion.VersionLabel;
            }
        }

        /// <summary>
        /// Returns the stream of the file version from the server.
        /// </summary>
        /// <returns>Stream representation.</returns>
        public IfSharePointClientResultStream OpenBinaryStream()
        {
            // The stream is filled only after the context runs the query; read it from Value then.
            return SharePointClientResultStream.CreateInstance(this.FileVersion.OpenBinaryStream());
        }

        /// <summary>
        /// Deletes the file version.
        /// </summary>
        public void DeleteObject()
        {
            // Queued only; the version is gone once the context runs the query, and this wrapper
            // must not be used after that.
            this.FileVersion.DeleteObject();
        }

        /// <summary>
        /// Gets a value that specifies the size of the file version in bytes.
        /// </summary>
        public int Size
        {
            get
            {
                // An int, unlike Length, which is a long; very large versions read better through
                // Length.
                return this.FileVersion.Size;
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.FileVersion, IfSharePointFileVersion> CreateInstance { get; set; } = (o) => { return new SharePointFileVersion(o); };

    }

}

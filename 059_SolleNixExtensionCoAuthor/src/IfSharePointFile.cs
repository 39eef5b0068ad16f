/*
 * Interfaces and forwarding wrappers for SharePoint client objects: files, folders, file versions,
 * list items, users and client results. The file, folder, version, version collection, list item
 * and user wrappers derive from IfSharePointClientObject_, which keeps the client object and
 * answers the property-loaded checks, and each casts it back to its own type through a new Object
 * property. Navigation properties such as Versions, Files or ListItemAllFields build a fresh
 * wrapper on each access. Values can be read only after the object has been loaded and the query
 * run on its context, which the wrappers leave to the caller.
 */
using daldaTia.Utilities;
using System;
using System.IO;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Utilities;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Lets callers test whether a property was loaded before reading it, since reading an unloaded
    /// property throws.
    /// </summary>
    public interface IfSharePointClientObject 
    {
        ClientObject Object { get; }
        bool IsObjectPropertyInstantiated(string propertyName);
        bool IsPropertyAvailable(string propertyName);
        /// <summary>
        /// Null while it is not yet known whether the server object exists; true when it does not.
        /// </summary>
        Nullable<bool> ServerObjectIsNull { get; }

    }

    public enum WAttachmentShareRole
    {
        WAttachmentShareRoleView = 0, // Corresponds to the SP.AttachmentShareRole.View client enumeration value.
        WAttachmentShareRoleEdit = 1, // Corresponds to the SP.AttachmentShareRole.Edit client enumeration value.
    };


    public interface IfSharePointClientResultString
    {
        /// <summary>
        /// Value is filled only after the query that produced the result has run.
        /// </summary>
        ClientResult<string> Object { get; }
        string Value { get; }
    }

    public interface IfSharePointClientResultStream
    {
        ClientResult<Stream> Object { get; }
        /// <summary>
        /// Value is handed out as an IfIWorkStream.
        /// </summary>
        IfIWorkStream Value { get; }
    }

    public interface IfSharePointClientResultResultTableCollection
    {
        ClientResult<Microsoft.SharePoint.Client.Search.Query.ResultTableCollection> Object { get; }
        IfSharePointResultTableCollection Value { get; }
    }

    public interface IfSharePointListItem : IfSharePointClientObject
    {
        /// <summary>
        /// The new modifier hides the base ClientObject property with the ListItem type.
        /// </summary>
        new Microsoft.SharePoint.Client.ListItem Object { get; }

        IfSharePointRoleAssignmentCollection RoleAssignments { get; }

        void ResetRoleInheritance();

        /// <summary>
        /// copyRoleAssignments keeps the inherited permissions as unique ones; clearSubscopes makes
        /// child items inherit again.
        /// </summary>
        void BreakRoleInheritance(bool copyRoleAssignments, bool clearSubscopes);

        void DeleteObject();

        System.Collections.Generic.Dictionary<string, object> FieldValues { get; }
    }

    public interface IfSharePointUser : IfSharePointClientObject
    {
        new User Object { get; }

        string Email { get; }

        string LoginName { get; }

        string Title { get; }
    }

    public interface IfSharePointFileVersion
    {
        FileVersion Object { get; }
        IfSharePointUser CreatedBy { get; }
        DateTime Created { get; }
        string Url { get; }
        Int64 Length { get; }
        string VersionLabel { get; }
        IfSharePointClientResultStream OpenBinaryStream();
        void DeleteObject();
        Int32 Size { get; }
    }

    public interface IfSharePointFileVersionCollection
    {
        FileVersionCollection Object { get; }
        Int32 Count { get; }
        /// <summary>
        /// Each indexer read wraps the version anew, so two reads of one index give different
        /// wrappers over the same version.
        /// </summary>
        IfSharePointFileVersion this[Int32 index] { get; }


    }

    public interface IfSharePointFile
    {
        Microsoft.SharePoint.Client.File Object { get; }
        string LinkingUrl { get; }
        IfSharePointUser LockedByUser { get; }
        IfSharePointUser CheckedOutByUser { get; }
        Boolean Exists { get; }
        IfSharePointUser ModifiedBy { get; }
        IfSharePointFileVersionCollection Versions { get; }
        DateTime TimeLastModified { get; }
        string ServerRelativeUrl { get; }
        Int64 Length { get; }
        Int32 MajorVersion { get; }
        Int32 MinorVersion { get; }
        IfSharePointClientResultStream OpenBinaryStream();
        string Name { get; }
        IfSharePointListItem ListItemAllFields { get; }

        /// <summary>
        /// Returns a result that holds the WOPI frame URL for the given action once the query has
        /// run.
        /// </summary>
        IfSharePointClientResultString GetWOPIFrameUrl(SPWOPIFrameAction action);
    }

    public interface IfSharePointFolder
    {
        Folder Object { get; }
        Boolean Exists { get; }
        Guid UniqueId { get; }
        IfSharePointFileCollection Files { get; }
        IfSharePointFolderCollection Folders { get; }
        string Name { get; }
        IfSharePointListItem ListItemAllFields { get; }

    }

    public interface IfSharePointFileCollection
    {
        FileCollection Object { get; }
        Int32 Count { get; }
        IfSharePointFile this[Int32 index] { get; }

    }

    public interface IfSharePointFolderCollection
    {
        FolderCollection Object { get; }
        Int32 Count { get; }
        IfSharePointFolder this[Int32 index] { get; }
        IfSharePointFolder Add(string url);

    }

    /// <summary>
    /// Abstract base that stores the client object given to its constructor; subclasses recover
    /// their concrete type by casting m_clientObject.
    /// </summary>
    public abstract class IfSharePointClientObject_ : IfSharePointClientObject
    {
        protected ClientObject m_clientObject;

        public IfSharePointClientObject_(ClientObject clientObject)
        {
            m_clientObject = clientObject;
        }
        public ClientObject Object { get { return m_clientObject; } }

        /// <summary>
        /// Tells whether a child object property, such as CreatedBy, has been instantiated.
        /// </summary>
        public bool IsObjectPropertyInstantiated(string propertyName) { return m_clientObject.IsObjectPropertyInstantiated(propertyName); }

        public bool IsPropertyAvailable(string propertyName) { return m_clientObject.IsPropertyAvailable(propertyName); }

        public Nullable<bool> ServerObjectIsNull { get { return m_clientObject.ServerObjectIsNull; } }

    }

    public class IfSharePointClientResultString_ : IfSharePointClientResultString
    {
        protected ClientResult<string> m_result;

        public IfSharePointClientResultString_(ClientResult<string> result)
        {
            m_result = result;
        }

        public ClientResult<string> Object { get { return m_result; } }

        public string Value { get { return m_result.Value; } }
    }

    public class IfSharePointListItem_ : IfSharePointClientObject_, IfSharePointListItem
    {
        public IfSharePointListItem_(Microsoft.SharePoint.Client.ListItem clientObject) : base(clientObject)
        {
        }

        /// <summary>
        /// The cast holds because the constructor only accepts a ListItem.
        /// </summary>
        public new Microsoft.SharePoint.Client.ListItem Object { get { return (Microsoft.SharePoint.Client.ListItem)m_clientObject; } }

        /// <summary>
        /// Built through SharePointRoleAssignmentCollection.CreateInstance on each access.
        /// </summary>
        public IfSharePointRoleAssignmentCollection RoleAssignments { get { return SharePointRoleAssignmentCollection.CreateInstance(Object.RoleAssignments); } }

        public void ResetRoleInheritance() { Object.ResetRoleInheritance(); }

        public void BreakRoleInheritance(bool copyRoleAssignments, bool clearSubscopes) { Object.BreakRoleInheritance(copyRoleAssignments, clearSubscopes); }

        /// <summary>
        /// DeleteObject sends the item to the recycle bin through Recycle; the request goes out
        /// with the next ExecuteQuery.
        /// </summary>
        public void DeleteObject() { Object.Recycle(); }

        /// <summary>
        /// Holds only the fields that were loaded.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> FieldValues { get { return Object.FieldValues; } }
    }

    public class IfSharePointUser_ : IfSharePointClientObject_, IfSharePointUser
    {
        public IfSharePointUser_(User clientObject) : base(clientObject)
        {
        }

        public new User Object { get { return (User)m_clientObject; } }

        public string Email { get { return Object.Email; } }

        public string LoginName { get { return Object.LoginName; } }

        public string Title { get { return Object.Title; } }
    }

    public class IfSharePointFileVersion_ : IfSharePointClientObject_, IfSharePointFileVersion
    {
        public IfSharePointFileVersion_(FileVersion clientObject)
         : base(clientObject)
        {
        }

        public new FileVersion Object { get { return (FileVersion)m_clientObject; } }

        /// <summary>
        /// CreatedBy must be loaded with the version before the user's fields can be read.
        /// </summary>
        public IfSharePointUser CreatedBy { get { return new IfSharePointUser_(Object.CreatedBy); } }
        public DateTime Created { get { return Object.Created; } }
        public string Url { get { return Object.Url; } }
        public Int64 Length { get { return Object.Length; } }
        public string VersionLabel { get { return Object.VersionLabel; } }

        /// <summary>
        /// The stream can be read only after ExecuteQuery has run on the context.
        /// </summary>
        public IfSharePointClientResultStream OpenBinaryStream() { return SharePointClientResultStream.CreateInstance(Object.OpenBinaryStream()); }

        public void DeleteObject()
        {
            // Queued until the next ExecuteQuery.
            Object.DeleteObject();
        }

        public Int32 Size { get { return Object.Size; } }

    }

    public class IfSharePointFileVersionCollection_ : IfSharePointClientObject_, IfSharePointFileVersionCollection
    {
        public IfSharePointFileVersionCollection_(FileVersionCollection clientObject)
         : base(clientObject)
        {
        }

        public new FileVersionCollection Object { get { return (FileVersionCollection)m_clientObject; } }

        public int Count { get { return Object.Count; } }

        /// <summary>
        /// Wraps the version at index on each access; index must be below Count, which needs the
        /// collection loaded.
        /// </summary>
        public IfSharePointFileVersion this[Int32 index] { get { return new IfSharePointFileVersion_(Object[index]); } }


    }

    public class IfSharePointFile_ : IfSharePointClientObject_, IfSharePointFile
    {
        public IfSharePointFile_(Microsoft.SharePoint.Client.File clientObject)
            : base(clientObject)
        {
        }

        public new Microsoft.SharePoint.Client.File Object { get { return (Microsoft.SharePoint.Client.File)m_clientObject; } }

        public string LinkingUrl
        {
            get { return Object.LinkingUrl; }
        }

        /// <summary>
        /// Each user property returns a new wrapper over the child User, whose fields need that
        /// user loaded.
        /// </summary>
        public IfSharePointUser LockedByUser { get { return new IfSharePointUser_(Object.LockedByUser); } }

        public IfSharePointUser CheckedOutByUser { get { return new IfSharePointUser_(Object.CheckedOutByUser); } }

        public bool Exists { get { return Object.Exists; } }

        public IfSharePointUser ModifiedBy { get { return new IfSharePointUser_(Object.ModifiedBy); } }
        public IfSharePointFileVersionCollection Versions { get { return new IfSharePointFileVersionCollection_(Object.Versions); } }
        public string ServerRelativeUrl { get { return Object.ServerRelativeUrl; } }
        public DateTime TimeLastModified { get { return Object.TimeLastModified; } }
        public Int64 Length { get { return Object.Length; } }

        /// <summary>
        /// Major and minor numbers of the current version, for example 3 and 1 for version 3.1.
        /// </summary>
        public Int32 MajorVersion { get { return Object.MajorVersion; } }

        public Int32 MinorVersion { get { return Object.MinorVersion; } }

        public string Name { get { return Object.Name; } }

        public IfSharePointListItem ListItemAllFields { get { return new IfSharePointListItem_(Object.ListItemAllFields); } }

        public IfSharePointClientResultStream OpenBinaryStream() { return SharePointClientResultStream.CreateInstance(Object.OpenBinaryStream()); }

        public IfSharePointClientResultString GetWOPIFrameUrl(SPWOPIFrameAction action)
        {
            return new IfSharePointClientResultString_(Object.GetWOPIFrameUrl(action));
        }

                
    }

    /// <summary>
    /// Wraps FileCollection directly, without the client-object base, so it offers no
    /// loaded-property checks.
    /// </summary>
    public class IfSharePointFileCollection_ : IfSharePointFileCollection
    {
        protected FileCollection m_fileCollection;
        public FileCollection Object { get { return m_fileCollection; } }

        public IfSharePointFileCollection_(FileCollection fileCollection)
        {
            m_fileCollection = fileCollection;
        }

        public int Count { 
            get 
            {
                return m_fileCollection.Count;
            }
        }

        public IfSharePointFile this[Int32 index] 
        { 
            get
            {
                return new IfSharePointFile_(m_fileCollection[index]);
            }
        }
    }

    public class IfSharePointFolder_ : IfSharePointClientObject_, IfSharePointFolder
    {
        public IfSharePointFolder_(Folder clientObject)
            : base(clientObject)
        {
        }

        public new Folder Object { get { return (Folder)m_clientObject; } }

        public bool Exists { get { return Object.Exists; } }

        public Guid UniqueId { get { return Object.UniqueId; } }

        public IfSharePointFileCollection Files { get { return new IfSharePointFileCollection_(Object.Files); } }

        public IfSharePointFolderCollection Folders { get { return new IfSharePointFolderCollection_(Object.Folders); } }

        public string Name { get { return Object.Name; } }

        public IfSharePointListItem ListItemAllFields { get { return new IfSharePointListItem_(Object.ListItemAllFields); } }

    }

    public class IfSharePointFolderCollection_ : IfSharePointFolderCollection
    {
        protected FolderCollection m_folderCollection;

        public IfSharePointFolderCollection_(FolderCollection folderCollection)
        {
            m_folderCollection = folderCollection;
        }

        public FolderCollection Object { get { return m_folderCollection; } }

        public int Count
        {
            get
            {
                return m_folderCollection.Count;
            }
        }

        public IfSharePointFolder this[Int32 index]
        {
            get
            {
                return new IfSharePointFolder_(m_folderCollection[index]);
            }
        }

        /// <summary>
        /// Queues creation of a folder at url and returns a wrapper over it at once; the folder
        /// exists on the server only after ExecuteQuery.
        /// </summary>
        public IfSharePointFolder Add(string url)
        {
            return new IfSharePointFolder_(m_folderCollection.Add(url));
        }

    }
}

using System.Linq;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// This interface is retrieved by the user, and allows to manipulate input and output parameters of WorkSite File Picker Dialog.
    /// </summary>
    public interface IWPickFile
    {
        /// <summary>
        /// identifies the application invoking the File Picker Dialog.
        /// This is the name that shows up in daldaTia WorkSite Save As. For e.g. "Microsoft Word"
        /// This Property is very important for File Picker Dialog to get the right icons and to  differentiate users application licensing.
        /// </summary>
        string ApplicationName { get; set; }

        /// <summary>
        /// Gets or Sets IWIntegratedApplication interface
        /// </summary>
        IWIntegratedApplication IntegratedApplication { get; set; }

        /// <summary>
        /// This Property is used to specify if the latest version of a Work Document should be opened by default.
        /// Missing to set this property would result in the property being read from the server profile.
        /// </summary>
        bool AlwaysLatest { get; set; }

        /// <summary>
        /// This Property is used to indicate behavior for handling Work Documents locked by another user. 
        /// </summary>
        IWEnumAttemptFileOperation FileOperation { get; set; }

        /// <summary>
        /// This Property is used to indicate suppress prompt when server work owned by someone else.
        /// If this property is not explicitly set, it will be read from the server profile.
        /// </summary>
        bool NoVersionPrompts { get; set; }

        /// <summary>
        /// If set to False, the WorkWeb File Picker interface will appear as an Wizard-Page. 
        /// With some limitations in WorkWeb File Picker, certain applications may work better when set to True. 
        /// </summary>
        bool NoUITest { get; set; }

        /// <summary>
        /// If the document already exist in the local cache, and has a version newer than the daldaTiaServer version,
        /// or opened document object exist,
        /// this method will return its document object; otherwise, returns null.
        /// </summary>
        IWDocument GetPreferredVersion { get; }

        /// <summary>
        /// If the document is cached or opened and it is up to date with the daldaTiaServer version, 
        /// or the document is modified than the daldaTiaServer version,
        /// the value should return false; if the document is not cached or cached version are not up to date
        /// it should be true.
        /// </summary>
        bool NeedDownload { get; }

        /// <summary>
        /// If this is for opened file.
        /// </summary>
        bool IsOpenedFile { get; set; }
    }
}

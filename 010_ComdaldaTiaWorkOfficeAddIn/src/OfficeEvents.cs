using System;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Class OfficeDocumentCallbackEventArgs.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class OfficeDocumentCallbackEventArgs : EventArgs
    {
        /// <summary>
        /// Kept as object so that any host application's document type can be carried; consumers
        /// must cast it.
        /// </summary>
        private object _officeFile;
        private string _fileFullName;

        /// <summary>
        /// Initializes a new instance of the <see cref="OfficeDocumentCallbackEventArgs"/> class.
        /// </summary>
        /// <param name="officeFile">The office file.</param>
        /// <param name="fileName">Name of the file.</param>
        public OfficeDocumentCallbackEventArgs(object officeFile, string fileName)
        {
            // Both values are stored as given; neither is validated, and either may be null.
            _officeFile = officeFile;
            _fileFullName = fileName;
        }

        /// <summary>
        /// Gets the office file.
        /// </summary>
        /// <value>The office file.</value>
        public object OfficeFile
        {
            get { return _officeFile; }
        }

        /// <summary>
        /// Gets the full name of the file.
        /// </summary>
        /// <value>The full name of the file.</value>
        public string FileFullName
        {
            get { return _fileFullName; }
        }
    }

    /// <summary>
    /// Class OfficeUIEventArgs.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class OfficeUIEventArgs : EventArgs
    {
        private EnumUIUpdateType _uiType;

        /// <summary>
        /// Initializes a new instance of the <see cref="OfficeUIEventArgs"/> class.
        /// </summary>
        /// <param name="upType">Type of the update.</param>
        public OfficeUIEventArgs(EnumUIUpdateType upType)
        {
            // Set once here; the event data cannot be changed after construction.
            _uiType = upType;
        }

        /// <summary>
        /// Gets the type of the update UI.
        /// </summary>
        /// <value>The type of the update UI.</value>
        public EnumUIUpdateType UpdateUIType
        {
            get { return _uiType; }
        }
    }
    /// <summary>
    /// Class CommandIDArgs.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class CommandIDArgs : EventArgs
    {
        private string _cmdId;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandIDArgs"/> class.
        /// </summary>
        /// <param name="commandID">The command identifier.</param>
        public CommandIDArgs(string commandID)
        {
            // The command ID is stored unchecked and may be null.
            _cmdId = commandID;
        }

        /// <summary>
        /// Gets the command identifier.
        /// </summary>
        /// <value>The command identifier.</value>
        public string CommandID
        {
            get { return _cmdId; }
        }
    }
}

/*
 * Implements a COM-visible dialog command that inserts a link as an icon into the active document
 * of the host Office application. The host sets ActiveFile before running the command. Enabled
 * turns the command on when the host is Visio; otherwise it requires an active file, a valid
 * connection, a supported add-in with at least one open file, and no embedding in another
 * container. Execute repeats the file and container checks, requires MiscUtil to resolve the
 * active file to a document, then resets the SelectedFiles collection. It returns -1 when it stops
 * early or the outer handler catches an error, and 0 otherwise.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwAddinExtension.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    [ExcludeFromCodeCoverage]
    [System.Runtime.InteropServices.Guid("7F77D60F-9531-43DB-896D-C60732FBDC6E")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("Com.daldaTia.iwAddinExtension.WAddinInsertLinkAsIcon")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class WAddinInsertLinkAsIcon : WAddinBaseCommand, IWAddinFilesHandler
    {
        private IWEnumSelectionType _selectionType;
        /// <summary>
        /// Starts at 0 and is exposed through SelectedCommandIndex; nothing in this class changes
        /// it after construction.
        /// </summary>
        private int _selectedCmdIdx;
        private IWEnumAttemptFileOperation _enumAttFileOps;
        private IWAddinFile _wsFile;
        /// <summary>
        /// Stays null until a file is added, so SelectedFiles can return null.
        /// </summary>
        private WAddinFiles _aFiles;
        private MiscUtil _miscUtil;

        public WAddinInsertLinkAsIcon()
        {
            _miscUtil = new MiscUtil();
            this.Name = "Com.daldaTia.iwAddinExtension.WAddinInsertLinkAsIcon";
            this.CommandType = IWCommandType.IW_CMD_DIALOG;
            _enumAttFileOps = IWEnumAttemptFileOperation.IW_ATTFILEOP_INSERT;
            Label = LocalizedResources.LABEL_INSERTLINKASICON;
            Screentip = "";
            Description = Supertip = LocalizedResources.SUPERTIP_WSINSERTLINKASICON;
            _selectionType = IWEnumSelectionType.IW_SEL_SINGLE_DOC;
            IsUIVisible = true;
            // This later assignment replaces the insert value set above, so a new instance reports
            // edit mode through AttemptFileOperation.
            _enumAttFileOps = IWEnumAttemptFileOperation.IW_ATTFILEOP_EDIT_MODE;
            _selectedCmdIdx = 0;
        }

        public override IWEnumSelectionType SelectionType
        {
            get { return _selectionType; }
            set { _selectionType = value; }
        }

        public override bool Enabled
        {
            get
            {
                // A case-insensitive match of "visio" anywhere in the host name returns true
                // before any other check, including the null active file check, so Execute must
                // handle a null _wsFile itself.
                if (ApplicationName.ToLowerInvariant().Contains("visio"))
                {
                    return true;
                }
                if (_wsFile == null || ConnectionMode == IWEnumConnectionMode.IW_CONNECTION_INVALID)
                {
                    return false;
                }

                // The open-file count is only consulted when OfficeApplication is set; zero open
                // files disables the command.
                if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject) || (OfficeApplication != null && OfficeApplication.GetFileCount(false) == 0))
                {
                    return false;
                }
                if (OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer())
                {
                    return false;
                }
                // The base class has the final say once every host-specific check has passed.
                return base.Enabled;
            }
        }

        public IWAddinFile ActiveFile
        {
            get { return _wsFile; }
            set { _wsFile = value; }
        }

        public IWEnumAttemptFileOperation AttemptFileOperation
        {
            get { return _enumAttFileOps; }
            set { _enumAttFileOps = value; }
        }

        public IWAddinFiles SelectedFiles
        {
            get { return _aFiles; }
        }

        public int SelectedCommandIndex
        {
            get { return _selectedCmdIdx; }
        }

        public override long Execute()
        {
            try
            {
                // Repeated here because Enabled skips this check under Visio.
                if (_wsFile == null)
                {
                    iwMessageBox.Show(LocalizedResources.IDS_NO_AVAILABLE_DOCUMENT, LocalizedResources._WORKSITE, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return -1;
                }

                if(OfficeApplication != null && OfficeApplication.IsOperatingInsideOtherContainer()) {
                    return -1;
                }
                
                // Only files that resolve to a document through MiscUtil can take the link; any
                // other file gets a warning and -1.
                if (_miscUtil.GetWDocumentFromPath(this, _wsFile)== null)
                {
                    iwMessageBox.Show(LocalizedResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS, LocalizedResources._WORKSITE, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return -1;
                }
                try 
                {
                    // Clearing stops SelectedFiles from returning files left over from an earlier
                    // run; a null collection is left null.
                    if (_aFiles != null)
                        _aFiles.Clear();
                    string strFullPath = string.Empty;
                    if (!string.IsNullOrEmpty(strFullPath))
                    {
                        IWAddinFile wFile = new WAddinFile();
                        wFile.FullName = strFullPath;
                        if (_aFiles == null)
                            _aFiles = new WAddinFiles();
                        _aFiles.Add(wFile);
                    }
                }
                catch(Exception e) {
                    // Errors caught by this inner handler are logged and shown, but control falls
                    // through to return 0; only the outer handler returns -1.
                    Log.PublishException(ExceptionType.exception_IO, e, string.Empty);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(LocalizedResources.ERROR_INSERTLINK, e);
                    }
                }
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.exception_IO, e, string.Empty);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizedResources.ERROR_INSERTLINK, e);
                }
                return -1;
            }
            return 0;
        }
    }
}

using System.Runtime.InteropServices;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Base of the commands that compare or merge a document with other files: holds the active
    /// file, the files handed back to the host and the file operation the host carries out on them.
    /// </summary>
    [ComVisible(false)]
    public abstract class WAddinCompareMergeFiles : WAddinBaseCommand, IWAddinFilesHandler
    {
        // File operation flags, combined into AttemptFileOperation.
        protected const IWEnumAttemptFileOperation IW_ATTEMPT_FILE_OPERATION_SAVE = (IWEnumAttemptFileOperation)0x100;
        protected const IWEnumAttemptFileOperation IW_ATTEMPT_FILE_OPERATION_SAVEAS = (IWEnumAttemptFileOperation)0x200;
        protected const IWEnumAttemptFileOperation IW_ATTEMPT_FILE_OPERATION_WSAVEAS = (IWEnumAttemptFileOperation)0x400;
        protected const IWEnumAttemptFileOperation IW_ATTEMPT_FILE_EXCLUDE_OPEN_FILES = (IWEnumAttemptFileOperation)0x800;
        protected const IWEnumAttemptFileOperation IW_ATTEMPT_FILE_CLOSE_OPEN_FILE = (IWEnumAttemptFileOperation)0x1000;

        protected IWAddinFile _wsFile;
        protected WAddinFiles _aFiles;
        protected IWEnumAttemptFileOperation _enumAttFileOps;
        protected object _IWOCallbackHandler;
        internal readonly MiscUtil _miscUtil = new MiscUtil();

        public IWAddinFile ActiveFile
        {
            get { return _wsFile; }
            set { _wsFile = value; }
        }

        public IWAddinFiles SelectedFiles => _aFiles;

        public IWEnumAttemptFileOperation AttemptFileOperation
        {
            get { return _enumAttFileOps; }
            set { _enumAttFileOps = value; }
        }

        public int SelectedCommandIndex => 0;
    }
}

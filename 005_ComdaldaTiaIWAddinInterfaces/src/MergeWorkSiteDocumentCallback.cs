/*
 * Event data for merging a document with a selected file, exposed to COM with no class interface
 * and marked serializable. The constructor stores the file, the selected file name and a
 * compare-merge option. Only the file and a writable Cancel flag are exposed as properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(true)]
    [Guid("3F7CB27C-A80D-494A-AD09-DECFBB8226EE")]
    [ClassInterface(ClassInterfaceType.None)]
    [Serializable()]
    [ExcludeFromCodeCoverage]
    public class MergeWorkSiteDocumentCallback : EventArgs
    {
        readonly object _file;
        string _strSelectedDocumentFileName;
        int _intCompareMergeOption;
        bool _cancelOfficeOp;
        public MergeWorkSiteDocumentCallback(object File, string selectedDocumentFileName, int intCompareMergeOption)
        {
            _file = File;
            _strSelectedDocumentFileName = selectedDocumentFileName;
            _intCompareMergeOption = intCompareMergeOption;
        }

        public object File
        {
            get
            {
                return _file;
            }
        }

        /// <summary>
        /// Starts false, since the constructor never sets it.
        /// </summary>
        public bool Cancel
        {
            get
            {
                return _cancelOfficeOp;
            }
            set
            {
                _cancelOfficeOp = value;
            }
        }

    }
}

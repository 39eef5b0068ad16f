/*
 * Extends the open-files command so that opening a mail merge main document offers a single open
 * option and can fall back to a local file dialog. Execute puts the command list into the context
 * and then runs the base open flow. If the user then chose the reference operation, it replaces
 * the inherited file collection with the files picked in the dialog.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;

using Com.daldaTia.iwAddinObjects;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    ///     Defines the "Com.daldaTia.iwAddinExtension.WAddinMailMergeMainDocument" class
    /// </summary>
    [ComVisible(true)]
    [Guid("B34A50C6-B8B1-459B-8D56-DDA80B252A15")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinMailMergeMainDocument")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinMailMergeMainDocument: WAddinOpenFiles
    {
        #region [ Constructor ]
        /// <summary>
        ///     Constructs an instance of <see cref="WAddinMailMergeMainDocument" /> class.
        /// </summary>
        /// 
        public WAddinMailMergeMainDocument()
        {
            Label         = LocalizableResources.IDS_MAILMERGE_START_FROM_DALDATIA;
            SelectionType = IWEnumSelectionType.IWEnumSingleSelection;
        }
        #endregion [ Constructor ]

        #region [ Public members ]
        /// <summary>
        ///     This method implements the open command for the Open MailMerge Main Document command on daldaTia menu.
        /// </summary>
        /// 
        public override long Execute()
        {
            // One entry in text@number form, carrying the numeric value of the open operation,
            // goes into the context before the base execute runs, and a null context skips it.
            ArrayList cl = new ArrayList { $"{LocalizableResources.IDS_OPEN_CMD1}@{(int)IWEnumAttemptFileOperation.IWEnumOpenAttempt}" };
            ContextItems?.Add("daldaTia.CommandList", cl);

            long ret = base.Execute();

            // The dialog is shown only when the base execute succeeded and the chosen command
            // stored in the context parses to the reference operation.
            if (CommandExecuteStatus == IWCommandExecuteStatus.IWCmdSuccess
                && Enum.TryParse(ContextItems?.ObjectByName("daldaTia.SelectedCommand")?.ToString(), out IWEnumAttemptFileOperation selectedCmd)
                && selectedCmd == IWEnumAttemptFileOperation.IWEnumReferenceAttempt)
            {
                using (OpenFileDialog openFileDialog = new OpenFileDialog() { Multiselect = SelectionType == IWEnumSelectionType.IWEnumMultipleSelection })
                {
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        ArrayList filenames = new ArrayList(openFileDialog.FileNames);
                        // _aFiles is replaced rather than appended to, so it holds just the files
                        // picked in the dialog.
                        _aFiles = new WAddinFiles();

                        foreach (string name in filenames)
                        {
                            _aFiles.Add(new WAddinFile { FullName = name });
                        }
                    }
                    else
                    {
                        // Cancelling changes only the status, and the base execute's return value
                        // is still returned.
                        CommandExecuteStatus = IWCommandExecuteStatus.IWCmdFailureCancel;
                    }
                }
            }

            return ret;
        }
        #endregion [ Public members ]
    }
}

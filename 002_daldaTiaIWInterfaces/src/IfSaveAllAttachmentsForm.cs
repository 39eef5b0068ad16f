/*
 * Form initialized with a string list of attachments. It reports the selected items, the save
 * mode, the destination choice and the cancel state back to the caller.
 */
using System;
using System.Collections.Generic;

namespace daldaTia.IWInterfaces
{
    public interface IfSaveAllAttachmentsForm : IfiwForm
    {
        event EventHandler SelectionChanged;
        void Initialize(List<string> attachments);

        bool SaveAsDocument { get; }
        List<string> SelectedItems { get; }
        bool UserCancelled { get; }
        bool UseSameDestination { get; }

        /// <summary>
        /// Lets the caller enable or disable the new-version choice.
        /// </summary>
        void EnableNewVersion(bool bEnable);
    }
}

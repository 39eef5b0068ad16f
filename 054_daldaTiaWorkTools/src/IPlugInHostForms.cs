using System;


namespace daldaTia.Work.Tools
{
    public interface IPlugInHostForms
    {
        // Save events.
        // - The save form has been initialized.  Controls now contain profile default values.
        event WFormEventHandler SaveForm_OnInitialize;
        // - [OUT] `Ok` pressed and `save form` about to initiate save transaction.
        event WFormEventHandler SaveForm_PreOnOK;
        /// <summary>
        /// Raised after the save form has handled OK; SaveForm_PreOnOK comes before it.
        /// </summary>
        event WFormEventHandler SaveForm_PostOnOK;
        // - [OUT] `Cancel` pressed from `save form`.
        event EventHandler SaveForm_OnCancel;

        // Open events.
        // - The open form has been initialized.  Controls now contain profile values of selected document in workspace folder.
        event WFormEventHandler OpenForm_OnInitialize;
        // - [OUT] `Ok` pressed and the `open form` is about to initiate open transaction.
        event WFormEventHandler OpenForm_PreOnOK;
        /// <summary>
        /// Raised after the open form has handled OK, so the open transaction has already started.
        /// </summary>
        event WFormEventHandler OpenForm_PostOnOK;
        // - [OUT] `Cancel` has been pressed from the `open form`.
        event EventHandler OpenForm_OnCancel;

        // Save As events.
        // - The save as form has been initialized.  Controls now contain profile default values.
        event WFormEventHandler NewVersionForm_OnInitialize;
        // - [OUT] `Ok` pressed and `save as form` about to initiate save as transaction.
        event WFormEventHandler NewVersionForm_PreOnOK;
        /// <summary>
        /// Raised after the new-version form has handled OK, pairing with NewVersionForm_PreOnOK.
        /// </summary>
        event WFormEventHandler NewVersionForm_PostOnOK;
        // - [OUT] `Cancel` pressed from `save as form`.
        event EventHandler NewVersionForm_OnCancel;

        /// <summary>
        /// Add-in and macro can invoke derived form via form factory for custom UI.
        /// </summary>
        IWFormFactory FormFactory { get; }
    }
}

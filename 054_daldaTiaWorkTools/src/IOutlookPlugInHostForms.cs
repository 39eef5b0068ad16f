/*
 * Declares events for two Outlook dialogs, Send-and-File and Insert Attachment, each with
 * initialize, pre-OK, post-OK and cancel events.
 */
using System;

namespace daldaTia.Work.Tools
{
    public interface IOutlookPlugInHostForms
    {
        // Send-and-File events.
        event WFormEventHandler SendAndFileForm_OnInitialize;
        event WFormEventHandler SendAndFileForm_PreOnOK;
        event WFormEventHandler SendAndFileForm_PostOnOK;
        /// <summary>
        /// Cancel events use the plain EventHandler delegate rather than WFormEventHandler.
        /// </summary>
        event EventHandler SendAndFileForm_OnCancel;

        // Insert Attachment events.
        event WFormEventHandler InsertAttachmentForm_OnInitialize;
        event WFormEventHandler InsertAttachmentForm_PreOnOK;
        event WFormEventHandler InsertAttachmentForm_PostOnOK;
        event EventHandler InsertAttachmentForm_OnCancel;
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    //This interface acts as an intermediary and also enables the reuse of code in daldaTia LTS & CTS WorkPane plugins.
    public interface IWorkPaneBrowserControl
    {
        /// <summary>
        /// Messages posted by the page in the browser.
        /// </summary>
        event EventHandler<String> ReceivedMessage;
        event EventHandler OnScriptingEnabled;

        bool DocumentLoaded { get; }
        /// <summary>
        /// browserCallerId names the caller that holds the browser data folder when a reset is not
        /// allowed.
        /// </summary>
        bool AllowBrowserDataFolderReset(out string browserCallerId);
        void UnInitialize();
        void SetFocus();
        void SetFocus(bool bFocus);
        List<string> GetAttachments();
        void SetPopupHandler(Control host);
    }
}

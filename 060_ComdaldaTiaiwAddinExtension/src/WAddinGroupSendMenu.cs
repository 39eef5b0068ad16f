/*
 * Defines a COM-visible Share command whose Enabled rule is the logical opposite of the one in
 * WAddinNgcGroupSendMenu. It turns on when the connection is offline, when the active file is
 * password protected, or when the active file has no NgcFile. Visible reads Enabled on every
 * query, so the command is hidden whenever it is disabled. The host sets ActiveFile through
 * IWAddinFileHandler, and the getter rereads it each time.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.Common.Properties;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Summary description for WAddinGroupSendMenu.
    /// </summary>
    [Guid("F3A7D9B2-4C8E-4F1A-9B3C-7E2D6A8F5C4B")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinGroupSendMenu")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinGroupSendMenu : WAddinBaseCommand, IWAddinFileHandler
    {
        public WAddinGroupSendMenu()
        {
            Name = @"Com.daldaTia.iwAddinExtension.WAddinGroupSendMenu";
            Label = LocalizableResources.LABEL_SHARE;
            Description = Supertip = LocalizableResources.LABEL_SHARE;
        }

        public override bool Enabled 
        {
            get
            {
                // Offline is checked first and wins outright, so the command is available whatever
                // the file is, even when ActiveFile is null.
                if (ConnectionMode == IWEnumConnectionMode.IWEnumConnectionModeOffline)
                    return true;
                
                // A password-protected file keeps this command available even when it has an
                // NgcFile, which WAddinNgcGroupSendMenu then excludes.
                if(BaseOfficeAppPatcher.IsPasswordProtected(ActiveFile))
                {
                    return true;
                }
                
                // Otherwise it is enabled only when there is no NgcFile. A null ActiveFile also
                // yields null here, so it counts as enabled.
                return ActiveFile?.NgcFile == null;
            }
        }

        public override bool Visible => Enabled;
        #region IWAddinFileHandler Members

        public IWAddinFile ActiveFile { get; set; }
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        #endregion
    }

}

/*
 * Defines the COM-visible Share menu for online files that have an NgcFile. Its enable rule is the
 * logical opposite of the one in WAddinGroupSendMenu, so for a given file and connection state the
 * two Share commands never agree. Visible follows Enabled, and ActiveFile is assigned by the host
 * through IWAddinFileHandler.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.Common.Properties;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Summary description for WAddinNgcGroupSendMenu.
    /// </summary>
    [Guid("B3F8F5A1-4C2D-4B8E-9A3F-1C2E5D7A8B9C")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinNgcGroupSendMenu")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinNgcGroupSendMenu : WAddinBaseCommand, IWAddinFileHandler
    {
        public WAddinNgcGroupSendMenu()
        {
            Name = @"Com.daldaTia.iwAddinExtension.WAddinNgcGroupSendMenu";
            Label = LocalizableResources.LABEL_SHARE;
            Description = Supertip = LocalizableResources.LABEL_SHARE;
        }

        /// <summary>
        /// The &amp;&amp; chain stops before IsPasswordProtected when the connection is offline or
        /// there is no NgcFile. That call therefore only sees a file that has an NgcFile. A
        /// password-protected file is left to WAddinGroupSendMenu instead.
        /// </summary>
        public override bool Enabled => ConnectionMode != IWEnumConnectionMode.IWEnumConnectionModeOffline && ActiveFile?.NgcFile != null
            && !BaseOfficeAppPatcher.IsPasswordProtected(ActiveFile);
        public override bool Visible => Enabled;

        #region IWAddinFileHandler Members

        public IWAddinFile ActiveFile { get; set; }
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        #endregion
    }

}

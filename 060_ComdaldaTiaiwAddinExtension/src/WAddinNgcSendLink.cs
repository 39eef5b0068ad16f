/*
 * Defines the COM-visible edit Send Link command. It is a WAddinSendLink whose link is the
 * NgcFile's co-author desktop link and whose label and supertip are the edit variants.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Com.daldaTia.iwAddinObjects;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;

using daldaTia.Common.Properties;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("3F2504E0-4F89-11D3-9A0C-0305E82C3301")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinNgcSendLink")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinNgcSendLink : WAddinSendLink
    {
        public WAddinNgcSendLink()
        {
            Name = @"Com.daldaTia.iwAddinExtension.WAddinNgcSendLink";
            Label = LocalizableResources.SEND_LINK_EDIT;
            Description = Supertip = LocalizableResources.SUPERTIP_SENDWORKSITELINK;
        }

        /// <summary>
        /// Both an online connection and an NgcFile are required, the same rule as the read-only
        /// send command.
        /// </summary>
        public override bool Enabled => ConnectionMode != IWEnumConnectionMode.IWEnumConnectionModeOffline 
                                        && ActiveFile?.NgcFile != null;

        /// <summary>
        /// Yields null, not an empty string, when ActiveFile or NgcFile is missing, whereas the
        /// read-only copy command returns string.Empty in that case.
        /// </summary>
        public override string NgcFileLink => ActiveFile?.NgcFile?.GetCoauthorDesktopLink();
    }

}

/*
 * Defines the COM-visible read-only Send Link command as a WAddinSendLink that only sets its name,
 * label and read-only supertip and narrows Enabled. It does not override NgcFileLink, so the link
 * it sends comes from the WAddinSendLink base. WAddinNgcSendLink, by contrast, replaces that link
 * with the co-author desktop link.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using Com.daldaTia.iwAddinObjects;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("FEDCBA98-7654-3210-FEDC-BA9876543210")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinNgcReadonlySendLink")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinNgcReadonlySendLink : WAddinSendLink
    {
        public WAddinNgcReadonlySendLink()
        {
            Name = @"Com.daldaTia.iwAddinExtension.WAddinNgcReadonlySendLink";
            Label = LocalizableResources.SEND_LINK;
            Description = Supertip = LocalizableResources.SUPERTIP_SENDWORKSITELINK_READONLY;
        }

        /// <summary>
        /// Enabled only while online and with an NgcFile present; a null ActiveFile disables it.
        /// </summary>
        public override bool Enabled => ConnectionMode != IWEnumConnectionMode.IWEnumConnectionModeOffline 
                                        && ActiveFile?.NgcFile != null;
    }    
}

/*
 * Defines the COM-visible read-only Copy Link command on top of WAddinCopyLink. Unlike
 * WAddinNgcCopyLink, its link is an HTTP link that WDocProfileManager builds from the NgcFile's
 * document. Its info text uses the general link-copied message instead of the edit-link one.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

using daldaTia.IWInterfaces;
using daldaTia.Common.Properties;
using Com.daldaTia.iwCommandUtilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Summary description for WAddinNgcReadonlyCopyLink.
    /// </summary>
    [Guid("A1B2C3D4-E5F6-7890-1234-56789ABCDEF0")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinNgcReadonlyCopyLink")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinNgcReadonlyCopyLink : WAddinCopyLink
    {
        public WAddinNgcReadonlyCopyLink()
        {
            Name = @"Com.daldaTia.iwAddinExtension.WAddinNgcReadonlyCopyLink";
            Label = LocalizableResources.COPY_LINK_READONLY;
            Description = Supertip = LocalizableResources.SUPERTIP_COPY_LINK_READONLY;
        }

        /// <summary>
        /// Uses the same enable rule as the edit copy-link command: the connection must be online
        /// and an NgcFile must be present.
        /// </summary>
        public override bool Enabled => ConnectionMode != IWEnumConnectionMode.IWEnumConnectionModeOffline && 
            ActiveFile?.NgcFile != null;
            

        /// <summary>
        /// Returns string.Empty, not null, when there is no NgcFile. The document passed on is read
        /// from the NgcFile at the moment of the call.
        /// </summary>
        public override string NgcFileLink => ActiveFile?.NgcFile != null ?
            WDocProfileManager.GetHttpLinkFromWDocument(ActiveFile.NgcFile.GetWDocument(), false) : string.Empty;

        public override string NgcLinkInfo => GetNgcLinkInfo(LocalizableResources.LINK_COPIED_TO_CLIPBOARD);
    }

}

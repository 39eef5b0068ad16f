/*
 * Defines the COM-visible Copy Link command for files that have an NgcFile. It specialises
 * WAddinCopyLink with its own label, enable rule, link and confirmation text. The link it supplies
 * is the co-author desktop link, not an HTTP document link, and the info text uses the
 * edit-link-copied message.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;

using daldaTia.Common.Properties;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Summary description for WAddinNgcCopyLink.
    /// </summary>
    [Guid("E2A1F3B4-5C67-4D8E-9A1B-2C3D4E5F6A7B")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinNgcCopyLink")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinNgcCopyLink : WAddinCopyLink
    {
        public WAddinNgcCopyLink()
        {
            Name = @"Com.daldaTia.iwAddinExtension.WAddinNgcCopyLink";
            Label = LocalizableResources.COPY_LINK;
            Description = Supertip = LocalizableResources.SUPERTIP_COPY_LINK;
        }

        /// <summary>
        /// Requires both an online connection and an NgcFile. A null ActiveFile makes the second
        /// test false, so the command is disabled.
        /// </summary>
        public override bool Enabled => ConnectionMode != IWEnumConnectionMode.IWEnumConnectionModeOffline && ActiveFile?.NgcFile != null;

        /// <summary>
        /// The null-conditional chain gives null when either ActiveFile or its NgcFile is null.
        /// </summary>
        public override string NgcFileLink => ActiveFile?.NgcFile?.GetCoauthorDesktopLink();

        public override string NgcLinkInfo => GetNgcLinkInfo(LocalizableResources.EDIT_LINK_COPIED_TO_CLIPBOARD);
    }

}

/*
 * Defines a COM-visible menu command that is shown and enabled only while online and while the
 * active file has an NgcFile. It sets only its Name, with no label or description. It holds the
 * ActiveFile and AttemptFileOperation values that the host assigns through IWAddinFileHandler.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Summary description for WAddinNgcCopyLinkMenu.
    /// </summary>
    [Guid("D7E4C2A9-5F3B-4E8D-8C1A-2B3F6E7D9A4B")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinNgcCopyLinkMenu")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinNgcCopyLinkMenu : WAddinBaseCommand, IWAddinFileHandler
    {
        public WAddinNgcCopyLinkMenu()
        {
            Name = @"Com.daldaTia.iwAddinExtension.WAddinNgcCopyLinkMenu";
        }

        /// <summary>
        /// A null ActiveFile counts as having no NgcFile, so the menu is disabled.
        /// </summary>
        public override bool Enabled => ConnectionMode != IWEnumConnectionMode.IWEnumConnectionModeOffline && ActiveFile?.NgcFile != null;

        /// <summary>
        /// Because this reads Enabled each time, the menu is hidden whenever it is disabled.
        /// </summary>
        public override bool Visible => Enabled;

        #region IWAddinFileHandler Members

        public IWAddinFile ActiveFile { get; set; }
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        #endregion
    }

}

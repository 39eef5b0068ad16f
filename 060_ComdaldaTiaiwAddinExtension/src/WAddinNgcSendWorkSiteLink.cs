/*
 * Defines a COM-visible command that is visible and enabled only while online and with an active
 * file that has an NgcFile. Apart from its Name it sets no label or description. It keeps the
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
using daldaTia.Common.Properties;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Summary description for WAddinNgcSendWorkSiteLink.
    /// </summary>
    [Guid("F9A3B7C2-6D4E-5B8F-9C1E-3A2D7E8B4F6A")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinNgcSendWorkSiteLink")]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    [ComVisible(true)]
    public class WAddinNgcSendWorkSiteLink : WAddinBaseCommand, IWAddinFileHandler
    {
        public WAddinNgcSendWorkSiteLink()
        {
            Name = @"Com.daldaTia.iwAddinExtension.WAddinNgcSendWorkSiteLink";
        }

        /// <summary>
        /// The null-conditional makes a missing ActiveFile count as having no NgcFile, which
        /// disables the command.
        /// </summary>
        public override bool Enabled => ConnectionMode != IWEnumConnectionMode.IWEnumConnectionModeOffline && ActiveFile?.NgcFile != null;

        /// <summary>
        /// Visibility is read from Enabled on each query, so the command is hidden whenever it is
        /// disabled.
        /// </summary>
        public override bool Visible => Enabled;

        #region IWAddinFileHandler Members

        public IWAddinFile ActiveFile { get; set; }
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

        #endregion

    }

}

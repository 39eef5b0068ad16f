/*
 * Exposes a COM-visible add-in command that only sets its label, tooltip texts and visible UI;
 * Execute does no work and returns 0.
 */
using Com.daldaTia.iwAddinObjects;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Com.daldaTia.iwAddinExtension
{
    [ExcludeFromCodeCoverage]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("E6154140-ABD9-43E2-A3FC-92E4535A2AE4")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinMailMerge")]
    [DefaultMember("Name")]
    public class WAddinMailMerge : WAddinBaseCommand
    {
        public WAddinMailMerge()
        {
            this.Label = LocalizableResources.LABEL_MAILMERGE;
            this.CommandType = IWCommandType.IWEnumProgIDCommand;
            this.Screentip = "";
            // The resource text holds literal backslash-n and backslash-r pairs, which are turned
            // into real newline and carriage-return characters before use as description and
            // supertip.
            this.Description = this.Supertip = LocalizableResources.SUPERTIP_WSMAILMERGE.Replace("\\n", "\n").Replace("\\r","\r");
            this.IsUIVisible = true;
        }

        public override long Execute()
        {
            return 0;
        }
    }
}

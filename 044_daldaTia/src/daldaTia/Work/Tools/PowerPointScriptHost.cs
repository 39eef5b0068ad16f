/*
 * A PowerPoint script host built on WScriptHost. Both ListenTo overloads and the PreScriptRun and
 * PostScriptRun hooks have empty bodies, so the host subscribes to no commands and adds no steps
 * before or after a script runs.
 */
namespace daldaTia.Work.Tools
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Com.daldaTia.IWAddinInterfaces;
    using Microsoft.Office.Interop.PowerPoint;
    using daldaTia.Utilities;
    using daldaTia.Work.Utilities;
    using daldaTia.IWInterfaces;
    using daldaTia.Work.Model;
    using ChakraHost.Bridge;
    using daldaTia.Work.Emulator;

    [ExcludeFromCodeCoverage()]
    public class PowerPointScriptHost : WScriptHost
    {
        /// <summary>
        /// Writable static factory delegate; assigning a different lambda changes which
        /// IWScriptHost callers receive.
        /// </summary>
        public static Func<IWScriptHost> CreateInstance = () =>
        {
            return new PowerPointScriptHost();
        };
        /// <summary>
        /// Category name for PowerPoint scripts.
        /// </summary>
        protected const string SCRIPT_CATEGORY = "powerpoint";

        public override void ListenTo(IWCommand iwCommand)
        {
        }

        public override void ListenTo(IWAddinCommandEventsExtension iwExt)
        {
        }

        protected override void PostScriptRun()
        {
        }

        protected override void PreScriptRun(EventArgs e, IWJavaScriptParameters jsParams)
        {
        }
    } // end of PowerPointScriptHost class
}

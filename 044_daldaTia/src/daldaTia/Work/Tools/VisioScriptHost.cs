/*
 * A Visio script host built on WScriptHost. All four overrides are empty, so it listens to no
 * command sources and runs nothing before or after a script.
 */
namespace daldaTia.Work.Tools
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Com.daldaTia.IWAddinInterfaces;
    using daldaTia.Utilities;
    using daldaTia.Work.Utilities;
    using daldaTia.IWInterfaces;
    using daldaTia.Work.Model;
    using ChakraHost.Bridge;
    using daldaTia.Work.Emulator;

    [ExcludeFromCodeCoverage()]
    public class VisioScriptHost : WScriptHost
    {
        /// <summary>
        /// Static factory delegate that returns a new Visio host; it is a writable field, so it can
        /// be replaced.
        /// </summary>
        public static Func<IWScriptHost> CreateInstance = () =>
        {
            return new VisioScriptHost();
        };
        /// <summary>
        /// Category name for Visio scripts.
        /// </summary>
        protected const string SCRIPT_CATEGORY = "visio";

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
    } // end of VisioScriptHost class
}

/*
 * An Excel script host built on WScriptHost. Its two ListenTo overloads and its pre- and post-run
 * hooks are all empty, so they attach nothing and do nothing around a script run.
 */
namespace daldaTia.Work.Tools
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Com.daldaTia.IWAddinInterfaces;
    using Microsoft.Office.Interop.Excel;
    using daldaTia.Utilities;
    using daldaTia.Work.Utilities;
    using daldaTia.IWInterfaces;
    using daldaTia.Work.Model;
    using ChakraHost.Bridge;
    using daldaTia.Work.Emulator;

    [ExcludeFromCodeCoverage()]
    public class ExcelScriptHost : WScriptHost
    {
        /// <summary>
        /// Public static factory delegate that callers use to get an Excel host; because it is a
        /// writable field, it can be reassigned to return another IWScriptHost.
        /// </summary>
        public static Func<IWScriptHost> CreateInstance = () =>
        {
            return new ExcelScriptHost();
        };
        /// <summary>
        /// Category name for Excel scripts.
        /// </summary>
        protected const string SCRIPT_CATEGORY = "excel";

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
    } // end of ExcelScriptHost class
}

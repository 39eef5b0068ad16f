/*
 * Holds one shared add-in instance that builds the Visio ribbon, a command-extensibility object
 * and a command manager on first request, then creates a Visio plug-in host from the manager's
 * options and gives it the ribbon. OnStartup starts the ribbon and host with the Visio
 * application. OnShutdown releases the ribbon and clears the cached objects so a later request
 * rebuilds them.
 */
using System;
using System.Windows.Forms;
using Visio = Microsoft.Office.Interop.Visio;
using Microsoft.Office.Core;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Office = Microsoft.Office.Core;
using daldaTia.Work.Tools;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System.Collections.Concurrent;
using daldaTia.VisioVstoAddIn;

namespace Com.daldaTia.WorkOfficeAddIn
{
    public partial class VisThisAddIn : IDisposable
    {
        /// <summary>
        /// Created alongside the ribbon, cleared on shutdown and exposed through
        /// CommandExtensibility.
        /// </summary>
        private Com.daldaTia.IWAddinInterfaces.IWAddinCommandExtensibility g_objIWExtensibility;
        /// <summary>
        /// A non-null value means automation setup has already run.
        /// </summary>
        protected WrapCommandsManager _addinCmdMgr;
        /// <summary>
        /// Filled from the add-in globals on the first read of VisApplication unless the setter ran
        /// first.
        /// </summary>
        private Visio.Application _application;

        // Explicit thread-safe singleton implementation with double-checked locking
        private static volatile VisThisAddIn _instance;
        private static object syncRoot = new object();

        public static VisThisAddIn Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        // The second check under the lock stops two threads that both saw null
                        // from each building an instance.
                        if (_instance == null)
                            _instance = new VisThisAddIn();
                    }
                }
                return _instance;
            }
        }

        internal IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            try
            {
                if (_ribbon == null)
                {
                    _ribbon = new VRibbon();
                    // If a plug-in host already exists, it receives the new ribbon at once;
                    // otherwise RequestComAddInAutomationService attaches it after creating the
                    // host.
                    if (WPlugInHost.ThisHost != null && WPlugInHost.ThisHost is VisioPlugInHost)
                        ((VisioPlugInHost)WPlugInHost.ThisHost).VisioRibbon = _ribbon;
                }
                if (g_objIWExtensibility == null)
                {
                    g_objIWExtensibility = new WAddinCommandExtensibility();
                }

                return _ribbon;
            }
            catch (Exception e)
            {
                // The error is logged and whatever ribbon exists is returned, possibly null, so
                // RequestComAddInAutomationService then skips its setup.
                WProdCloudLog.PublishException(ExceptionType.RETHROW, e, "CreateRibbonExtensibilityObject");
                return _ribbon;
            }

        }

        protected Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibility()
        {
            return CreateRibbonExtensibilityObject();
        }

        internal IWAddinCommandExtensibility CommandExtensibility => g_objIWExtensibility;
        public Visio.Application VisApplication
        {
            get
            {
                if (_application == null)
                    _application = Globals.ThisAddIn.Application;
                return _application;
            }
            set
            {
                _application = value;
            }
        }

        /// <summary>
        /// Runs its setup only while _addinCmdMgr is null, so each call returns the same manager
        /// until OnShutdown clears it. Creates the ribbon first if it is missing.
        /// </summary>
        public Object RequestComAddInAutomationService()
        {
            if (_addinCmdMgr == null && CreateRibbonExtensibilityObject() != null)
            {
                _addinCmdMgr = _ribbon.GetWrapCommandsManager();
                // The host takes its options from the manager, so the manager must be fetched
                // first; the ribbon is then attached to this newly created host.
                WPlugInHostFactory.CreateVisioPlugInHost(_addinCmdMgr.getWOptions(),true);
                if (_ribbon != null)
                {
                    (WPlugInHost.ThisHost as VisioPlugInHost).VisioRibbon = _ribbon;
                }
            }

            return _addinCmdMgr;
        }

        public void OnStartup()
        {
           
            // The ribbon must already exist, so a ribbon or automation request has to come before
            // startup.
            _ribbon.OnStartup();

            // With no host this is skipped; reading VisApplication here caches the application on
            // first use.
            WPlugInHost.ThisHost?.OnStartup(VisApplication);
        }

        public void OnShutdown()
        {
            try
            {
                // The ribbon is shut down before disposal, and clearing all three fields lets the
                // next request build fresh objects.
                _ribbon.OnShutdown();
                _ribbon.Dispose();
                _ribbon = null;
                _addinCmdMgr = null;
                g_objIWExtensibility = null;
            }
            catch
            {
                // nothing to handle when an error occures while shutting down
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            // After OnShutdown the ribbon is already null, so this does nothing and the ribbon is
            // not disposed twice.
            if (disposing && _ribbon != null)
            {
                _ribbon.Dispose();
                _ribbon = null;
            }
        }

    }
}

/*
 * Keeps one lazily created add-in instance that builds the ribbon and command extensibility object
 * on first request and hands them to Office. RequestComAddInAutomationService reuses that ribbon
 * to get the WrapCommandsManager, creates the Project plug-in host from its options and attaches
 * the ribbon to the host. OnStartup forwards startup to the ribbon and host. OnShutdown and
 * Dispose release the ribbon and clear cached references.
 */
using Microsoft.Office.Interop.MSProject;
using Microsoft.Office.Tools;
using System;
using Tools = Microsoft.Office.Tools;
using Microsoft.Office.Core;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using Microsoft.Win32;
using daldaTia.Work.Tools;
using daldaTia.ProjectVstoAddIn;
namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Project AddIn class which implements the System.IDisposable interface.
    /// </summary>
    public partial class PjThisAddIn : IDisposable
    {

        /// <summary>
        /// Null until CreateRibbonExtensibilityObject runs, and null again after OnShutdown.
        /// </summary>
        private Com.daldaTia.IWAddinInterfaces.IWAddinCommandExtensibility g_objIWExtensibility;
        /// <summary>
        /// While non-null, RequestComAddInAutomationService returns it without creating another
        /// plug-in host.
        /// </summary>
        protected WrapCommandsManager _addinCmdMgr;
        private static object syncRoot = new Object();
        private Microsoft.Office.Interop.MSProject.Application _application;

        /// <summary>
        /// Volatile so the unlocked first check in Instance reads the latest published reference.
        /// </summary>
        private static volatile PjThisAddIn _instance;
        public static PjThisAddIn Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once an instance exists,
                // and the inner test under syncRoot stops two threads that both saw null from
                // creating two instances.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new PjThisAddIn();
                        }
                    }
                }

                return _instance;
            }
        }


        #region "Ribbon initialisations"

        protected CustomTaskPaneCollection _taskpaneCollection;
        /// <summary>
        /// Each piece is built only while its field is null, so repeated calls return the same
        /// ribbon.
        /// </summary>
        internal Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            try
            {
                if (_ribbon == null)
                {
                    _ribbon = new pRibbon();
                    // The ribbon is attached here only if a ProjectPlugInHost already exists;
                    // otherwise RequestComAddInAutomationService attaches it after creating the
                    // host.
                    if (WPlugInHost.ThisHost != null && WPlugInHost.ThisHost is ProjectPlugInHost)
                    {
                        (WPlugInHost.ThisHost as ProjectPlugInHost).ProjectRibbon = _ribbon;
                    }
                }
                if (g_objIWExtensibility == null)
                {
                    g_objIWExtensibility = new WAddinCommandExtensibility();
                }
            }
            catch (System.Exception exc)
            {
                // The exception is logged as fatal and swallowed, so the caller receives whatever
                // _ribbon holds, possibly null.
                global::daldaTia.iwObjects.WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.pQFATAL, exc, "CreateRibbonExtensibilityObject");
            }
            return _ribbon;
        }
        protected Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibility()
        {
            return CreateRibbonExtensibilityObject();
        }


        internal Com.daldaTia.IWAddinInterfaces.IWAddinCommandExtensibility CommandExtensibility
        {
            get
            {
                return g_objIWExtensibility;
            }
        }


        #endregion

        /// <summary>
        /// Gets an instance of Microsoft Office Project Application .
        /// </summary>
        public Microsoft.Office.Interop.MSProject.Application Application
        {
            get
            {
                if (_application == null)
                {
                    // Reads the VSTO add-in's Application only when the setter has not supplied
                    // one.
                    _application = Globals.ThisAddIn.Application;
                }
                return _application;
            }
            set { _application = value; }
        }

        /*!
        \brief This method creates an instance of IWrapCommands interface implementing class with the help of WrapCommandsManager and returns an object of that class as an inteface.
                Here the object will be cerated only once i.e it follows singleton design pattern.
        */
        public object RequestComAddInAutomationService()
        {
            // The body runs only on the first call that finds a ribbon; if ribbon creation failed,
            // null is returned and a later call tries again.
            if (_addinCmdMgr == null && CreateRibbonExtensibilityObject() != null)
            {
                _addinCmdMgr = _ribbon.GetWrapCommandsManager();

                // The host is created before the cast below, which treats ThisHost as a
                // ProjectPlugInHost.
                global::daldaTia.Work.Tools.WPlugInHostFactory.CreateProjectPlugInHost(_addinCmdMgr.getWOptions(), true);
                if (_ribbon != null)
                {
                    ((WPlugInHost.ThisHost) as ProjectPlugInHost).ProjectRibbon = _ribbon;
                }
            }
            return _addinCmdMgr;
        }
        /// <summary>
		/// Gets the Microsoft.Office.Tools.CustomTaskPaneCollection list
	    /// </summary>
        public Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes
        {
            get
            {
                if (_taskpaneCollection == null)
                {
                    // If Globals.Factory is null the field stays null, so the next read tries
                    // again.
                    _taskpaneCollection = Globals.Factory?.CreateCustomTaskPaneCollection(null, null, "Panes", "Panes", this);

                }
                return _taskpaneCollection;
            }
            set
            {
                _taskpaneCollection = value;

            }
        }

        /// <summary>
        /// This method gets invoked on Startup of the Project process.
        /// </summary>
        public void OnStartup()
        {
            // Both calls are null-conditional, so a missing ribbon or host is skipped.
            _ribbon?.OnStartup();
            WPlugInHost.ThisHost?.OnStartup(Application);
        }


        /// <summary>
        /// This method gets invoked when Project process is about to close.
        /// </summary>
        public void OnShutdown()
        {
            try
            {
                // The ribbon is shut down before it is disposed. Clearing the manager and
                // extensibility fields lets later calls rebuild them. Any exception is ignored.
                _ribbon?.OnShutdown();
                _ribbon?.Dispose();
                _ribbon = null;
                _addinCmdMgr = null;
                g_objIWExtensibility = null;
            }
            catch { }
        }

        public void Dispose()
        {
            Dispose(true);

	    GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the ribbon is released here; unlike OnShutdown, the command manager and
            // extensibility object stay cached.
            if (disposing)
            {
                _ribbon?.Dispose();
                _ribbon = null;
            }
        }
    }
}

using System;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
using daldaTia.PowerPointVstoAddIn;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// The PowerPoint add-in: its ribbon, the command extensibility object and the automation
    /// service, started by the VSTO ThisAddIn (one instance per PowerPoint process).
    /// </summary>
    public partial class PptThisAddIn : IDisposable
    {
        private IWAddinCommandExtensibility g_objIWExtensibility;
        protected WrapCommandsManager _addinCmdMgr;
        private Microsoft.Office.Interop.PowerPoint.Application _application;
        private pptRibbon _ribbon;

        private static volatile PptThisAddIn _instance;
        private static readonly object syncRoot = new object();

        public static PptThisAddIn Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (_instance == null)
                        _instance = new PptThisAddIn();
                }
                return _instance;
            }
        }

        internal Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            try
            {
                if (_ribbon == null)
                    _ribbon = new pptRibbon();
                if (g_objIWExtensibility == null)
                    g_objIWExtensibility = new WAddinCommandExtensibility();

                if (WPlugInHost.ThisHost is PowerPointPlugInHost)
                    (WPlugInHost.ThisHost as PowerPointPlugInHost).PowerPointRibbon = _ribbon;
            }
            //NOTE: DO NOT rethrow, or everything will crash when the ribbon loads
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.EXCEPTION_SERIOUS, ex, "CreateRibbonExtensibilityObject");
            }
            return _ribbon;
        }

        internal IWAddinCommandExtensibility CommandExtensibility => g_objIWExtensibility;

        public Microsoft.Office.Interop.PowerPoint.Application Application
        {
            get
            {
                if (_application == null)
                    _application = Globals.ThisAddIn.Application;
                return _application;
            }
            set { _application = value; }
        }

        public Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes => Globals.ThisAddIn?.CustomTaskPanes;

        public object RequestComAddInAutomationService()
        {
            if (_addinCmdMgr == null && CreateRibbonExtensibilityObject() != null)
            {
                _addinCmdMgr = _ribbon.GetWrapCommandsManager();
                WPlugInHostFactory.CreatePowerPointPlugInHost(_addinCmdMgr.getWOptions(), true);
                if (WPlugInHost.ThisHost is PowerPointPlugInHost)
                    (WPlugInHost.ThisHost as PowerPointPlugInHost).PowerPointRibbon = _ribbon;
            }
            return _addinCmdMgr;
        }

        public void OnStartup()
        {
            _ribbon?.OnStartup();
            WPlugInHost.ThisHost?.OnStartup(Application);
        }

        public void OnShutdown()
        {
            try
            {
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
            _ribbon?.Dispose();
            _ribbon = null;
            GC.SuppressFinalize(this);
        }
    }
}

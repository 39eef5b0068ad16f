// The Excel add-in's VSTO start: the ThisAddIn and Globals that the VSTO designer generates and
// that Excel starts through the VSTO runtime. It hands Startup, Shutdown, the ribbon and the
// automation request to XlThisAddin.
using System;
using Com.daldaTia.WorkOfficeAddIn;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace daldaTia.ExcelVstoAddIn
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        internal Excel.Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Factory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        public override void Initialize(IServiceProvider serviceProvider)
        {
            base.Initialize(serviceProvider);
            Application = GetHostItem<Excel.Application>(typeof(Excel.Application), "Application");
            Globals.ThisAddIn = this;
            CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        public override void FinishInitialization()
        {
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            XlThisAddin.Instance.OnStartup();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            XlThisAddin.Instance.OnShutdown();
        }

        internal Com.daldaTia.IWAddinInterfaces.IWAddinCommandExtensibility CommandExtensibility => XlThisAddin.Instance.CommandExtensibility;

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return XlThisAddin.Instance.CreateRibbonExtensibilityObject();
        }

        protected override object RequestComAddInAutomationService()
        {
            return XlThisAddin.Instance.RequestComAddInAutomationService();
        }
    }

    internal sealed partial class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }
        internal static Microsoft.Office.Tools.Factory Factory { get; set; }
    }
}

namespace Com.daldaTia.WorkOfficeAddIn
{
    public partial class XlThisAddin
    {
        /// <summary>The add-in's ribbon, created on the host's first ribbon request.</summary>
        private XlRibbon _ribbon;
    }
}

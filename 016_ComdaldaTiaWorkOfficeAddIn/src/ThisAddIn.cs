// The Visio add-in's VSTO start: the ThisAddIn and Globals that the VSTO designer generates and
// that Visio starts through the VSTO runtime. It hands Startup, Shutdown, the ribbon and the
// automation request to VisThisAddIn.
using System;
using Com.daldaTia.WorkOfficeAddIn;
using Microsoft.Office.Core;
using Visio = Microsoft.Office.Interop.Visio;

namespace daldaTia.VisioVstoAddIn
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        internal Visio.Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Factory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        public override void Initialize(IServiceProvider serviceProvider)
        {
            base.Initialize(serviceProvider);
            Application = GetHostItem<Visio.Application>(typeof(Visio.Application), "Application");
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
            VisThisAddIn.Instance.OnStartup();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            VisThisAddIn.Instance.OnShutdown();
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return VisThisAddIn.Instance.CreateRibbonExtensibilityObject();
        }

        protected override object RequestComAddInAutomationService()
        {
            return VisThisAddIn.Instance.RequestComAddInAutomationService();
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
    public partial class VisThisAddIn
    {
        /// <summary>The add-in's ribbon, created on the host's first ribbon request.</summary>
        private VRibbon _ribbon;
    }
}

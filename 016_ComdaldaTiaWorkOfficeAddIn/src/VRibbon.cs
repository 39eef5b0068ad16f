using System.Runtime.InteropServices;
using System.Reflection;
using daldaTia.VisioVstoAddIn;
using daldaTia.Work.Tools;
using Microsoft.Office.Tools;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// The Visio ribbon: its host, ribbon files and task panes, and its buttons by name; the
    /// callbacks of its controls are WHostRibbon's.
    /// </summary>
    [ComVisible(true)]
    public class VRibbon : WHostRibbon, IVisioRibbon
    {
        /// <summary>The extension id the server knows Visio by.</summary>
        private const string VISIO_ID = "VISIO_EXTENSION_ID_PLACEHOLDER";

        protected override object HostApplication => Globals.ThisAddIn.Application;

        protected override bool HostVisible => Globals.ThisAddIn.Application.Visible;

        protected override void InitializeCommandsManager(CommandsManager commandsManager)
        {
            Microsoft.Office.Interop.Visio.Application App = Globals.ThisAddIn.Application;
            commandsManager.Initialize(App, App.Name, App.Version, VisThisAddIn.Instance.CommandExtensibility, VISIO_ID);
        }

        protected override string GetCustomizableRibbonFileName()
        {
            return "imVisioRibbon.15.xml";
        }

        protected override string GetDefaultRibbonResourceName()
        {
            return "Com.daldaTia.WorkOfficeAddIn.configs.imVisioRibbon.15.xml";
        }

        protected override Assembly GetDefaultRibbonResourceAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public override CustomTaskPane GetCustomTaskPane(string ribbonID)
        {
            return AppCustomTaskPane.GetPane(ribbonID, Globals.ThisAddIn.CustomTaskPanes);
        }

        private static string GetRibbonId(VisioRibbonButtons button)
        {
            switch (button)
            {
                case VisioRibbonButtons.Open: return "daldaTia.WorkSiteOpen";
                case VisioRibbonButtons.SaveAs: return "daldaTia.WorkSiteSaveAs";
                case VisioRibbonButtons.SaveAndSync: return "daldaTia.WorkSiteSavenSync";
                case VisioRibbonButtons.SaveAsNewVersion: return "daldaTia.WorkSiteSaveAsVersion";
                case VisioRibbonButtons.SaveAsPDF: return "daldaTia.WorkSiteSaveAsFixedFormatDoc";
            }
            return null;
        }

        public bool CanClickButton(VisioRibbonButtons button)
        {
            return CanClickButton(GetRibbonId(button));
        }

        public bool ClickButton(VisioRibbonButtons button)
        {
            return ClickButton(GetRibbonId(button));
        }
    }
}

using System.Runtime.InteropServices;
using System.Reflection;
using daldaTia.ProjectVstoAddIn;
using daldaTia.Work.Tools;
using Microsoft.Office.Tools;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// The Project ribbon: its host, ribbon files and task panes, and its buttons by name; the
    /// callbacks of its controls are WHostRibbon's.
    /// </summary>
    [ComVisible(true)]
    public class pRibbon : WHostRibbon, IProjectRibbon
    {
        /// <summary>The extension id the server knows Project by.</summary>
        private const string PROJECT_ID = "MSPROJECT_EXTENSION_ID_PLACEHOLDER";

        protected override object HostApplication => Globals.ThisAddIn.Application;

        protected override bool HostVisible => Globals.ThisAddIn.Application.Visible;

        protected override void InitializeCommandsManager(CommandsManager commandsManager)
        {
            Microsoft.Office.Interop.MSProject.Application App = Globals.ThisAddIn.Application;
            commandsManager.Initialize(App, App.Name, App.Version, PjThisAddIn.Instance.CommandExtensibility, PROJECT_ID);
        }

        protected override string GetCustomizableRibbonFileName()
        {
            return "imProjectRibbon.15.xml";
        }

        protected override string GetDefaultRibbonResourceName()
        {
            return "Com.daldaTia.WorkOfficeAddIn.configs.imProjectRibbon.15.xml";
        }

        protected override Assembly GetDefaultRibbonResourceAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public override CustomTaskPane GetCustomTaskPane(string ribbonID)
        {
            return AppCustomTaskPane.GetPane(ribbonID, PjThisAddIn.Instance.CustomTaskPanes);
        }

        private static string GetRibbonId(ProjectRibbonButtons button)
        {
            switch (button)
            {
                case ProjectRibbonButtons.Open: return "daldaTia.WorkSiteOpen";
                case ProjectRibbonButtons.SaveAs: return "daldaTia.WorkSiteSaveAs";
                case ProjectRibbonButtons.SaveAndSync: return "daldaTia.WorkSiteSavenSync";
                case ProjectRibbonButtons.SaveAsNewVersion: return "daldaTia.WorkSiteSaveAsVersion";
                case ProjectRibbonButtons.SaveAsPDF: return "daldaTia.WorkSiteSaveAsFixedFormatDoc";
            }
            return null;
        }

        public bool CanClickButton(ProjectRibbonButtons button)
        {
            return CanClickButton(GetRibbonId(button));
        }

        public bool ClickButton(ProjectRibbonButtons button)
        {
            return ClickButton(GetRibbonId(button));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.ProjectVstoAddIn;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using stdole;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// The Project ribbon: its XML, and the callbacks of its controls handed to the commands
    /// manager (the add-in's commands, and Project's own file commands it repurposes).
    /// </summary>
    [ComVisible(true)]
    public class pRibbon : WRibbonBase, IRibbonExtensibility, IDisposable, IProjectRibbon
    {
        /// <summary>The extension id the server knows Project by.</summary>
        private const string PROJECT_ID = "MSPROJECT_EXTENSION_ID_PLACEHOLDER";


        public pRibbon()
        {
            _createdTaskPanes = new Dictionary<string, CustomTaskPane>();
        }

        internal void OnStartup()
        {
            InitializeAddInObjects();
            SyncOfflineOnStartup();
        }

        internal void OnShutdown()
        {
            BaseShutdown();
            _wsCmdMgr?.OnShutdown();
        }

        protected override bool CanSyncOfflineOnStartup()
        {
            return Globals.ThisAddIn.Application.Visible;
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

        public string GetCustomUI(string RibbonID)
        {
            if (Patcher.BaseOfficeAppPatcher.IsAddinSupported(Globals.ThisAddIn.Application, 15))
            {
                InitializeAddInObjects();
                return GetResourceText(GetResourceFile());
            }
            return string.Empty;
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
            string ribbonId = GetRibbonId(button);
            return _wsCmdMgr != null && ribbonId != null && _wsCmdMgr.GetWControlEnabled(ribbonId);
        }

        public bool ClickButton(ProjectRibbonButtons button)
        {
            if (!CanClickButton(button))
                return false;

            OnWorkSiteActionMiddle(GetRibbonId(button));
            return true;
        }

        public void OnRibbonLoaded(IRibbonUI ribbon)
        {
            if (_wsCmdMgr == null)
                return;

            _ribbon = ribbon;
            _wsCmdMgr.OnRibbonLoaded(ribbon);
        }

        public string GetWControlLabel(IRibbonControl ribbonControl)
        {
            return _wsCmdMgr == null ? string.Empty : _wsCmdMgr.GetWControlLabel(ribbonControl.Id);
        }

        public string GetWControlScreentip(IRibbonControl ribbonControl)
        {
            return _wsCmdMgr == null ? string.Empty : _wsCmdMgr.GetWControlScreentip(ribbonControl.Id);
        }

        public string GetWControlSupertip(IRibbonControl ribbonControl)
        {
            return _wsCmdMgr == null ? string.Empty : _wsCmdMgr.GetWControlSupertip(ribbonControl.Id);
        }

        public bool GetWControlEnabled(IRibbonControl ribbonControl)
        {
            return _wsCmdMgr != null && _wsCmdMgr.GetWControlEnabled(ribbonControl.Id);
        }

        public bool GetWControlVisible(IRibbonControl ribbonControl)
        {
            return _wsCmdMgr != null && _wsCmdMgr.GetWControlVisible(ribbonControl.Id);
        }

        public IPictureDisp GetWControlImage(IRibbonControl ribbonControl)
        {
            using (Image img = _wsCmdMgr?.GetWControlImage(ribbonControl.Id))
                return img == null ? null : MyHost.Convert(img);
        }

        public void OnWorkSiteAction(IRibbonControl ribbonControl)
        {
            if (_wsCmdMgr == null)
                return;

            try
            {
                OnWorkSiteActionMiddle(ribbonControl.Id);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.USER, exception, String.Format("id : {0}", ribbonControl.Id), 0);
            }
        }

        public override void OnWorkSiteActionMiddle(string ribbonControlId)
        {
            IWEnumAttemptFileOperation AttemptFileOperation = IWEnumAttemptFileOperation.AttemptFileOp_None;
            IWAddinFiles iwAddinFiles = null;
            object objDocumentDispatch = null;

            _wsCmdMgr.OnCommandAction(ribbonControlId, Globals.ThisAddIn.Application.Visible, ref AttemptFileOperation, out iwAddinFiles, out objDocumentDispatch);
        }

        /// <summary>Project's own file commands, repurposed: the commands manager may cancel them.</summary>
        public void OnMSOfficeAction(IRibbonControl ribbonControl, ref bool CancelDefault)
        {
            if (_wsCmdMgr == null)
                return;

            IWEnumAttemptFileOperation AttemptFileOperation = IWEnumAttemptFileOperation.AttemptFileOp_None;
            IWAddinFiles iwAddinFiles = null;
            object objDocumentDispatch = null;

            _wsCmdMgr.OnMSOfficeAction(ribbonControl.Id, Globals.ThisAddIn.Application.Visible, ref AttemptFileOperation, out iwAddinFiles, out objDocumentDispatch, ref CancelDefault);
        }

        public WrapCommandsManager GetWrapCommandsManager()
        {
            if (_wsWrpCmdMgr == null)
            {
                GetCommandsManager();
                _wsWrpCmdMgr = new WrapCommandsManager(_wsCmdMgr);
                _wsWrpCmdMgr.CalledRibbon = this;
            }
            return _wsWrpCmdMgr;
        }

        public CommandsManager GetCommandsManager()
        {
            InitializeAddInObjects();
            return _wsCmdMgr;
        }

        private void InitializeAddInObjects()
        {
            if (_wsCmdMgr == null)
            {
                Microsoft.Office.Interop.MSProject.Application App = Globals.ThisAddIn.Application;
                _wsCmdMgr = new CommandsManager();
                _wsCmdMgr.Initialize(App, App.Name, App.Version, PjThisAddIn.Instance.CommandExtensibility, PROJECT_ID);
                _wsCmdMgr.OnUpdateCommandUI += CmdMgr_OnUpdateCommandUI;
            }
        }

        private void CmdMgr_OnUpdateCommandUI(object sender, EventArgs e)
        {
            _ribbon?.Invalidate();
        }

        public void Dispose()
        {
            if (_wsCmdMgr != null)
            {
                _wsCmdMgr.OnUpdateCommandUI -= CmdMgr_OnUpdateCommandUI;
                _wsCmdMgr.Dispose();
                _wsCmdMgr = null;
            }
            _createdTaskPanes?.Clear();
        }
    }
}

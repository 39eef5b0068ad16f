using System;
using System.Collections.Generic;
using System.Drawing;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using stdole;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// What the Project and Visio ribbons (pRibbon, VRibbon) share: the ribbon XML, the callbacks
    /// of its controls handed to the commands manager (the add-in's commands, and the host's own
    /// file commands it repurposes), and the commands managers' start and end. Each host ribbon
    /// names its host application, its ribbon files and its task panes.
    /// </summary>
    public abstract class WHostRibbon : WRibbonBase, IRibbonExtensibility, IDisposable
    {
        protected WHostRibbon()
        {
            _createdTaskPanes = new Dictionary<string, CustomTaskPane>();
        }

        /// <summary>The host application object.</summary>
        protected abstract object HostApplication { get; }

        protected abstract bool HostVisible { get; }

        /// <summary>Initializes a new commands manager for the host (application, name, version, extension id).</summary>
        protected abstract void InitializeCommandsManager(CommandsManager commandsManager);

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
            return HostVisible;
        }

        public string GetCustomUI(string RibbonID)
        {
            if (Patcher.BaseOfficeAppPatcher.IsAddinSupported(HostApplication, 15))
            {
                InitializeAddInObjects();
                return GetResourceText(GetResourceFile());
            }
            return string.Empty;
        }

        protected bool CanClickButton(string ribbonId)
        {
            return _wsCmdMgr != null && ribbonId != null && _wsCmdMgr.GetWControlEnabled(ribbonId);
        }

        protected bool ClickButton(string ribbonId)
        {
            if (!CanClickButton(ribbonId))
                return false;

            OnWorkSiteActionMiddle(ribbonId);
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

        public string GetWControlContent(IRibbonControl ribbonControl)
        {
            return _wsCmdMgr == null ? string.Empty : _wsCmdMgr.GetWControlContent(ribbonControl.Id);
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

            _wsCmdMgr.OnCommandAction(ribbonControlId, HostVisible, ref AttemptFileOperation, out iwAddinFiles, out objDocumentDispatch);
        }

        /// <summary>The host's own file commands, repurposed: the commands manager may cancel them.</summary>
        public void OnMSOfficeAction(IRibbonControl ribbonControl, ref bool CancelDefault)
        {
            if (_wsCmdMgr == null)
                return;

            IWEnumAttemptFileOperation AttemptFileOperation = IWEnumAttemptFileOperation.AttemptFileOp_None;
            IWAddinFiles iwAddinFiles = null;
            object objDocumentDispatch = null;

            _wsCmdMgr.OnMSOfficeAction(ribbonControl.Id, HostVisible, ref AttemptFileOperation, out iwAddinFiles, out objDocumentDispatch, ref CancelDefault);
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
                CommandsManager cmdMgr = new CommandsManager();
                InitializeCommandsManager(cmdMgr);
                _wsCmdMgr = cmdMgr;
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

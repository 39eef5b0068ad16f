using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.Utilities;
using Microsoft.Office.Tools;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// The host-neutral base of each host's ribbon (XlRibbon, pptRibbon, ...): the commands
    /// managers and task panes a ribbon creates, the ribbon XML (a customizable file in the
    /// configuration folder, else the embedded default), and the startup offline sync and the
    /// shutdown that every host shares. WrapCommandsManager drives a ribbon through it.
    /// </summary>
    public abstract class WRibbonBase
    {
        protected CommandsManager _wsCmdMgr;
        protected WrapCommandsManager _wsWrpCmdMgr;
        protected Microsoft.Office.Core.IRibbonUI _ribbon;
        protected CustomTaskPaneURLRetriever _customTaskPaneURLRetriever;

        /// <summary>Ids of the sync offline panes being added, so a second request waits.</summary>
        private readonly HashSet<string> _panesBeingAdded = new HashSet<string>();

        protected string PreprocessRibbonID(Microsoft.Office.Core.IRibbonControl control) => control.Id;

        protected bool IsAddSyncOfflinePaneInProress(string id) => _panesBeingAdded.Contains(id);

        protected void SetAddSyncOfflinePaneInProress(string id, bool inProgress)
        {
            if (inProgress)
                _panesBeingAdded.Add(id);
            else
                _panesBeingAdded.Remove(id);
        }

        /// <summary>Empties a hidden document pane, so it shows no stale page when shown again.</summary>
        protected void BlankoutTaskPane(CustomTaskPane pane)
        {
            if (pane != null && !pane.Visible)
                (pane.Control as DocWebControl)?.BlankOut();
        }

        protected void BaseDispose()
        {
            BaseShutdown();
            _customTaskPaneURLRetriever = null;
            _ribbon = null;
        }

        /// <summary>Document task panes, keyed by the host window they belong to.</summary>
        protected Dictionary<string, CustomTaskPane> _createdTaskPanes;

        public abstract CustomTaskPane GetCustomTaskPane(string ribbonID);

        /// <summary>Runs a ribbon action: each host first claims its own pane ids.</summary>
        public abstract void OnWorkSiteActionMiddle(string ribbonControlId);

        public virtual void HideCustomTaskPane(string ribbonID)
        {
            CustomTaskPane pane = GetCustomTaskPane(ribbonID);
            if (pane != null)
                pane.Visible = false;
        }

        /// <summary>The visible document pane (a DocWebControl) of the ribbon, or null.</summary>
        public virtual CustomTaskPane GetActiveDocumentCustomTaskPane()
        {
            return _createdTaskPanes?.Values.FirstOrDefault(pane =>
                pane != null && pane.Visible && pane.Control is DocWebControl && !pane.Control.IsDisposed);
        }

        public void HideActiveDocumentCustomTaskPane()
        {
            CustomTaskPane pane = GetActiveDocumentCustomTaskPane();
            if (pane != null)
                pane.Visible = false;
        }

        public IWOfficeTaskPane GetTaskPane()
        {
            return GetActiveDocumentCustomTaskPane()?.Control as IWOfficeTaskPane;
        }

        protected abstract string GetCustomizableRibbonFileName();
        protected abstract string GetDefaultRibbonResourceName();
        protected abstract Assembly GetDefaultRibbonResourceAssembly();

        /// <summary>The customizable ribbon file in the configuration folder.</summary>
        protected string GetResourceFile()
        {
            return Path.Combine(SysWorkFolder.ConfigureFolder, GetCustomizableRibbonFileName());
        }

        /// <summary>
        /// The ribbon XML: the given file when it exists, else the embedded default ribbon.
        /// </summary>
        protected string GetResourceText(string resourceFile)
        {
            if (!string.IsNullOrEmpty(resourceFile) && File.Exists(resourceFile))
            {
                Log.Info("ribbon read from " + resourceFile);
                return File.ReadAllText(resourceFile);
            }

            using (Stream stream = GetDefaultRibbonResourceAssembly().GetManifestResourceStream(GetDefaultRibbonResourceName()))
            {
                if (stream == null)
                {
                    Log.Error("ribbon resource not found: " + GetDefaultRibbonResourceName());
                    return string.Empty;
                }
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

        protected virtual bool CanSyncOfflineOnStartup()
        {
            return true;
        }

        protected virtual void ShowOfflinePaneOnStartup()
        {
        }

        /// <summary>Files open in the host, which the offline scan leaves alone.</summary>
        protected virtual void GetOfflineScanExcludedFiles(List<string> excludedFiles)
        {
        }

        /// <summary>At startup, once the host can parent dialogs, opens the offline pane if needed.</summary>
        protected void SyncOfflineOnStartup()
        {
            if (!CanSyncOfflineOnStartup())
                return;

            var excludedFiles = new List<string>();
            GetOfflineScanExcludedFiles(excludedFiles);
            Log.Debug(string.Format("offline scan on startup, {0} open file(s) excluded", excludedFiles.Count));
            ShowOfflinePaneOnStartup();
        }

        /// <summary>Releases the commands managers; the host's own cleanup follows.</summary>
        protected void BaseShutdown()
        {
            if (_wsWrpCmdMgr != null)
                _wsWrpCmdMgr.CalledRibbon = null;
            _wsWrpCmdMgr = null;
        }
    }
}

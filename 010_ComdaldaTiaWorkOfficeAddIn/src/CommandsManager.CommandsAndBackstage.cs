using System.Threading;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Microsoft.Office.Core;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// The members the other pieces call: commands looked up by id from the configured command
    /// list (iwOfficeAddinsConfig.xml, idWs -> onAction), the Office event re-entry count, and
    /// the backstage view's control callbacks.
    /// </summary>
    public partial class CommandsManager
    {
        /// <summary>Event id of the backstage open menu command in iwOfficeAddinsConfig.xml.</summary>
        private const string BACKSTAGE_VIEW_OPEN_MENU = "WSBackstageViewOpenMenu";

        /// <summary>
        /// The command configured for the id. Each command is created once and reused (the
        /// callers reset its per-run state), so null means the id is not configured or failed to
        /// load; with bThrowError a load failure throws instead.
        /// </summary>
        public IWAddinBaseInterface3 GetCommandByID(string id, bool bThrowError = false)
        {
            return GetNonStandardCommand(id, bThrowError) as IWAddinBaseInterface3;
        }

        /// <summary>A configured command that is not an add-in base command (e.g. a profile helper).</summary>
        internal object GetNonStandardCommand(string id, bool bThrowError = false)
        {
            IWEvent wsEvent = string.IsNullOrEmpty(id) ? null : _wsEvents?.ItemByEventId(id);
            if (wsEvent == null || string.IsNullOrEmpty(wsEvent.OnAction))
            {
                Log.Debug("no command configured for " + id);
                return null;
            }

            if (_miscUtils == null)
            {
                _miscUtils = new MiscUtils();
            }
            return _miscUtils.CreateInstance(wsEvent.AssemblyName, wsEvent.OnAction, bThrowError);
        }

        /// <summary>Gives the command the file to work on; commands without an active file ignore it.</summary>
        internal void SetActiveFile(IWAddinBaseInterface3 command, IWAddinFile file)
        {
            if (file == null) // none given (the enabled/visible checks): the active document's file
                GetActiveDocument4WAddinFile(WOptions, ref file, false);
            switch (command)
            {
                case IWAddinFileHandler c: c.ActiveFile = file; break;
                case IWAddinFilesHandler c: c.ActiveFile = file; break;
                case IWAddinCloseFile c: c.ActiveFile = file; break;
                case IWAddinGetAddinFile c: c.ActiveFile = file; break;
                case IWAddinSavenSync c: c.ActiveFile = file; break;
                case IWAddinFooter c: c.ActiveFile = file; break;
                case IWAddinOleLink c: c.ActiveFile = file; break;
                case IWAddinOleLinks c: c.ActiveFile = file; break;
            }
        }

        /// <summary>Enters an Office event: returns the depth, the matching Leave call must follow.</summary>
        internal int EnterOfficeEventHandling()
        {
            return Interlocked.Increment(ref _cOfficeEventHandling);
        }

        internal int LeaveOfficeEventHandling()
        {
            return Interlocked.Decrement(ref _cOfficeEventHandling);
        }

        internal bool IsInOfficeEventHandling()
        {
            return Volatile.Read(ref _cOfficeEventHandling) > 0;
        }

        internal WAddinCommandExtensibility GetAddinCommandExtensibility()
        {
            return g_objWSExtensibility;
        }

        /// <summary>
        /// Office's own Save: a file that is not the add-in's is left to Office (empty result,
        /// Cancel untouched). Otherwise the save manager handles it and may name the command
        /// that the save goes on to (the FileSave option); empty means it was dealt with.
        /// </summary>
        private string OnFileSave(bool uiVisible, ref bool cancelDefault)
        {
            if (!ShouldHandleFileOp(out IWAddinFile wsFile))
                return string.Empty;
            try
            {
                return _fileSaveManager.HandleOnFileSave(wsFile, uiVisible, ref cancelDefault, out _);
            }
            finally
            {
                (wsFile as System.IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// The open command: runs the open of the shared open command (with the file or folder
        /// the action names, if any). False when the command is no open command.
        /// </summary>
        private bool IsWSOpenFiles(IWAddinBaseInterface baseObject, string strExtraInfo,
            ref IWEnumAttemptFileOperation op, ref IWAddinFiles wFiles4Op, ref object tag4Op,
            ref bool Canceled, ref bool cancelDefault)
        {
            if (!(baseObject is IWAddinOpenFiles wsOpenFiles))
                return false;

            if (!string.IsNullOrEmpty(strExtraInfo))
            {
                wFiles4Op = OpenFromWorkSite(null, strExtraInfo, wsOpenFiles.IsUIVisible, ref op, ref Canceled);
            }
            else
            {
                OpenFromWorkSite(wsOpenFiles, wsOpenFiles.IsUIVisible, ref wFiles4Op, ref op, ref tag4Op, ref Canceled, ref cancelDefault);
            }
            return true;
        }

        /// <summary>
        /// An Office control on the add-in's file that the configured command (idWs = control
        /// id) does instead of Office (Cancel). Other files, or no configured command, are left
        /// to Office.
        /// </summary>
        private void RunConfiguredFileCommand(string id, bool uiVisible, ref bool Cancel)
        {
            if (!ShouldHandleFileOp(out IWAddinFile wsFile))
                return;
            try
            {
                IWAddinBaseInterface3 command = GetCommandByID(id, uiVisible);
                if (command == null)
                    return;

                command.IsUIVisible = uiVisible;
                SetBaseInterface(ref command);
                SetActiveFile(command, wsFile);
                Cancel = true;
                command.Execute();
            }
            finally
            {
                (wsFile as System.IDisposable)?.Dispose();
            }
        }

        /// <summary>Send as attachment: the send command mails a copy of the add-in's file.</summary>
        private void OnFileSendAsAttachment(string id, bool uiVisible, ref bool Cancel)
        {
            RunConfiguredFileCommand(id, uiVisible, ref Cancel);
        }

        /// <summary>
        /// Office mails the PDF itself; for the add-in's file the configured command records the
        /// send in the document's history.
        /// </summary>
        private void OnFileEmailAsPdfEmailAttachment(string id, bool uiVisible)
        {
            bool officeSendsIt = false;
            RunConfiguredFileCommand(id, uiVisible, ref officeSendsIt);
        }

        /// <summary>
        /// Office's upgrade (compatibility mode) of the add-in's file: the file conversion command
        /// converts it and keeps its profile on the new path.
        /// </summary>
        private void OnActionConvert(bool uiVisible, ref bool Cancel)
        {
            RunConfiguredFileCommand("daldaTia.FileConversion", uiVisible, ref Cancel);
        }

        /// <summary>PowerPoint's end review: the host patcher asks and ends it.</summary>
        private void OnEndReview(ref bool Cancel)
        {
            Cancel = true;
            Patcher.BaseOfficeAppPatcher.OnEndReview(Application);
        }

        /// <summary>
        /// Opens a server document read-only for viewing (e.g. the PDF just exported) through the
        /// open command; a type the host cannot open goes to its native application.
        /// </summary>
        internal void OpenDocumentForViewing(IWDocument wDoc, IWOptions options, bool uiVisible)
        {
            if (wDoc == null)
                return;

            ContextItems.Add("daldaTia.SelectedWObject", wDoc);
            try
            {
                IWAddinFiles files = null;
                object tag4Op = null;
                bool cancel = false, cancelDefault = false;
                var op = IWEnumAttemptFileOperation.iwAttemptOpenReadOnly;
                OpenFromWorkSite(null, uiVisible, ref files, ref op, ref tag4Op, ref cancel, ref cancelDefault);
            }
            finally
            {
                ContextItems.RemoveByName("daldaTia.SelectedWObject");
            }
        }

        #region backstage view
        public IWAddinBackstageView GetWSBackstageViewOpenMenu()
        {
            return GetNonStandardCommand(BACKSTAGE_VIEW_OPEN_MENU) as IWAddinBackstageView;
        }

        private IWAddinBackstageView GetWBSView()
        {
            IWAddinBackstageView view = GetWSBackstageViewOpenMenu();
            if (view != null)
            {
                view.ApplicationName = ApplicationName;
                view.ApplicationObject = Application;
                view.IntegratedApplication = OfficeApplication;
            }
            return view;
        }

        /// <summary>
        /// A backstage control: the view says what it means, and a command it names runs as any
        /// other command, with the view's parameters (document, workspace) handed on to it.
        /// </summary>
        public virtual void OnWBSControlAction(string rId, bool uiVisible, ref IWEnumAttemptFileOperation op,
            out IWAddinFiles wFiles, out object tag4Op)
        {
            wFiles = null;
            tag4Op = null;
            IWAddinBackstageView view = GetWBSView();
            if (view == null)
                return;

            view.OnControlAction(rId, BSOpenFilter, out _actionParams);
            if (!string.IsNullOrEmpty(_actionParams.ActionId))
            {
                OnCommandAction(_actionParams.ActionId, uiVisible, ref op, out wFiles, out tag4Op);
            }
        }

        public virtual void OnWBSControlPressed(IRibbonControl control, bool pressed)
        {
            GetWBSView()?.OnControlPressed(control.Id, pressed);
        }

        public bool GetWBSControlEnabled(IRibbonControl control) => GetWBSView()?.GetControlEnabled(control.Id, BSOpenFilter) ?? false;
        public bool GetWBSControlVisible(IRibbonControl control) => GetWBSView()?.GetControlVisible(control.Id, BSOpenFilter) ?? false;
        public bool GetWBSControlPressed(IRibbonControl control) => GetWBSView()?.GetControlPressed(control.Id, BSOpenFilter) ?? false;
        public string GetWBSControlLabel(IRibbonControl control) => GetWBSView()?.GetControlLabel(control.Id, BSOpenFilter) ?? string.Empty;
        public string GetWBSControlSupertip(IRibbonControl control) => GetWBSView()?.GetControlSupertip(control.Id, BSOpenFilter) ?? string.Empty;
        public string GetWBSControlScreentip(IRibbonControl control) => GetWBSView()?.GetControlScreentip(control.Id, BSOpenFilter) ?? string.Empty;
        public object GetWBSControlImage(IRibbonControl control) => GetWBSView()?.GetControlImage(control.Id, BSOpenFilter);
        #endregion

        /// <summary>Trace tags of the add-in's log lines (the caller frame offset).</summary>
        private static class Debugger
        {
            internal const int WAddinOpen = 0;
        }
    }
}

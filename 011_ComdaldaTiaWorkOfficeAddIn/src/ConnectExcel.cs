using System;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using Microsoft.Office.Interop.Excel;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Connects Excel's application events to the commands manager: a workbook opened, saved,
    /// printed or closed, and a window activated. XlRibbon follows the files through its events.
    /// </summary>
    public partial class ConnectExcel : IDisposable
    {
        private CommandsManager _wsCmdMgr;
        private Application _application;
        private bool _disposed;

        internal event OnOfficeFileOpenHandler OnOfficeFileOpened;
        internal event OnOfficeFileCloseHandler OnOfficeFileClose;
        internal event OnOfficeFileUpdatedHandler OnOfficeFileUpdated;
        internal event OnUpdateUIHandler OnUpdateUI;

        public ConnectExcel(CommandsManager wsCmdMgr)
        {
            _wsCmdMgr = wsCmdMgr;
            _application = XlThisAddin.Instance.Application;
            if (_application == null)
                return;

            _application.WorkbookOpen += Application_WorkbookOpen;
            _application.WorkbookBeforeSave += Application_WorkbookBeforeSave;
            _application.WorkbookAfterSave += Application_WorkbookAfterSave;
            _application.WorkbookBeforePrint += Application_WorkbookBeforePrint;
            _application.WorkbookBeforeClose += Application_WorkbookBeforeClose;
            _application.WindowActivate += Application_WindowActivate;
        }

        /// <summary>Workbooks already open when the add-in loads are handled as if just opened.</summary>
        internal void OnStartup()
        {
            if (_wsCmdMgr == null || _application == null || !_application.Visible)
                return;

            foreach (Workbook wb in _application.Workbooks)
            {
                if (wb != null)
                    Application_WorkbookOpen(wb);
            }
        }

        internal void OnShutdown()
        {
            if (_wsCmdMgr == null)
                return;

            _wsCmdMgr.OnShutdown();
            // Cleared so that event handlers which check _wsCmdMgr return early after shutdown.
            _wsCmdMgr = null;
        }

        private void Application_WorkbookOpen(Workbook Wb)
        {
            if (_wsCmdMgr == null || Wb == null)
                return;

            bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
            try
            {
                IWAddinFile wAddinFile = _wsCmdMgr.GetOrAddWAddinFile(Wb, Wb.FullName);
                IWCommandExecuteStatus status = IWCommandExecuteStatus.eOK;
                _wsCmdMgr.HandleOpenedFile(wAddinFile, ref status,
                    (!_application.Visible || Wb.ReadOnly) ? IWEnumAttemptFileOperation.eAttemptToReadOnly : IWEnumAttemptFileOperation.eAttemptToWriteAccess,
                    out IWAddinFile outNewFile, out IWAddinDetectConflictWithDrive wAddinDetectFile, out bool activeFileClosed);
                _wsCmdMgr.UpdateWindowCaption(Wb, Wb.FullName);
                OnOfficeFileOpened?.Invoke(this, new OfficeDocumentCallbackEventArgs(outNewFile?.Object ?? Wb, outNewFile?.FullName ?? Wb.FullName));
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.USER, e, "WorkbookOpen", 0);
            }
            finally
            {
                if (locked)
                    _wsCmdMgr.LeaveOfficeEventHandling();
            }
        }

        private void Application_WorkbookBeforeSave(Workbook Wb, bool SaveAsUI, ref bool Cancel)
        {
            if (_wsCmdMgr == null || Wb == null)
                return;

            _wsCmdMgr.UpdateLinkStreamInfo(_wsCmdMgr.GetOrAddWAddinFile(Wb, Wb.FullName));
        }

        private void Application_WorkbookAfterSave(Workbook Wb, bool Success)
        {
            if (_wsCmdMgr == null || Wb == null || !Success)
                return;

            _wsCmdMgr.UpdateWindowCaption(Wb, Wb.FullName);
            OnOfficeFileUpdated?.Invoke(this, new OfficeDocumentCallbackEventArgs(Wb, Wb.FullName));
        }

        private void Application_WorkbookBeforePrint(Workbook Wb, ref bool Cancel)
        {
            if (_wsCmdMgr == null || Wb == null)
                return;

            _wsCmdMgr.FilePrintOut(_wsCmdMgr.GetOrAddWAddinFile(Wb, Wb.FullName), 0);
        }

        /// <summary>
        /// A workbook of the server is checked in (or unlocked) as it closes; Cancel keeps it open
        /// when the commands manager asks so.
        /// </summary>
        private void Application_WorkbookBeforeClose(Workbook Wb, ref bool Cancel)
        {
            if (_wsCmdMgr == null || Wb == null)
                return;

            bool locked = _wsCmdMgr.EnterOfficeEventHandling() > 0;
            try
            {
                string fullName = Wb.FullName;
                IWCommandExecuteStatus status = IWCommandExecuteStatus.eOK;
                _wsCmdMgr.HandleFileClose(Wb, fullName, ref Cancel, ref status, false);
                if (!Cancel)
                    OnOfficeFileClose?.Invoke(this, new OfficeDocumentCallbackEventArgs(Wb, fullName));
            }
            catch (Exception e)
            {
                Log.PublishException(ExceptionType.USER, e, "WorkbookBeforeClose", 0);
            }
            finally
            {
                if (locked)
                    _wsCmdMgr.LeaveOfficeEventHandling();
            }
        }

        private void Application_WindowActivate(Workbook Wb, Window Wn)
        {
            if (_wsCmdMgr == null)
                return;

            _wsCmdMgr.LastActiveFile = Wb;
            _wsCmdMgr.LastActiveFileName = Wb?.FullName;
            OnUpdateUI?.Invoke(this, new OfficeUIEventArgs(EnumUIUpdateType.eEnableCommands));
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            if (_application != null)
            {
                _application.WorkbookOpen -= Application_WorkbookOpen;
                _application.WorkbookBeforeSave -= Application_WorkbookBeforeSave;
                _application.WorkbookAfterSave -= Application_WorkbookAfterSave;
                _application.WorkbookBeforePrint -= Application_WorkbookBeforePrint;
                _application.WorkbookBeforeClose -= Application_WorkbookBeforeClose;
                _application.WindowActivate -= Application_WindowActivate;
                _application = null;
            }
            _disposed = true;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using daldaTia.IWInterfaces;
using Microsoft.Office.Interop.PowerPoint;

namespace Com.daldaTia.WorkOfficeAddIn;

/// <summary>
/// The start and end of ConnectPowerPoint: the commands manager it hands PowerPoint's events to,
/// its queues and timers, and its subscription to the application's events.
/// </summary>
public partial class ConnectPowerPoint
{
    private CommandsManager _wsCmdMgr;
    private Application _application;

    public ConnectPowerPoint(PptThisAddIn pptThisAddin, CommandsManager wsCmdMgr)
    {
        _pptThisAddin = pptThisAddin;
        _wsCmdMgr = wsCmdMgr;
        _thisLock = new object();
        _arMonitorMarkedSavedDocuments = new ArrayList();
        _arMonitorMarkedSavedDocumentsHash = new Hashtable();
        _aPostSaveDocument = new ArrayList();
        _aBeforeSaveDocument = new Hashtable();
        _aPostOpenDocument = new ArrayList();
        _aPostDownloadOpenDocument = new Dictionary<IWDocument, IWEnumAttemptFileOperation>();
        _aSkipHandleFileCloseEvent = new ArrayList();
        _aDelayOpenFile = new ArrayList();
        _aDelayDownloadReOpen = new Dictionary<IWDocument, IWEnumAttemptFileOperation>();
        _aPostProtectedDocument = new ArrayList();
        _officeFileVisibleCache = new OfficeFileVisibleCache();
        // PowerPoint's default AutoRecover folder; the registry's AutoRecoverPath replaces it.
        _recoverPPTPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "PowerPoint");

        _postSaveTimer = NewTimer(POST_SAVE_TIMER, PostSaveTimer_Tick);
        _updateUITimer = NewTimer(UPDATE_UI_TIMER, UpdateUITimer_Tick);
        _postOpenTimer = NewTimer(POST_OPEN_TIMER, PostOpenTimer_Tick);
        _postDownloadOpenTimer = NewTimer(POST_OPEN_TIMER, PostDownloadOpenTimer_Tick);
        _delayFileOpenTimer = NewTimer(DELAY_OPEN_TIMER, DelayFileOpen_Tick);
        _delayDownloadReopenTimer = NewTimer(DELAY_OPEN_TIMER, DelayDownloadReOpen_Tick);
        _postProtectedTimer = NewTimer(POST_PROTECTED_TIMER, PostProtectedTimer_Tick);

        _application = _pptThisAddin.Application;
        if (_application == null)
            return;

        _application.AfterNewPresentation += Application_AfterNewPresentation;
        _application.PresentationOpen += Application_PresentationOpen;
        _application.PresentationBeforeSave += Application_PresentationBeforeSave;
        _application.PresentationSave += Application_PresentationSave;
        _application.PresentationPrint += Application_PresentationPrint;
        _application.PresentationBeforeClose += Application_PresentationBeforeClose;
        _application.PresentationClose += Application_PresentationClose;
        _application.PresentationCloseFinal += Application_PresentationCloseFinal;
        _application.WindowActivate += Application_WindowActivate;
        _application.WindowDeactivate += Application_WindowDeactivate;
        _application.WindowSelectionChange += Application_WindowSelectionChange;
        _application.ProtectedViewWindowOpen += Application_ProtectedViewWindowOpen;
        _application.ProtectedViewWindowBeforeEdit += Application_ProtectedViewWindowBeforeEdit;
        _application.ProtectedViewWindowBeforeClose += Application_ProtectedViewWindowBeforeClose;
    }

    private static System.Windows.Forms.Timer NewTimer(int interval, EventHandler tick)
    {
        var timer = new System.Windows.Forms.Timer { Interval = interval };
        timer.Tick += tick;
        return timer;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposedValue)
            return;

        if (disposing)
        {
            if (_application != null)
            {
                _application.AfterNewPresentation -= Application_AfterNewPresentation;
                _application.PresentationOpen -= Application_PresentationOpen;
                _application.PresentationBeforeSave -= Application_PresentationBeforeSave;
                _application.PresentationSave -= Application_PresentationSave;
                _application.PresentationPrint -= Application_PresentationPrint;
                _application.PresentationBeforeClose -= Application_PresentationBeforeClose;
                _application.PresentationClose -= Application_PresentationClose;
                _application.PresentationCloseFinal -= Application_PresentationCloseFinal;
                _application.WindowActivate -= Application_WindowActivate;
                _application.WindowDeactivate -= Application_WindowDeactivate;
                _application.WindowSelectionChange -= Application_WindowSelectionChange;
                _application.ProtectedViewWindowOpen -= Application_ProtectedViewWindowOpen;
                _application.ProtectedViewWindowBeforeEdit -= Application_ProtectedViewWindowBeforeEdit;
                _application.ProtectedViewWindowBeforeClose -= Application_ProtectedViewWindowBeforeClose;
                _application = null;
            }

            foreach (var timer in new[] { _postSaveTimer, _updateUITimer, _postOpenTimer, _postDownloadOpenTimer, _delayFileOpenTimer, _delayDownloadReopenTimer, _postProtectedTimer, _sdTimer })
                timer?.Dispose();
        }
        disposedValue = true;
    }
}

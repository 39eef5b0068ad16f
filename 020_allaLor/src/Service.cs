/*
 * A Windows service that listens on a named pipe for update messages and launches an updater
 * executable in a user session in response. Install, manual-check and check messages are turned
 * into queued requests and signalled through requestPending. A single monitor loop drains the
 * queue, hands each request to the shared UpdateInvoker and then blocks until the updater process
 * exits. When no request arrives within the configured interval, the loop tries a forced check
 * instead. Settings-changed messages skip the queue: the handler writes them to the registry and
 * may start a manual check at once. lockObject serializes every UpdateInvoker call across both
 * paths. OnStop signals stopMonitor and gives the loop five seconds to set exitMonitor.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Configuration;
using System.Threading;
using daldaTiaStayExecCommon;
using daldaTia.iwObjects;
using Log = daldaTiaStayExecCommon.Log;
using System.IO;
using Microsoft.Win32;


namespace allaLor
{
  public class Service : ServiceBase
  {
    /// <summary>
    /// Static so that the message handler and the monitor loop lock the same object around every
    /// updateInvoker call.
    /// </summary>
    private static object lockObject = new object();
    /// <summary>
    /// Index 0 of the wait array; OnStop sets it. Because it is an AutoResetEvent, one Set releases
    /// one wait and then resets.
    /// </summary>
    protected AutoResetEvent stopMonitor;
    /// <summary>
    /// Set in MonitorTask's finally block. OnStop waits on it so it knows the loop has ended.
    /// </summary>
    protected AutoResetEvent exitMonitor;
    /// <summary>
    /// Index 1 of the wait array. It is set after each request is queued.
    /// </summary>
    protected AutoResetEvent requestPending;
    /// <summary>
    /// The loop leaves only when this flag is true and the last wait returned the stop index.
    /// </summary>
    protected bool bStopRequested;
    private System.ComponentModel.IContainer components;
    private static WIPCLocalMachineServer wipcServer = new WIPCLocalMachineServer(PIPENAME_UPDATEMANAGER);
    private static ConfigurationVault configurationVault = new ConfigurationVault();
    /// <summary>
    /// DispatchMessage fills this queue and MonitorTask drains it. A null result from Dequeue ends
    /// the current drain pass.
    /// </summary>
    private static LegitimizingQueue<UpdateManagerRequest> requests = new LegitimizingQueue<UpdateManagerRequest>();
    private const string PIPENAME_UPDATEMANAGER = "daldaTia Work Update Manager service pipe";
    /// <summary>
    /// True only when the pipe server started. It decides whether the monitor loop starts and
    /// whether OnStop has anything to shut down.
    /// </summary>
    private bool Running { get; set; }
    UpdateInvoker updateInvoker = new UpdateInvoker();

    #region Initialization

    public Service()
    {
      InitializeComponent();

      stopMonitor = new AutoResetEvent(false);
      exitMonitor = new AutoResetEvent(false);
      requestPending = new AutoResetEvent(false);
    }

    private void StartMonitoring()
    {
      ActionRunner.Run_Async(() => { MonitorTask(); });
    }

    /// <summary>
    /// Runs until a stop is requested. Each pass waits for a stop, a request or the check interval,
    /// then acts on whichever came first. Exceptions inside one pass are logged and the loop goes
    /// on.
    /// </summary>
    private void MonitorTask()
    {
      Log.TraceEnter();
      try
      {
        int monitorEvent = RequestEvents.NOT_SET;

        // The loop needs both conditions. A stop signal without bStopRequested, or the flag
        // without a stop result from the wait, keeps it running.
        while ((monitorEvent != RequestEvents.WAITPRIORITY_STOPMONITOR) || (!this.bStopRequested))
        {
          try
          {
            // Returns 0 for stop, 1 for a request, or WaitHandle.WaitTimeout when the interval
            // passes. The wait has no time limit while auto-update is disabled.
            monitorEvent = WaitForRequest(GetCheckForUpdateInterval());

            if (monitorEvent == RequestEvents.WAITPRIORITY_REQUEST)
            {
              UpdateManagerRequest request = null;

              int processEvent = RequestEvents.SENTINEL_NOEVENT;
              // Handles one queued request at a time. After handing a request to the invoker, it
              // waits for the updater to exit before taking the next, so runs never overlap.
              do
              {
                request = requests.Dequeue();

                if (request is CheckForUpdateRequest)
                {
                  CheckForUpdate(request.SessionId);
                }
                else if (request is CheckForUpdateManualRequest)
                {
                  CheckForUpdateManual(request.SessionId);
                }
                else if (request is InstallUpdateRequest)
                {
                  InstallUpdate(request.SessionId);
                }

                Log.Debug("request == null: " + (request == null).ToString());
                if (request != null)
                {
                  processEvent = WaitForProcess();
                }
                Log.Debug("processEvent == RequestEvents.WAITPRIORITY_STOPMONITOR: " + (processEvent == RequestEvents.WAITPRIORITY_STOPMONITOR).ToString());

                if (processEvent == RequestEvents.WAITPRIORITY_STOPMONITOR)
                {
                  monitorEvent = RequestEvents.WAITPRIORITY_STOPMONITOR;
                }

              // A null request means the queue is empty, so the pass ends without waiting for a
              // process.
              if (request == null)
                break;
                

              } while (processEvent != RequestEvents.WAITPRIORITY_STOPMONITOR);
            }
            else if (monitorEvent == WaitHandle.WaitTimeout)
            {
              // No request arrived within the interval, so the service tries a time-based check
              // instead.
              ForcedCheckForUpdate();
            }
          }
          catch(Exception exc)
          {
            Log.PublishException(ExceptionType.Error, exc, "request loop");
            // Resets the event so that a failed pass is not read as a stop, and the loop
            // continues.
            monitorEvent = RequestEvents.NOT_SET;
          }
        }
      }
      catch (Exception exc)
      {
        Log.PublishException(ExceptionType.Error, exc, "SettingMonitorTask");
      }
      finally
      {
        // Runs even when the loop throws, so OnStop's wait does not have to run out its full five
        // seconds.
        exitMonitor.Set();
      }
      Log.TraceExit();
    }

    protected override void OnStart(string[] args)
    {
      // The handler is attached before Start so that no message arriving at startup is missed.
      wipcServer.ReceivedMessage += WipcServer_ReceivedMessage;
      this.Running = wipcServer.Start();
      if (this.Running == true)
        StartMonitoring();
    }

    /// <summary>
    /// Each of the three request types is queued before requestPending is set, so the woken loop
    /// finds the item. Settings-changed messages are handled right away, and any other message type
    /// is ignored.
    /// </summary>
    internal void DispatchMessage(WIPCMessageBase message)
    {
      var wipcInstallUpdateMessage = message as WIPCInstallUpdateMessage;
      if (wipcInstallUpdateMessage != null)
      {
        var request = new InstallUpdateRequest(wipcInstallUpdateMessage);
	requests.QueueMessage(request);
        requestPending.Set();
        return;
      }

      var wipcCheckForUpdateManualMessage = message as WIPCCheckForUpdateManualMessage;
      if (wipcCheckForUpdateManualMessage != null)
      {
        var request = new CheckForUpdateManualRequest(wipcCheckForUpdateManualMessage);
        requests.QueueMessage(request);
        requestPending.Set();
        return;
      }

      var wipcCheckForUpdateMessage = message as WIPCCheckForUpdateMessage;
      if (wipcCheckForUpdateMessage != null)
      {
        var request = new CheckForUpdateRequest(wipcCheckForUpdateMessage);
	requests.QueueMessage(request);
        requestPending.Set();
        return;
      }

      var wipcUpdateManagerSettingsChangedMessage = message as WIPCUpdateManagerSettingsChangedMessage;
      if (wipcUpdateManagerSettingsChangedMessage != null)
      {
        UpdateManagerSettingsChanged(wipcUpdateManagerSettingsChangedMessage, wipcUpdateManagerSettingsChangedMessage.SessionId);
      }
    }

    /// <summary>
    /// The old channel must be read before WriteUserSettings overwrites it. For example, a stored
    /// channel "A" and an incoming "B" give true, so the mark file is erased and a manual check
    /// follows. Reading after the write would compare "B" with "B" and never trigger that check.
    /// </summary>
    private void UpdateManagerSettingsChanged(WIPCUpdateManagerSettingsChangedMessage message, int sessionId)
    {
      bool bChannelIsChanging = UserSettingPersistence.ChannelIsChanging(message.UpdateChannelId);

      UserSettingPersistence.WriteUserSettings(message.AutoDownloadUpdate, message.UpdateChannelId);
      Log.Info(string.Format(LogMessages.UPDATE_MANAGER_SETTINGS_CHANGED, message.AutoDownloadUpdate, message.UpdateChannelId));

      if (bChannelIsChanging)
      {
        // CheckForUpdateManual locks lockObject again on this same thread. A C# lock is reentrant,
        // so the nested lock does not deadlock.
        lock (lockObject)
        {
          MarkAccess.EraseMarkFile();
          CheckForUpdateManual(sessionId);
        }
      }
    }

    /// <summary>
    /// A fresh configuration snapshot is taken on each call, so a change to auto-update takes
    /// effect on the next request. Nothing is launched while auto-update is disabled.
    /// </summary>
    private void InstallUpdate(int sessionId)
    {
      var configuration = configurationVault.TakeConfigurationSnapshot();

      if (configuration.AutoUpdateEnabled)
      {
        lock (lockObject)
        {
          Log.Info(LogMessages.UPDATE_SHOULD_BE_INSTALLED);
          updateInvoker.InvokeInstallUpdate(configuration.DaldaTiaUpdaterFullPath, sessionId);
        }
      }
    }

    private void CheckForUpdateManual(int sessionId)
    {
      var configuration = configurationVault.TakeConfigurationSnapshot();

      if (configuration.AutoUpdateEnabled)
      {
        lock (lockObject)
        {
          Log.Info(LogMessages.MANUAL_UPDATE_SELECTED);
          updateInvoker.InvokeCheckForUpdateManual(configuration.DaldaTiaUpdaterFullPath, sessionId);
        }
      }
    }

    private void CheckForUpdate(int sessionId)
    {
      var configuration = configurationVault.TakeConfigurationSnapshot();

      if (configuration.AutoUpdateEnabled)
      {
        lock (lockObject)
        {
          Log.Debug(LogMessages.CHECK_FOR_UPDATE_REQUESTED);
          updateInvoker.InvokeCheckForUpdate(configuration.DaldaTiaUpdaterFullPath, sessionId);
        }
      }
    }

    /// <summary>
    /// Gives up early when auto-update is off, when more than one user is logged on, or when the
    /// work agent is running. Otherwise it launches a check only if the interval has passed since
    /// the last invocation of any kind. With an interval of 3600, an invocation 3000 seconds ago
    /// skips the check and one 3700 seconds ago runs it. InvokedLastTime starts at
    /// DateTime.MinValue, so the first forced check is always due.
    /// </summary>
    private void ForcedCheckForUpdate()
    {
      var configuration = configurationVault.TakeConfigurationSnapshot();

      if (!configuration.AutoUpdateEnabled)
      {
        Log.Info(LogMessages.ABORT_FORCED_CHECK_FOR_UPDATE_AUTOUPDATE_DISABLED);
        return;
      }
      if (UserContextExecutor.GetLogonUserCount() > 1)
      {
        Log.Info(LogMessages.ABORT_FORCED_CHECK_FOR_UPDATE_MUTLI_SESSIONS);
	return;
      }
      if (UserContextExecutor.IsWorkAgentRunning())
      {
        Log.Info(LogMessages.ABORT_FORCED_CHECK_FOR_UPDATE_WORK_AGENT_RUNNING);
	return;
      }

      lock (lockObject)
      {
        if ((DateTime.Now - updateInvoker.InvokedLastTime).TotalSeconds > configuration.CheckForUpdateIntervalSeconds)
        {
          Log.Debug(LogMessages.CHECK_FOR_UPDATE_DUE);
          // A forced check has no requesting session, so it runs in the session of the logged-on
          // user.
          int sessionId = UserContextExecutor.GetLogonUserSessionId();
          updateInvoker.InvokeCheckForUpdate(configuration.DaldaTiaUpdaterFullPath, sessionId);
        }
      }
    }

    /// <summary>
    /// An infinite timeout while auto-update is off means the loop wakes only for stop or request
    /// signals and never for forced checks.
    /// </summary>
    private TimeSpan GetCheckForUpdateInterval()
    {
      var configuration = configurationVault.TakeConfigurationSnapshot();

      if (!configuration.AutoUpdateEnabled)
      {
        return Timeout.InfiniteTimeSpan;
      }
      return TimeSpan.FromSeconds(configuration.CheckForUpdateIntervalSeconds);
    }

    private void WipcServer_ReceivedMessage(WIPCMessageBase message)
    {
      Log.Info(string.Format("A message of type '{0}' has been received by daldaTiaUpdateManager's named pipe.", message.TypeFullName));
      DispatchMessage(message);
    }

    protected override void OnStop()
    {
      Log.TraceEnter();

      // The flag is set before stopMonitor is signalled, so the loop sees both conditions when it
      // wakes.
      bStopRequested = true;

      if (this.Running == true)
      {
        stopMonitor.Set();
        // The service waits at most five seconds for the loop and then stops the pipe server
        // whether or not the loop has ended.
        exitMonitor.WaitOne(5000);
        this.Running = !wipcServer.Stop();
      }
      Log.TraceExit((!this.Running).ToString());
    }
    #endregion Initialization

    #region WaitLoop
    /// <summary>
    /// WaitAny returns the lowest signalled index, so a stop outranks a pending request when both
    /// are set. An exception is swallowed and gives NOT_SET (-2), which the loop treats as neither
    /// event and simply waits again.
    /// </summary>
    protected virtual int WaitForRequest(TimeSpan timeout)
    {
      Log.TraceEnter();
      int eventIndex = RequestEvents.NOT_SET;
      RequestEvents requestEvents = new RequestEvents(stopMonitor, requestPending);

      try
      {
        System.Threading.WaitHandle[] handles = requestEvents.Events;
        eventIndex = System.Threading.WaitHandle.WaitAny(handles, timeout);
        
      }
      catch
      {

      }
      Log.TraceExit("eventIndex: " + eventIndex);

      return eventIndex;
    }
    #endregion WaitLoop


    #region Worker events
    #endregion Worker events

    #region Utility
      
    /// <summary>
    /// Polls once a second while an updater process is running. It logs progress when the elapsed
    /// TimeSpan's Minutes component exceeds 1, which first happens two minutes after the last log
    /// line, and then resets the timer. It does not wait on stopMonitor, so a stop arriving during
    /// this poll is seen only after the updater exits. As written, it returns SENTINEL_NOEVENT.
    /// </summary>
    protected virtual int WaitForProcess()
    {
      Log.TraceEnter();
      int eventIndex = RequestEvents.SENTINEL_NOEVENT;

      Configuration configuration = configurationVault.TakeConfigurationSnapshot();
      DateTime waitcheckDatetime = DateTime.Now;
      
      Log.Info("Waiting for daldaTia Updater to exit, start = " + DateTime.Now.ToString());

      while (this.IsChildProcessRunning(configuration.DaldaTiaUpdaterFullPath) == true)
      {
        this.SystemThreadingThreadSleep(1000);
        if ((DateTime.Now - waitcheckDatetime).Minutes > 1)
        {
          Log.Info("Waiting for daldaTia Updater to exit");
           waitcheckDatetime = DateTime.Now;
        }
      }

      Log.TraceExit("eventIndex: " + eventIndex);
      return eventIndex;
    }

    /// <summary>
    /// Matches processes by the executable's file name without extension, not by parent process. It
    /// returns true as soon as any match has not exited, and false when none are found.
    /// </summary>
    protected bool IsChildProcessRunning(string processFullPath)
    {
      Log.TraceEnter();
      bool isProcessRunning = false;

      var processes = daldaTia.Utilities.IWorkProcess.GetProcessesByName(Path.GetFileNameWithoutExtension(processFullPath));

      if ((processes != null) && (processes.Length > 0))
      {
        foreach (var process in processes)
        {
          if (process.HasExited == false)
          {
            isProcessRunning = true;
            break;
          }
        }
      }
      return isProcessRunning;
    }

    protected void SystemThreadingThreadSleep(int nMilliseconds)
    {
      Thread.Sleep(nMilliseconds);
    }
    #endregion Utility

    #region Implementation of IDisposable

    private bool disposed = false;
    /// <summary>
    /// The disposed flag makes the release of the events and the pipe server happen only once.
    /// wipcServer is static and set to null here, so a later instance of the service could not use
    /// it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      if (!this.disposed)
      {
        // If disposing equals true, dispose all managed 
        // and unmanaged resources.
        if (disposing)
        {
          // Release managed resources.
          stopMonitor.Dispose();
          stopMonitor = null;
          exitMonitor.Dispose();
          exitMonitor = null;
          wipcServer.Dispose();
          wipcServer = null;
        }

        // Note disposing has been done.
        disposed = true;
      }

      base.Dispose(disposing);
        
      base.Dispose(disposing);
    }
    #endregion Implementation of IDisposable

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      this.ServiceName = "imUpdateManagerService";
    }

    #endregion
  }

  /// <summary>
  /// The constants double as indices into the WaitAny array and as loop states. NOT_SET and
  /// SENTINEL_NOEVENT are negative, so they cannot be mistaken for a real index.
  /// </summary>
  public class RequestEvents
  {
    public const int NOT_SET = -2;
    public const int SENTINEL_NOEVENT = -1;
    public const int WAITPRIORITY_STOPMONITOR = 0;
    public const int WAITPRIORITY_REQUEST = 1;

    /// <summary>
    /// Events returns this same array, not a copy, so the wait uses the service's own event
    /// objects.
    /// </summary>
    public AutoResetEvent[] events = new AutoResetEvent[2];

    public RequestEvents(AutoResetEvent stopMonitor, AutoResetEvent request)
    {
      events[WAITPRIORITY_STOPMONITOR] = stopMonitor;
      events[WAITPRIORITY_REQUEST] = request; 
    }

    public AutoResetEvent[] Events 
    {
      get { return this.events; } 
    }
    
  }
}

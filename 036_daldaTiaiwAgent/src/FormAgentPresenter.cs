using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace daldaTia.iwAgent
{
  /// <summary>
  /// FormAgentPresenter is the presenter class that controls the ui/view and the model.
  /// This class interacts with the model, updates the state of the view depends on certain events and
  /// subscribes to the trigger of view which in turn triggers the model to update.
  /// </summary>
  /// <remarks>
  /// As for now the FormAgentPresenter doesn't actually know anything about manage service or agents.
  /// Given the implementation of FormAgent class, any future implementation of a preferences dialog would
  /// require tight integration with manage or agent class.
  /// </remarks>
  /// 
  public class FormAgentPresenter
  {
    // service managers control each of the service activities
    protected List<WServiceManager> ServiceManagers { get; set; }
    protected IWNotificationManager NotificationManager { get; set; }

    protected IWUpdateManager UpdateManager { get; set; }
    private readonly object _lock = new object();

    protected IWViewManager ViewManager { get; set; }

    /// <summary>
    /// no parameterless constructor
    /// </summary>
    protected FormAgentPresenter()
    {
    }

    /// <summary>
    /// construct 
    /// </summary>
    /// <param name="v"></param>
    public FormAgentPresenter(
      IViewAgentForm v)
      : base()
    {
      // Every manager and event subscription below depends on the view, so a null view fails here
      // rather than later.
      if (v == null)
      {
        throw new ArgumentNullException(
          "v",
          "null IViewAgentForm object");
      }
      View = v;

      ServiceManagers = new List<WServiceManager>();

      // The order matters. The notification and update managers are built from ViewManager, so it
      // must exist first. RegisterEventHandlers runs last because it subscribes to ViewManager.
      ViewManager = WViewManager.CreateInstance(v);
      NotificationManager = WNotificationManager.CreateInstance(ViewManager);
      UpdateManager = WUpdateManager.CreateInstance(ViewManager);

      RegisterEventHandlers();
    }

    #region properties 
    protected IViewAgentForm View { get; set; }
    #endregion 

    #region private helpers 
    private void RegisterEventHandlers()
    {
      View.ViewLoad += View_ViewLoad;
      View.ViewClosing += View_ViewClosing;
      View.HideViewClick += View_HideViewClick;
      View.ShowViewClick += View_ShowViewClick;
      View.ClearAllNotificationsClick += View_ClearAllNotificationsClick;
      View.DisplayedOptionChanged += View_DisplayedOptionChanged;

      View.UpdateSettingsClick += View_UpdateSettingsClick;
      View.AboutUpdateClick += View_AboutUpdateClick;

      View.ViewNavigateBack += View_ViewNavigateBack;
      View.WhatIsNewClick += View_WhatIsNewClick;
      View.InstallUpdateClick += View_InstallUpdateClick;
      View.CheckUpdatesClick += View_CheckUpdatesClick;
      View.CancelUpdateClick += View_CancelUpdateClick;
      View.RestartMachineClick += View_RestartMachineClick;
      View.BeforeRestart += View_BeforeRestart;
      View.DismissClick += View_DismissClick;

      ViewManager.DisplayNotification += ViewManager_DisplayNotification;
    }

    /// <summary>
    /// before restart
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="selfOnly">true, restart iwagent only; false, restart machine</param>
    private void View_BeforeRestart(object sender, bool selfOnly)
    {
      Log.Info(string.Format(
        "restart {0}, self-only: {1}",
        "iwagent",
        selfOnly));

      // only stop iwagentbackground and iwsingleton
      if (!selfOnly)
      {
        Log.Info("stop iwagentbackground if running");
        WBackgroundAgentStarter.StopIfRunning(null);

        Log.Info("stop iwlbackground if running");
        WBackgroundIwlStarter.StopIfRunning(null);

        Log.Info("stop iwsingleton if running");
        StopProcess("iwsingleton");
      }
    }

    /// <summary>
    /// view manager display notice 
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void ViewManager_DisplayNotification(object sender, WServiceEventArgs e)
    {
      // No service manager is the sender here, so null is passed.
      DisplayNotification(null, e);
    }

    /// <summary>
    /// view restart machine click
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_RestartMachineClick(object sender, EventArgs e)
    {
      UpdateManager.RestartMachine();
    }

    /// <summary>
    /// view cancel update click
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_CancelUpdateClick(object sender, EventArgs e)
    {
      UpdateManager.OnCancelUpdate();
    }

    /// <summary>
    /// view check update click
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_CheckUpdatesClick(object sender, EventArgs e)
    {
      UpdateManager.CheckUpdates();
    }

    /// <summary>
    /// view install update click
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_InstallUpdateClick(object sender, EventArgs e)
    {
      UpdateManager.InstallUpdate();
    }

    /// <summary>
    /// show what is new
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_WhatIsNewClick(object sender, EventArgs e)
    {
      UpdateManager.ShowWhatIsNew();
    }

    /// <summary>
    /// view navigate back click
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_ViewNavigateBack(object sender, EventArgs e)
    {
      ViewManager.NavigateBack();
    }

    /// <summary>
    /// show about update
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_AboutUpdateClick(object sender, EventArgs e)
    {
      UpdateManager.ShowAboutUpdate();
    }

    /// <summary>
    /// show update settings
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_UpdateSettingsClick(object sender, EventArgs e)
    {
      UpdateManager.ShowUpdateSettings();
    }

    /// <summary>
    /// view dismiss click
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event arguments</param>
    private void View_DismissClick(object sender, EventArgs e)
    {
      UpdateManager.ShowDismis();
    }

    /// <summary>
    /// displayed menu option changed
    /// </summary>
    /// <param name="sender">senfer object</param>
    /// <param name="e">DisplayedOptionChangedEventArgs object</param>
    protected void View_DisplayedOptionChanged(object sender, DisplayedOptionChangedEventArgs e)
    {
      switch (e.OptionType)
      {
        // user selects to display all notification
        case EDisplayedOption.ShowAllNotifications:
          {
            // Nothing is persisted or redrawn when the option is already the current one.
            if (!WAgentOptions.Instance.ShowAllNotifications)
            {
              WAgentOptions.Instance.ShowAllNotifications = true;
              WAgentOptions.Instance.Persist();

              // The three display options are set explicitly so exactly one stays checked in the
              // menu.
              View.SetDisplayedOption(
                EDisplayedOption.ShowAllNotifications,
                true);
              View.SetDisplayedOption(
                EDisplayedOption.ShowAttentionsOnly,
                false);
              View.SetDisplayedOption(
                EDisplayedOption.ShowNoNotifications,
                false);
            }
          }
          break;

        // user selects to only display needing attention notifications
        case EDisplayedOption.ShowAttentionsOnly:
          {
            if (!WAgentOptions.Instance.ShowAttentionsOnly)
            {
              WAgentOptions.Instance.ShowAttentionsOnly = true;
              WAgentOptions.Instance.Persist();

              View.SetDisplayedOption(
                EDisplayedOption.ShowAttentionsOnly,
                true);
              View.SetDisplayedOption(
                EDisplayedOption.ShowAllNotifications,
                false);
              View.SetDisplayedOption(
                EDisplayedOption.ShowNoNotifications,
                false);
            }
          }
          break;

        // user selects to display no notification
        case EDisplayedOption.ShowNoNotifications:
          {
            if (!WAgentOptions.Instance.ShowNoNotifications)
            {
              WAgentOptions.Instance.ShowNoNotifications = true;
              WAgentOptions.Instance.Persist();

              View.SetDisplayedOption(
                EDisplayedOption.ShowNoNotifications,
                true);
              View.SetDisplayedOption(
                EDisplayedOption.ShowAllNotifications,
                false);
              View.SetDisplayedOption(
                EDisplayedOption.ShowAttentionsOnly,
                false);
            }
          }
          break;

        case EDisplayedOption.AutoDownloadUpdate:
          {
            UpdateManager.OnAutoDownloadOptionChanged((bool)e.OptionValue);
          }
          return;

        case EDisplayedOption.SelectedUpdateChannel:
          {
            UpdateManager.OnUpdateChannelSelectionChanged((string)e.OptionValue);        
          }
          break;
      }
    }

    /// <summary>
    /// clear all notifications
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">clear all notifications clicked</param>
    protected void View_ClearAllNotificationsClick(object sender, EventArgs e)
    {
      NotificationManager.ClearAllNotifications();
    }

    /// <summary>
    /// show the view
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">show view clicked</param>
    protected void View_ShowViewClick(object sender, EventArgs e)
    {
      ViewManager.Show();
    }

    /// <summary>
    /// hide the view
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">hide view clicked</param>
    protected void View_HideViewClick(object sender, EventArgs e)
    {
      ViewManager.Hide();
    }

    /// <summary>
    /// close the view
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">view closed</param>
    protected void View_ViewClosing(object sender, FormClosingEventArgs e)
    {
      Log.TraceEnter();

      // before any service manager is to stop
      StopServices();

      WAgentOptions.Instance.Persist();

      Log.TraceExit();
    }

    /// <summary>
    /// stop process
    /// </summary>
    /// <param name="procName"></param>
    protected void StopProcess(string procName)
    {
      // One try wraps the whole loop, so a failing Kill leaves the remaining same-session
      // processes running. The exception is published, not rethrown.
      try
      {
        var processes = IWorkProcess.GetProcessesByName(procName);
        if (processes == null)
        {
          return;
        }

        // get current session
        var currentSessionId = IWorkProcess.GetCurrentProcess().SessionId;

        // kill the processes running in the current session
        foreach (var process in processes)
        {
          // Only processes in this session are killed, so other users' instances on the same
          // machine stay untouched.
          if (process.SessionId == currentSessionId)
          {
            process.Kill();
          }
        }

        // This is logged even when no process matched.
        Log.Debug(string.Format("stopped process {0}", procName));
      }
      catch (Exception ex)
      {
        WProdCloudLog.PublishException(
          ExceptionType.IW_INTERNAL_EXCEPTION,
          ex,
          "StopProcess");
      }
    }

    /// <summary>
    /// stop stale iwsignlton process
    /// </summary>
    /// <param name="procName"></param>
    protected void StopStaleProcess(string procName)
    {
      // One try wraps the whole loop, so an exception from any process ends the scan for the rest.
      // The exception is published, not rethrown.
      try
      {
        var processes = IWorkProcess.GetProcessesByName(procName);

        if (processes == null)
        {
          return;
        }

        // get current session
        var currentProcess = IWorkProcess.GetCurrentProcess();
        var currentSessionId = currentProcess.SessionId;

        foreach (var process in processes)
        {          
          var processStartTime = process.StartTime;
          if (process.SessionId == currentSessionId)
          {
            // make a 30 seconds window
            if ((currentProcess.StartTime - processStartTime).TotalSeconds > 30)
            {
              var stayActiveDir = IWorkDirectoryInfo.CreateInstance(
                Path.Combine(Assembly.GetExecutingAssembly().GetDirectoryName(), "help"));
              // The kill also needs the help folder to exist and to be newer than the process. If
              // the folder is missing, nothing is killed.
              if (stayActiveDir.Exists &&
                  (processStartTime < stayActiveDir.CreationTime))
              {
                // this process is created before the help folder,
                // it should be stale
                Log.Info(string.Format(
                  "stop stale process {0}, pid: {1}, start time: {2}, compared installation time: {3}",
                  procName,
                  process.Id,
                  processStartTime,
                  stayActiveDir.CreationTime));
                process.Kill();
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        WProdCloudLog.PublishException(
          ExceptionType.IW_INTERNAL_EXCEPTION,
          ex,
          "StopStaleProcess");
      }
    }

    /// <summary>
    /// on view load
    /// </summary>
    /// <param name="sender">view</param>
    /// <param name="e">event arguments</param>
    protected void View_ViewLoad(object sender, EventArgs e)
    {
      Log.TraceEnter();

      // default display option for notifications
      View.SetDisplayedOption(EDisplayedOption.ShowAttentionsOnly, WAgentOptions.Instance.ShowAttentionsOnly);
      View.SetDisplayedOption(EDisplayedOption.ShowAllNotifications, WAgentOptions.Instance.ShowAllNotifications);
      View.SetDisplayedOption(EDisplayedOption.ShowNoNotifications, WAgentOptions.Instance.ShowNoNotifications);

      if (UpdateManager.ShouldHideAutoUpdateMenu())
      {
        View.HideAutoUpdateMenu();
      }

      // stop stale idsingleton
      StopStaleProcess("iwsingleton");

      StartServices();

      // start background agent
      WBackgroundAgentStarter.StartIfNotRunning(null);

      // start iwl background agent
      WBackgroundIwlStarter.StartIfNotRunning(null);

      // start staystart service
      WdaldaTiaStayexecStarter.StartIfNotRunning();

      // kick off an silent update check to ensure iwagent menu reflect the latest state of update
      UpdateManager.SilentCheckUpdates();

      Log.TraceExit();
    }

    /// <summary>
    /// start services
    /// </summary>
    protected void StartServices()
    {
      // create service managers
      if (ServiceManagers.Count == 0)
      {
        AddManager(WServiceManagerFactory.CreateStatusReportServiceManager());
        AddManager(WServiceManagerFactory.CreateAutoupdateServiceManager());
        AddManager(WServiceManagerFactory.CreateSyncCheckinServiceManager());
      }

      // start services
      foreach (var mgr in ServiceManagers)
      {
        // Each manager has its own try, so one failing manager does not keep the others from
        // starting.
        try
        {
          if (mgr.Start())
          {
            Log.Info(string.Format("started service manager: {0}", mgr.Name));
          }
          else
          {
            Log.Error(string.Format("failed to start service manager: {0}", mgr.Name));
          }
        }
        catch (Exception ex)
        {
          WProdCloudLog.PublishException(
            ExceptionType.IW_INTERNAL_EXCEPTION,
            ex,
            string.Format("service manager: {0}", mgr.Name));
        }
      }
    }

    /// <summary>
    /// add manager
    /// </summary>
    /// <param name="mgr">manager created from the factory</param>
    protected void AddManager(WServiceManager mgr)
    {
      // A null manager from the factory is skipped. The handler is attached before the manager
      // joins the list that StartServices iterates.
      if (mgr != null)
      {
        mgr.DisplayMessage += Mgr_DisplayMessage;

        ServiceManagers.Add(mgr);
      }
    }

    /// <summary>
    /// event handler for message display
    /// </summary>
    /// <param name="sender">sender service manager</param>
    /// <param name="e">event arguments</param>
    protected void Mgr_DisplayMessage(WServiceManager sender, WServiceEventArgs e)
    {
      // lock for display message
      lock (_lock)
      {
        if (e is WUpdateEventArgs)
        {
          ProcessAutoUpdateMessage(sender, e as WUpdateEventArgs);
        }
        else
        {
          DisplayNotification(sender, e);
        }
      }
    }

    /// <summary>
    /// process auto updates
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">Windows.BaseObjects.WUpdateEventArgs</param>
    private void ProcessAutoUpdateMessage(WServiceManager sender, WUpdateEventArgs e)
    {
      // The `as` casts give null if the argument type does not match the activity type. Activity
      // types not listed here are ignored.
      switch (e.ActivityType)
      {
        case WIPCActivityType.IPC_UPDATE_AVAIL:
          UpdateManager.OnUpdateAvailable(e as WUpdateAvailableEventArgs);
          break;

        case WIPCActivityType.IPC_UPDATE_DOWNLOADED:
          UpdateManager.OnUpdateDownloaded(e as WUpdateDownloadedEventArgs);
          break;

        case WIPCActivityType.IPC_UPDATE_INSTALLED:
          UpdateManager.OnUpdateInstalled(e as WUpdateInstalledEventArgs);
          break;

        case WIPCActivityType.IPC_UPDATE_CHECKED:
          // not displayed on notification menu
          UpdateManager.OnUpdateChecked(e as WUpdateCheckedEventArgs);
          break;

        case WIPCActivityType.IPC_DOWNLOADING:
          UpdateManager.OnDownloadingUpdate();
          break;

        case WIPCActivityType.IPC_INSTALLING:
          UpdateManager.OnInstallingUpdate();
          break;

        case WIPCActivityType.IPC_UNATTENDED_INSTALLED:
          UpdateManager.OnUnattendedUpdateInstalled(e as WUnattendedUpdateInstalledEventArgs);
          break;
      }
    }

    /// <summary>
    /// display notifications
    /// </summary>
    /// <param name="sender">sender service manager</param>
    /// <param name="e">event arguments</param>
    private void DisplayNotification(object sender, WServiceEventArgs e)
    {
      Log.Debug(string.Format("display message: {0}", e.MessageId));

      // display message in notification menu
      try
      {
        NotificationManager.DisplayMessage(e, out _);
      }
      catch (Exception ex)
      {
        WProdCloudLog.PublishException(
          ExceptionType.IW_INTERNAL_EXCEPTION,
          ex,
          "DisplayNotification");
      }
    }

    /// <summary>
    /// stop services
    /// </summary>
    protected void StopServices()
    {
      foreach (var mgr in ServiceManagers)
      {
        try
        {
          if (mgr.Stop())
          {
            Log.Info(string.Format("stopped service manager: {0}", mgr.Name));
          }
          else
          {
            Log.Error(string.Format("failed to stop service manager: {0}", mgr.Name));
          }
        }
        catch (Exception ex)
        {
          WProdCloudLog.PublishException(
            ExceptionType.IW_INTERNAL_EXCEPTION,
            ex,
            string.Format("service manager: {0}", mgr.Name));
        }
        finally
        {
          mgr.Dispose();
        }
      }

      // remove 
      ServiceManagers.Clear();
    }
    #endregion
  }
}

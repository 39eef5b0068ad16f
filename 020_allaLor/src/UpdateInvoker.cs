/*
 * Launches the updater executable in a given user session. Each launch passes a command word, the
 * session id and /NOFOCUS. Every Invoke method first records InvokedLastTime and then starts the
 * process only if no instance with the same file name is still running. Before that check,
 * ProcessIsRunning kills instances that have run for about 15 minutes or more, so a hung updater
 * cannot block every later launch. Each launch attempt ends in one log entry: success, failure
 * with an exception, or failure without one.
 */
using daldaTiaStayExecCommon;
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

namespace allaLor
{
  internal class UpdateInvoker
  {
    const string ARGUMENT_CHECK_FOR_CHANNELS = "check_json";
    const string ARGUMENT_CHECK_FOR_UPDATE = "check_for_update";
    const string ARGUMENT_CHECK_FOR_UPDATE_MANUAL = "check_for_update_manual";
    const string ARGUMENT_INSTALL_UPDATE = "install_update";
    const string ARGUMENT_NO_FOCUS = "/NOFOCUS";

    public UpdateInvoker()
    {
    }

    /// <summary>
    /// Holds DateTime.MinValue until the first invocation. Service compares against this value to
    /// decide whether a forced check is due.
    /// </summary>
    public DateTime InvokedLastTime { get; private set; }

    public void InvokeCheckForChannels(string executableToInvoke, int sessionId)
    {
      // The time is recorded before the running check, so a skipped launch still restarts the
      // forced-check interval.
      InvokedLastTime = DateTime.Now;
      if (ProcessIsRunning(executableToInvoke) == false)
      {
        StandardStartProcess(executableToInvoke, ARGUMENT_CHECK_FOR_CHANNELS, sessionId);
      }
    }

    public void InvokeCheckForUpdate(string executableToInvoke, int sessionId)
    {
      InvokedLastTime = DateTime.Now;
      if (ProcessIsRunning(executableToInvoke) == false)
      {
        StandardStartProcess(executableToInvoke, ARGUMENT_CHECK_FOR_UPDATE, sessionId);
      }
    }

    public void InvokeCheckForUpdateManual(string executableToInvoke, int sessionId)
    {
      InvokedLastTime = DateTime.Now;
      if (ProcessIsRunning(executableToInvoke) == false)
      {
        string arguments =  ARGUMENT_CHECK_FOR_UPDATE_MANUAL;
        StandardStartProcess(executableToInvoke, arguments, sessionId);
      }
    }

    public void InvokeInstallUpdate(string executableToInvoke, int sessionId)
    {
      InvokedLastTime = DateTime.Now;
      if (ProcessIsRunning(executableToInvoke) == false)
      {
        string arguments = ARGUMENT_INSTALL_UPDATE;
        StandardStartProcess(executableToInvoke, arguments, sessionId);
      }
    }

    /// <summary>
    /// Runs a bootstrap copy of the updater files when one is required, then starts the executable
    /// in the session. A process id of 0 counts as not started, and any exception is kept for the
    /// failure log entry.
    /// </summary>
    private void StandardStartProcess(string executableToInvoke, string arguments, int sessionId)
    {
      var procStarted = false;
      // For example, check_for_update in session 2 is logged as "check_for_update 2 /NOFOCUS".
      var arrArguments = new string[] {arguments, sessionId.ToString(), ARGUMENT_NO_FOCUS};
      Exception exception = null;
      int processId;
      try
      {
        if (BootstrapperUpdate.IsBootstrapRequired())
        {
          BootstrapperUpdate.CopyUpdaterFiles();
        }

        processId = UserContextExecutor.ExecuteInSession(sessionId, executableToInvoke, arrArguments, UserContextExecutor.Permissions.Daemon);
        procStarted = 0 != processId;

        // sometimes the process may end before we even have a chance to monitor it.
        // in this case an error may occur when trying to access it.
        // we catch the error here only for debugging purpose
        if (procStarted)
        {
          try
          {
            // Wrapped in its own try block because the process may already have exited and cannot
            // be looked up. A failure here does not count as a failed start.
            Process.GetProcessById(processId).EnableRaisingEvents = true;
          }
          catch
          {
          }
        }
      }
      catch (Exception exc)
      {
        exception = exc;
      }

      if (procStarted == true)
      {
        string stringifiedArguments = (arrArguments != null) ? string.Join(" ", arrArguments) : string.Empty;
        Log.Info(string.Format(LogMessages.UPDATER_INSTATED, executableToInvoke, stringifiedArguments));
      }
      else if (exception != null)
      {
        string stringifiedArguments = (arrArguments != null) ? string.Join(" ", arrArguments) : string.Empty;
        Log.Error(string.Format(LogMessages.UPDATER_NOT_INSTATED_EXCEPTION, executableToInvoke, stringifiedArguments, exception.GetType().Name, exception.Message));
      }
      else
      {
        string stringifiedArguments = (arrArguments != null) ? string.Join(" ", arrArguments) : string.Empty;
        Log.Error(string.Format(LogMessages.UPDATER_NOT_INSTATED, executableToInvoke, stringifiedArguments));
      }
    }

    /// <summary>
    /// Returns whether an instance of the executable is still running after hung instances are
    /// killed. Running time is rounded to the nearest minute: 14.6 minutes becomes 15 and that
    /// instance is killed, while 14.4 becomes 14 and it is kept. If StartTime cannot be read, the
    /// running time stays 0 and that instance is never killed.
    /// </summary>
    private static Boolean ProcessIsRunning(string executableToCheck)
    {
      // Remove the file extension
      var processName = System.IO.Path.GetFileNameWithoutExtension(executableToCheck);

      // See if a process with the updater's executable name is running on the system
      var daldaTiaProcesses = daldaTia.Utilities.IWorkProcess.GetProcessesByName(processName);

      // A null process list turns the nullable comparison into null == true, which is false, so no
      // process counts as running.
      if ((daldaTiaProcesses != null ? daldaTiaProcesses.Any() : null) == true)
      {
        // daldaTiaProcess has at least one item.
        // Let's detect and kill hanging/lingering process instances for prevent the update task from being indefinitely blocked
        int count = 0;
        foreach (var daldaTiaProcess in daldaTiaProcesses)
        {
          int runningTime = 0;
          try
          {
            runningTime = (int)((DateTime.Now - daldaTiaProcess.StartTime).TotalMinutes + 0.5f);
          }
          catch
          {
          }
          Log.Debug(string.Format("total running time of process {0}: {1} mins", executableToCheck, runningTime));
          if (runningTime >= 15)
          {
            try
            {
              daldaTiaProcess.Kill();
              count++;
            }
            catch
            {
            }
          }
        }
        // The list is queried again only after at least one kill, so the result reflects the
        // processes still present.
        if (count > 0)
        {
          Log.Warn(string.Format(LogMessages.KILL_HANGING_PROCESS, processName, count));

          // check again
          daldaTiaProcesses = daldaTia.Utilities.IWorkProcess.GetProcessesByName(processName);
        }
      }

      return (daldaTiaProcesses != null ? daldaTiaProcesses.Any() : null) == true;
    }
  }
}

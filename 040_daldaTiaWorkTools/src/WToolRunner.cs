/*
 * Runs one tool invocation: it logs context, parses arguments, optionally launches a debugger, and
 * shows usage for help or bad input. Otherwise it runs the download and prints the elapsed time
 * and a report. The exit code is 0 for success, help or cancellation, and -1 for a parse failure
 * or any exception during the run.
 */
using System;
using System.Diagnostics;

using daldaTia.Utilities;
using daldaTia.Work.Tools.Properties;

namespace daldaTia.Work.Tools
{
  public class WToolRunner
  {
    public int Execute(string[] args)
    {
      // Context is logged before parsing, so the raw arguments reach the debug log even when
      // parsing fails.
      ReportContext(args);

      IWCmdLineArgs parms = WCmdLineArgs.CreateInstance();
      if (!parms.Parse(args))
      {
        Log.Error("Error encountered - cannot process command line arguments.");
        ShowUsage();
        return -1;
      }

      // The debugger is launched before the help check, so /debugger combined with /? still
      // launches it.
      if (parms.Debugger)
      {
        Debugger.Launch();
      }

      if (parms.Help)
      {
        ShowUsage();
        return 0;
      }

      int returnValue = 0;
      try
      {
        Stopwatch watch = new Stopwatch();
        watch.Start();

        WTool tool = new WTool();
        tool.Execute(parms, out bool cancel);

        watch.Stop();

        // A cancelled run returns 0 early and prints neither timing nor report.
        if (cancel)
        {
          Log.Info("operation cancelled");
          return 0;
        }

        Log.Info(String.Format("operation completed in {0} ms", watch.ElapsedMilliseconds));
        Console.WriteLine(String.Format(Resources.IDS_PERFORMANCE, watch.ElapsedMilliseconds));

        string report = tool.Report();
        if (!String.IsNullOrEmpty(report))
        {
          Console.WriteLine();
          Console.WriteLine(report);
        }
      }
      catch (Exception e)
      {
        // Exceptions from the tool, including an unreachable server, become a console message and
        // exit code -1.
        Console.WriteLine("Error encountered - " + e.Message);
        Log.PublishException(ExceptionType.Error, e, "Execute");
        returnValue = -1;
      }
      return returnValue;
    }

    /// <summary>
    /// Always prints the description and syntax, then arguments, notes and examples only when they
    /// are non-empty, converting \n line breaks to the platform newline.
    /// </summary>
    private void ShowUsage()
    {
      WToolUsage usage = new WToolUsage();
      Console.WriteLine(usage.Description.Replace("\n", Environment.NewLine));
      Console.WriteLine();
      Console.WriteLine(usage.Syntax.Replace("\n", Environment.NewLine));
      string argument = usage.Arguments;
      if (!string.IsNullOrEmpty(argument))
      {
        Console.WriteLine();
        Console.WriteLine(argument.Replace("\n", Environment.NewLine));
      }
      string notes = usage.Notes;
      if (!string.IsNullOrEmpty(notes))
      {
        Console.WriteLine();
        Console.WriteLine(notes.Replace("\n", Environment.NewLine));
      }
      string examples = usage.Examples;
      if (!string.IsNullOrEmpty(examples))
      {
        Console.WriteLine();
        Console.WriteLine(Resources.IDS_LABEL_EXAMPLES);
        Console.WriteLine();
        Console.WriteLine(examples.Replace("\n", Environment.NewLine));
      }
    }


    private void ReportContext(string[] args)
    {
      // Context logging is best-effort; any failure is swallowed so it cannot stop the run.
      try
      {
        if (Log.IsDebugEnabled)
        {
          if (args != null)
          {
            string cmdLine = String.Join(" ", args);
            Log.Debug("arguments: " + cmdLine);
          }

          int sessionId = IWorkProcess.GetCurrentProcess().SessionId;
          Log.Debug($"The current process session ID is {sessionId}.");

          using (var windowsIdentity = WorkWindowsIdentity.GetCurrent())
          {
            var runningUnderSystemIdentity = windowsIdentity.IsSystem;
            Log.Debug($"runningUnderSystemIdentity: {runningUnderSystemIdentity}");
          }
        }
      }
      catch
      {
        // ignored
      }
    }
  }
}

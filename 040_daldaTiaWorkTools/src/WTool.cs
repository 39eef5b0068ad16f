/*
 * Checks the server URL, logs in automatically and, on success, downloads plugins into the common
 * cache folder, logging out once the download ends or fails. Report then lists the cache location
 * and the plugins recorded in that host's download manifest. Execute must run first, because it
 * stores the arguments that Report reads; until then Report returns an empty string.
 */
using System;

using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Tools.Properties;

namespace daldaTia.Work.Tools
{
  public class WTool
  {
    protected IWCmdLineArgs CmdLineArgs { get; set; }

    public void Execute(IWCmdLineArgs args, out bool cancel)
    {
      Log.TraceEnter();

      cancel = false;

      this.CmdLineArgs = args;

      string url = args.ServerUrl;
      if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
      {
        throw new ArgumentOutOfRangeException("args", "bad formed server url - " + url);
      }

      IWDaldaTiaServer server = WDaldaTiaServer.Create("00000000-0000-0000-0000-000000000000");
      server.Url = url;
      if (!server.IsReachable)
      {
        throw new OperationCanceledException("server is not reachable");
      }
      // A result of 0 means logged in. A result of 1 ends the run as cancelled without an error.
      // Any other value throws, with the returned code and description in the message.
      int retorno = server.AutoLogin(out var errCode, out var description, false);

      if (retorno == 0)
      {
        try
        {
          Log.Debug("download plugins from " + url);

          WAdministrativeDownloadCookie cookie = new WAdministrativeDownloadCookie
          {
            Server = server,
            DestinationFolder = WPluginRepo.GetCommonCacheRootFolder()
          };

          WPluginDownload download = new WPluginDownload
          {
            IgnoreTimeThreshold = true
          };
          download.ExecuteDownload(IWorkProcess.GetCurrentProcess().Id, cookie);
        }
        catch (Exception e)
        {
          Log.PublishException(ExceptionType.Error, e, "Download");
          // The exception is logged and rethrown, and the finally block still logs out.
          throw;
        }
        finally
        {
          server.Logout();
        }
      }
      else if (retorno == 1)
      {
        cancel = true;
      }
      else
      {
        throw new OperationCanceledException(
            String.Format("failed to connect to server, error: {0} - {1}", errCode, description));
      }

      Log.TraceExit();
    }

    public string Report()
    {
      if (this.CmdLineArgs == null)
      {
        return string.Empty;
      }

      System.Text.StringBuilder sb = new System.Text.StringBuilder();

      try
      {
        sb.AppendLine(Resources.IDS_LABEL_LOCATION);
        sb.AppendLine(WPluginRepo.GetCommonCacheRootFolder() ?? "");


        // The manifest location is keyed by the host part of the stored server URL.
        Uri uri = new Uri(this.CmdLineArgs.ServerUrl);

        WPluginDownloadManifest manifest =
            WPluginDownloadManifest.Parse(WPluginRepo.GetDownloadManifestFileName(WPluginRepo.GetDownloadRootFolder(uri.Host)));
        // The plugins section is added only when the manifest lists at least one plugin.
        if (manifest?.DownloadedPlugins != null && manifest.DownloadedPlugins.Count > 0)
        {
          sb.AppendLine();
          sb.AppendLine(Resources.IDS_LABEL_PLUGINS);
          foreach (WDownloadedPlugin plugin in manifest.DownloadedPlugins)
          {
            sb.AppendLine("\"" + plugin.UniqueName + "\"");
          }
        }
      }
      catch (Exception e)
      {
        // Any failure is appended to the report text instead of being thrown.
        Log.PublishException(ExceptionType.Error, e, "Report");
        sb.AppendLine("Error encountered - " + e.Message);
      }
      return sb.ToString();
    }
  }
}

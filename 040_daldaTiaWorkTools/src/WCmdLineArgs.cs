/*
 * Parses switches case-insensitively into debugger, help and server settings. A help request skips
 * validation. Otherwise a server value is required, and it is given an https scheme when it is not
 * already an absolute URI.
 */
using System.Globalization;

using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
  public class WCmdLineArgs : IWCmdLineArgs
  {
    #region Public Methods

    public static IWCmdLineArgs CreateInstance()
    {
      return new WCmdLineArgs();
    }

    #endregion Public Methods

    #region IWCmdLineArgs Implementations

    public bool Parse(string[] args)
    {
      // Having no arguments at all is treated as a help request and counts as a successful parse.
      if (args == null || args.Length == 0)
      {
        this.Help = true;
        return true;
      }

      for (int i = 0; i < args.Length; ++i)
      {
        string arg = args[i].Trim().ToLower(CultureInfo.InvariantCulture);
        if (string.IsNullOrEmpty(arg))
        {
          continue;
        }


        if (arg == "/debugger")
        {
          this.Debugger = true;
        }
        else if (arg == "/?" || arg == "/help")
        {
          this.Help = true;
        }
        else if (arg == "/s")
        {
          // switch to server
          i++;
          // When /s is the last token there is no value to consume, so parsing fails.
          if (i == args.Length)
          {
            Log.Error("server value is missing in command line, abort.");
            return false;
          }

          // Quotes, then spaces, then slashes are stripped from both ends, so a quoted "myhost/"
          // becomes myhost.
          this.ServerUrl = args[i].Trim('\"').Trim().Trim('/');
        }
        else
        {
          Log.Warn("unsupported command line argument (" + args[i] + "), ignored.");
        }
      }

      if (this.Help)
      {
        return true;
      }

      if (string.IsNullOrEmpty(this.ServerUrl))
      {
        Log.Error("server field is missing, abort");
        return false;
      }

      if (!System.Uri.IsWellFormedUriString(this.ServerUrl, System.UriKind.Absolute))
      {
        this.ServerUrl = "https://" + this.ServerUrl;
      }
      return true;
    }

    public bool Debugger { get; protected set; }

    public bool Help { get; protected set; }

    public string ServerUrl { get; protected set; }

    #endregion IWCmdLineArgs Implementations
  }
}

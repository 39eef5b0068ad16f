// Stand-in for the daldaTia updater (a host program that isn't here), which the update manager
// service starts as `<check_for_update|check_for_update_manual|install_update> <session> /NOFOCUS`.
// It appends its arguments, one call a line, to StandInUpdater.calls.txt beside itself and exits.
using System;
using System.IO;

namespace StandInUpdater
{
    public static class Program
    {
        public static string CallsFileFullPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandInUpdater.calls.txt"); }
        }

        public static int Main(string[] args)
        {
            File.AppendAllText(CallsFileFullPath, string.Join(" ", args) + Environment.NewLine);
            return 0;
        }
    }
}

using System.IO;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Opens the help file named by "daldaTia.HelpFileName" (a web address, a full path, or a file
    /// in help/&lt;language&gt; or beside the library) with the program the system associates with it. A help file that can't
    /// be found throws FileNotFoundException.
    /// </summary>
    public class WHelpCmd : WBaseCommand
    {
        public WHelpCmd()
        {
            Name = "daldaTia.iwCommands.WHelpCmd";
        }

        public override long Execute()
        {
            base.Execute();
            string help = ContextItems?.ObjectByName("daldaTia.HelpFileName") as string;
            if (string.IsNullOrEmpty(help))
                throw new FileNotFoundException("no help file given");
            string target = help;
            if (!help.StartsWith("http://") && !help.StartsWith("https://"))
            {
                if (!Path.IsPathRooted(help))
                {
                    // A bare name is looked up in help/<language> beside the library (as WAddinHelp lays
                    // the help files out), then beside the library itself.
                    string dir = Path.GetDirectoryName(typeof(WHelpCmd).Assembly.Location) ?? "";
                    target = Path.Combine(dir, "help", System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName, help);
                    if (!File.Exists(target))
                        target = Path.Combine(dir, help);
                }
                if (!File.Exists(target))
                    throw new FileNotFoundException("help file not found", target);
            }
            Log.Debug("opening help " + target);
            ContextItems.RemoveByName("daldaTia.HelpFileFullName");
            ContextItems.Add("daldaTia.HelpFileFullName", target);
            IWorkProcess.StartWithFileName(target);
            CommandExecuteStatus = daldaTia.IWInterfaces.IWCommandExecuteStatus.iwSucceeded;
            return 0;
        }
    }
}

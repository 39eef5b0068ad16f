using System.Globalization;
using System.IO;
using Com.daldaTia.iwAddinExtension;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Xunit;

namespace Tests.P060
{
    /// <summary>The help command opens the add-in's help file from help/&lt;language&gt; beside the library.</summary>
    public class HelpTests
    {
        [Fact]
        public void Help_OpensTheHelpFileOfTheCurrentLanguage()
        {
            string dir = Path.Combine(Path.GetDirectoryName(typeof(WHelpCmd).Assembly.Location), "help", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            string helpFile = Path.Combine(dir, "Work_for_Office.html");
            Directory.CreateDirectory(dir);
            File.WriteAllText(helpFile, "<html>help</html>");
            string started = null;
            var saved = IWorkProcess.StartWithFileName;
            IWorkProcess.StartWithFileName = file => { started = file; return null; };
            try
            {
                var help = new WAddinHelp { HelpFile = "Work_for_Office.html" }; // as the commands manager names it
                help.Initialize(new WContextItems());
                help.Execute();
                Assert.Equal(helpFile, started);
            }
            finally
            {
                IWorkProcess.StartWithFileName = saved;
                Directory.Delete(Path.GetDirectoryName(dir), true);
            }
        }
    }
}

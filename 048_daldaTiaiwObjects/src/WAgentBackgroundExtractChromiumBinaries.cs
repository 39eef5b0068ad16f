/*
 * Makes sure two Chromium directories named by ReadRegCustom exist, as a run-once background task.
 * The ADFS directory is filled first, either by copying a Chromium folder beside the ReadRegCustom
 * assembly or, if that folder is absent, by calling the injected extract delegate. The EMM
 * directory is then copied from it.
 */
using System;
using daldaTia.Utilities;
using System.IO;
using System.IO.Compression;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public class WAgentBackgroundExtractChromiumBinaries : IWAgentBackgroundRunOnceTask
    {
        private const string CHROMIUM_FOLDER_NAME = "Chromium";
        public string Name { get; private set; } = "extract chromium binaries";

        public WAgentBackgroundExtractChromiumBinaries(
            Action<string> extract)
        {
            Extract = extract;
        }
        private Action<string> Extract { get; }




        public int DelayInSeconds { get; set; }

        public string FileName { get; set; }

        public void Execute()
        {
            Log.TraceEnter();

            ReadRegCustom reg = new ReadRegCustom();
            string adfsDirectory = reg.ADFSChromiumDirectory;
            string emmDirectory = reg.EMMChromiumDirectory;

            if (!IWorkDirectory.Exists(adfsDirectory))
            {
                string defaultChromiumDirectory = Path.Combine(
                    Path.GetDirectoryName(typeof(ReadRegCustom).Assembly.Location), CHROMIUM_FOLDER_NAME);
                if (IWorkDirectory.Exists(defaultChromiumDirectory))
                {
                    IWorkDirectory.CopyDirectory(defaultChromiumDirectory, adfsDirectory, true);
                }
                else
                {
                    // The delegate receives the target path and decides how the binaries are
                    // produced there.
                    Extract(adfsDirectory);
                }
            }
            // Checked after the ADFS step, so EMM is seeded from ADFS even when ADFS already
            // existed.
            if (!IWorkDirectory.Exists(emmDirectory))
            {
                IWorkDirectory.CopyDirectory(adfsDirectory, emmDirectory, true);
            }
            Log.TraceExit();
        }
    }
}

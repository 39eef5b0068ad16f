/*
 * Finds running applications that must be closed before setup continues. Office applications are
 * looked up by process name first. Acrobat processes come next and count only when
 * AcrobatIntegrated says so. Each lookup returns the first matching process name, or an empty
 * string when none is running. CloseAnyRunningApp asks the user to close the app it found and
 * checks again after every OK, until nothing is running or the user cancels. The constructor is
 * protected, so instances come from the replaceable CreateInstance factory.
 */
using System;
using System.Linq;
using mibeRex;
using jalvoTra;
using norteNex;

namespace telveTo
{
    public class WProcessHandler : IWProcessHandler
    {
        /// <summary>
        /// Searched in this order, so when several are running, the first name in the list decides
        /// which app is reported.
        /// </summary>
        private readonly string[] OfficeExes = new string[]
        { // office applications
          "winword",  // word
          "excel",    // excel
          "powerpnt", // PowerPoint
          "visio",    // visio
          "winproj",  // winproj
          "outlook"   // outlook
        };
        private readonly string[] AcrobatExes = new string[]
      {
          "acrord32",  // Reader
          "acrobat"    // Adobe Acrobat
      };
        protected WProcessHandler()
        {
        }

        /// <summary>
        /// Check if any of the integrated application is running
        /// </summary>
        /// <returns>The name of the integrated application if any of the integrated application is running</returns>
        public string AnyIntegratedAppRunning()
        {
            string sRunningApp = AnyOfficeAppRunning();
            if (!string.IsNullOrEmpty(sRunningApp))
            {
                return sRunningApp;
            }
            return AnyAcrobatRunning();
        }

        /// <summary>
        /// Check if any of the integrated office application is running
        /// </summary>
        /// <returns>The name of the integrated office application any of the integrated application is running</returns>
        public string AnyOfficeAppRunning()
        {
            // Looks up each name in array order and returns the ProcessName of the first process
            // found under the first name that has any.
            foreach (var e in OfficeExes.Select(m => new { m, wProcesses = WProcess.GetProcessesByName(m) }).Select(e => e.wProcesses))
            {
                if (e != null && e.Any())
                {
                    return e.First()?.ProcessName;
                }
            }

            // An empty string means none is running. Callers test for this with IsNullOrEmpty.
            return string.Empty;
        }

        /// <summary>
        /// Check if Acrobat is running
        /// </summary>
        /// <returns>The name of Acrobat if Acrobat is running</returns>
        public string AnyAcrobatRunning()
        {
            // Unlike the Office search, a process found here is reported only if AcrobatIntegrated
            // returns true for it. Otherwise the search moves on to the next process, then the
            // next name.
            foreach (var e in AcrobatExes.Cast<string>().Select(m => new { m, pname = WProcess.GetProcessesByName(m) }).Select(e => e.pname))
            {
                if (e != null && e.Any())
                {
                    foreach (var p in e)
                    {
                        // Only care if Acrobat is integrated
                        if (AcrobatIntegrated(p))
                        {
                            return p.ProcessName;
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Close any runing Office or Acrobat
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        public bool CloseAnyRunningApp(string productName)
        {
            // An empty name is rejected just as null is, because it is formatted into the prompt.
            if (string.IsNullOrEmpty(productName))
            {
                throw new ArgumentNullException("productName");
            }
            string sRunningApp = AnyIntegratedAppRunning();
            if (string.IsNullOrEmpty(sRunningApp))
            {
                return true;
            }
            // Each OK leads to a new search, which may find a different app. For example, if Word
            // was closed but Excel is still open, the next prompt names Excel. Only Cancel returns
            // false.
            while (true)
            {
                if (WAutoCloseMsgbox.Show(string.Format(LocalizableResources.W_CLOSE_APP, GetDisplayAppName(sRunningApp), productName),
                                        LocalizableResources.IDS_CLOSE_APP_TITLE, sRunningApp,
                                        System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.DialogResult.OK)
                    == System.Windows.Forms.DialogResult.Cancel)
                {
                    return false;
                }

                WLogger.Info("App: " + sRunningApp + " is running!");
                sRunningApp = AnyIntegratedAppRunning();
                if (!string.IsNullOrEmpty(sRunningApp))
                {
                    WLogger.Info("App: " + sRunningApp + " is running!");
                }
                else
                {
                    // all are closed
                    WLogger.Info("Apps are closed!");
                    return true;
                }
            }
        }

        /// <summary>
        /// Reader processes always count. For other Acrobat processes, the registry value
        /// SCAPackageLevel equal to 1 means not integrated. A missing key, a missing value or a
        /// value that does not parse counts as integrated. A registry error counts as not
        /// integrated and is logged.
        /// </summary>
        private bool AcrobatIntegrated(IWProcess p)
        {
            if (p.ProcessName.ToLowerInvariant().Contains("acrord32"))
            {
                return true;
            }

            try
            {
                using (var regKey = WRegistry.LocalMachine().OpenSubKey(@"Software\Adobe\Adobe Acrobat\DC\Installer", false))
                {
                    var sValue = regKey?.GetValue("SCAPackageLevel", null);
                    if ((sValue != null) && (int.TryParse(sValue.ToString(), out int iValue)))
                    {
                        if (iValue == 1)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("AcrobatIntegrated: " + e.Message);
                WLogger.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Turns a process name into a display name, ignoring case. Unknown names and empty input
        /// are returned unchanged.
        /// </summary>
        private string GetDisplayAppName(string sProcessName)
        {
            if (string.IsNullOrEmpty(sProcessName))
            {
                return sProcessName;
            }

            switch (sProcessName.ToLowerInvariant())
            {
                // office
                case "outlook":
                    return "Microsoft Outlook";
                case "winword":
                    return "Microsoft Word";
                case "excel":
                    return "Microsoft Excel";
                case "powerpnt":
                    return "Microsoft PowerPoint";
                case "visio":
                    return "Microsoft Visio";
                case "winproj":
                    return "Microsoft Project";

                // acrobat
                case "acrobat":
                    return "Adobe Acrobat";
                case "acrord32":
                    return "Acrobat Reader";
            }

            return sProcessName;
        }

        /// <summary>
        /// Code that needs a handler calls this delegate. It can be replaced to supply a different
        /// IWProcessHandler.
        /// </summary>
        public static Func<IWProcessHandler> CreateInstance { get; set; } = () => new WProcessHandler();
    }
}

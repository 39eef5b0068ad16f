/*
 * Keeps this agent's Office add-ins loading by watching the registry and undoing the changes
 * Office makes when it turns an add-in off. The constructor picks version-specific resiliency
 * keys, builds RegistryMonitor instances and decides for each application whether its add-in is
 * registered to load at startup. Start reads the re-enable option, cleans up once, then subscribes
 * handlers to the add-in keys and their DisabledItems lists. Handlers put LoadBehavior back to 3,
 * or delete the matching DisabledItems or CrashingAddinList value after a one-second one-shot
 * timer, optionally asking the user first over a named pipe. Stop unsubscribes through Close, and
 * Dispose releases every monitor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using Microsoft.Win32;
using System.ServiceProcess;
using daldaTia.Common.Properties;

namespace daldaTia.iwAgent
{
    public class WAddinEnableServiceManager : WServiceManager
    {
        /// <summary>
        /// Registry value name read and written under each add-in key; the code treats 3 as the
        /// only value that needs no action.
        /// </summary>
        private static readonly string strLoadBehavior = "LoadBehavior";
        /// <summary>
        /// HKCU-relative add-in registration paths; the same strings are also probed under HKLM by
        /// ShouldMonitorAddin and passed to PromptToReEnableAddin, whose name lookup depends on
        /// each path containing the application's name.
        /// </summary>
        private static readonly string strOutlookAddinkey = @"Software\Microsoft\Office\Outlook\Addins\daldaTia.Outlook.VstoAddIn.15";
        private static readonly string strWordAddinkey = @"Software\Microsoft\Office\Word\Addins\daldaTia.WordVstoAddIn.15";
        private static readonly string strExcelAddinkey = @"Software\Microsoft\Office\Excel\Addins\daldaTia.ExcelVstoAddIn.15";
        private static readonly string strPowerPointAddinkey = @"Software\Microsoft\Office\PowerPoint\Addins\daldaTia.PowerPointVstoAddIn.15";
        private static readonly string strVisioAddinkey = @"Software\Microsoft\Visio\Addins\daldaTia.VisioVstoAddIn.15";
        private static readonly string strMSProjectAddinkey = @"Software\Microsoft\Office\MS Project\Addins\daldaTia.ProjectVstoAddIn.15";
        /// <summary>
        /// HKLM click-to-run add-in paths, native and Wow6432Node; the constructor watches
        /// whichever parent key exists, trying the native path first.
        /// </summary>
        private static readonly string strClickRunOutlook = @"SOFTWARE\Microsoft\Office\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office\Outlook\Addins\daldaTia.Outlook.VstoAddIn.15";
        private static readonly string strClickRunOutlook32 = @"SOFTWARE\Microsoft\Office\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office\Outlook\Addins\daldaTia.Outlook.VstoAddIn.15";
        /// <summary>
        /// Add-in names searched for, case-insensitively, inside the decoded DisabledItems and
        /// CrashingAddinList values to find the entry that belongs to this add-in.
        /// </summary>
        private static readonly string strOutlookAddin = @"daldaTia.Outlook.VstoAddIn.15";
        private static readonly string strWordAddin = @"daldaTia.WordVstoAddIn.15";        
        private static readonly string strExcelAddin = @"daldaTia.ExcelVstoAddIn.15";
        private static readonly string strPowerPointAddin = @"daldaTia.PowerPointVstoAddIn.15";
        private static readonly string strVisioAddIn = @"daldaTia.VisioVstoAddIn.15";
        private static readonly string strMSProjectAddIn = @"daldaTia.ProjectVstoAddIn.15";
        /// <summary>
        /// Not readonly because the constructor may replace the 16.0 path with the 15.0 one;
        /// RestoreFromDisabledItems reads the same fields later, so the replacement must happen
        /// before any monitor or handler uses them.
        /// </summary>
        private static string strOutlookDisabledItemskey = @"Software\Microsoft\Office\16.0\Outlook\Resiliency\DisabledItems";
        private static string strWordDisabledItemskey = @"Software\Microsoft\Office\16.0\Word\Resiliency\DisabledItems";
        private static string strExcelDisabledItemskey = @"Software\Microsoft\Office\16.0\Excel\Resiliency\DisabledItems";
        private static string strPowerPointDisabledItemskey = @"Software\Microsoft\Office\16.0\PowerPoint\Resiliency\DisabledItems";       
        /// <summary>
        /// Only watched when Outlook is not detected as version 15; in that case
        /// m_OutlookCrashingAddinListRegMon stays null.
        /// </summary>
        private static readonly string strOutlookCrashingAddinListkey = @"Software\Microsoft\Office\16.0\Outlook\Resiliency\CrashingAddinList";
        private static string strVisioDisabledItemskey = @"Software\Microsoft\Office\16.0\Visio\Resiliency\DisabledItems";
        private static string strMSProjectDisabledItemskey = @"Software\Microsoft\Office\16.0\MS Project\Resiliency\DisabledItems";
        /// <summary>
        /// Add-in key monitors are created at field initialization, before the constructor body
        /// runs, and watch HKCU; they do nothing until Start subscribes and starts them.
        /// </summary>
        private readonly RegistryMonitor m_OutlookRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strOutlookAddinkey);
        private readonly RegistryMonitor m_WordRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strWordAddinkey);        
        private readonly RegistryMonitor m_ExcelRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strExcelAddinkey);
        private readonly RegistryMonitor m_PowerPointRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strPowerPointAddinkey);
        private readonly RegistryMonitor m_VisioRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strVisioAddinkey);
        private readonly RegistryMonitor m_MSProjectRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strMSProjectAddinkey);
        /// <summary>
        /// Created in the constructor after the DisabledItems key paths have been settled, so each
        /// one watches the version-specific path.
        /// </summary>
        private readonly RegistryMonitor m_OutlookDisabledItemsRegMon;
        private readonly RegistryMonitor m_WordDisabledItemsRegMon;
        private readonly RegistryMonitor m_ExcelDisabledItemsRegMon;
        private readonly RegistryMonitor m_PowerPointDisabledItemsRegMon;
        /// <summary>
        /// Null when Outlook is detected as version 15; Start, Close and Dispose all check for null
        /// before using it.
        /// </summary>
        private readonly RegistryMonitor m_OutlookCrashingAddinListRegMon;
        private readonly RegistryMonitor m_VisioDisabledItemsRegMon;
        private readonly RegistryMonitor m_MSProjectDisabledItemsRegMon;
        /// <summary>
        /// Null when neither click-to-run Outlook add-ins key exists under HKLM at construction
        /// time.
        /// </summary>
        private readonly RegistryMonitor m_OutlookClickRunRegMon;
        /// <summary>
        /// Assigns through a ref so the constructor can overwrite one of the shared static key
        /// paths.
        /// </summary>
        private static void UpdateStaticField(ref string s, string v)
        {
            s = v;
        }
        /// <summary>
        /// Set by Start from the stored option; only ReenableWithoutNotification and
        /// ReenableAndNotify allow restores and monitoring, and ReenableAndNotify additionally
        /// routes each restore through a user prompt.
        /// </summary>
        public EnumEnable ReEnableAddinOption { get; set; }
        /// <summary>
        /// Each flag is computed once in the constructor by ShouldMonitorAddin; Start, Close and
        /// RestoreAddInsOnStart consult it, so changing it between Start and Stop would leave
        /// subscriptions behind.
        /// </summary>
        protected bool ShouldMonitorOutlookAddin { get; set; }
        protected bool ShouldMonitorWordAddin { get; set; }
        protected bool ShouldMonitorExcelAddin { get; set; }
        protected bool ShouldMonitorPowerPointAddin { get; set; }
        protected bool ShouldMonitorVisioAddin { get; set; }
        protected bool ShouldMonitorMSProjectAddin { get; set; }

        /// <summary>
        /// Finds the executable's folder from the App Paths "Path" value, joins the exe name and
        /// parses the file's FileVersion; for a FileVersion of "16.0.1234.1000" the result is 16.
        /// Any missing value or file, or any exception, yields 0.
        /// </summary>
        protected static int GetAppMajorVersion(string exeName)
        {
            var result = 0;
            try
            {
                var path = RegistryHandler.GetStringValue(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + exeName, "Path", "");
                if (!string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(path, exeName);
                    if (File.Exists(path))
                    {
                        var productVersion = FileVersionInfo.GetVersionInfo(path).FileVersion;
                        if (!string.IsNullOrEmpty(productVersion))
                        {
                            // Version throws on a string it cannot parse; the catch below turns
                            // that into the 0 result.
                            Version ver = new Version(productVersion);
                            result = ver.Major;
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }
            return result;
        }

        /// <summary>
        /// Reads the default value of a ClassesRoot key and reports whether it contains the given
        /// text as a plain substring, so a value of "X.Application.15" checked against "15" returns
        /// true. A missing key, a missing default value or any read error returns false.
        /// </summary>
        protected static bool IsProductVersion(string sProductVersionKey, string sVersionToCheck)
        {
            bool bIs2016 = false;

            RegistryKey key = Registry.ClassesRoot.OpenSubKey(sProductVersionKey, false);
            if (key != null && key.Handle != null)
            {
                try
                {
                    // GetValue(null) reads the key's unnamed default value; if none exists,
                    // ToString throws and the catch leaves the result false.
                    var v = key.GetValue(null).ToString();
                    bIs2016 = !string.IsNullOrEmpty(v) && v.Contains(sVersionToCheck);
                }
                catch { }
                key.Close();
            }
            return bIs2016;
        }
        /// <summary>
        /// Runs once from Start before the monitors begin, to clear state left while the service
        /// was not running.
        /// </summary>
        private void RestoreAddInsOnStart()
        {
            // DisabledItems cleanup runs for all six applications regardless of the re-enable
            // option or the ShouldMonitor flags.
            RestoreFromDisabledItems(strOutlookDisabledItemskey, strOutlookAddin, strOutlookAddinkey);
            RestoreFromDisabledItems(strWordDisabledItemskey, strWordAddin, strWordAddinkey);
            RestoreFromDisabledItems(strExcelDisabledItemskey, strExcelAddin, strExcelAddinkey);
            RestoreFromDisabledItems(strPowerPointDisabledItemskey, strPowerPointAddin, strPowerPointAddinkey);
            RestoreFromDisabledItems(strVisioDisabledItemskey, strVisioAddIn, strVisioAddinkey);
            RestoreFromDisabledItems(strMSProjectDisabledItemskey, strMSProjectAddIn, strMSProjectAddinkey);

            // LoadBehavior restores, unlike the DisabledItems cleanup above, require the option to
            // allow re-enabling and the add-in to be one that is monitored.
            if (CanReEnableAddin())
            {
                // The && chain stops early: no prompt is sent unless the value actually differs
                // from 3. In ReenableAndNotify mode PromptToReEnableAddin sends the prompt and
                // returns false, so nothing is restored here and the user's OK answer is left to
                // do it.
                if (ShouldMonitorOutlookAddin && NeedRestoreValue(strOutlookAddinkey) && PromptToReEnableAddin(strOutlookAddinkey))
                {
                    Log.Info(@"re-enabled Outlook add-in on agent service startup");
                    RestoreValue(strOutlookAddinkey);
                }
                if (ShouldMonitorWordAddin && NeedRestoreValue(strWordAddinkey) && PromptToReEnableAddin(strWordAddinkey))
                {
                    Log.Info(@"re-enabled Word add-in on agent service startup");
                    RestoreValue(strWordAddinkey);
                }
                if (ShouldMonitorExcelAddin && NeedRestoreValue(strExcelAddinkey) && PromptToReEnableAddin(strExcelAddinkey))
                {
                    Log.Info(@"re-enabled Excel add-in on agent service startup");
                    RestoreValue(strExcelAddinkey);
                }
                if (ShouldMonitorPowerPointAddin && NeedRestoreValue(strPowerPointAddinkey) && PromptToReEnableAddin(strPowerPointAddinkey))
                {
                    Log.Info(@"re-enabled PowerPoint add-in on agent service startup");
                    RestoreValue(strPowerPointAddinkey);
                }
                if (ShouldMonitorVisioAddin && NeedRestoreValue(strVisioAddinkey) && PromptToReEnableAddin(strVisioAddinkey))
                {
                    Log.Info(@"re-enabled Visio add-in on agent service startup");
                    RestoreValue(strVisioAddinkey);
                }
                if (ShouldMonitorMSProjectAddin && NeedRestoreValue(strMSProjectAddinkey) && PromptToReEnableAddin(strMSProjectAddinkey))
                {
                    Log.Info(@"re-enabled Microsoft Project add-in on agent service startup");
                    RestoreValue(strMSProjectAddinkey);
                }
            }
        }
        /// <summary>
        /// True for the two re-enabling options, false for NotReenable and any other value.
        /// </summary>
        private bool CanReEnableAddin()
        {
            return this.ReEnableAddinOption == EnumEnable.ReenableWithoutNotification || this.ReEnableAddinOption == EnumEnable.ReenableAndNotify;
        }

        /// <summary>
        /// Decides whether an add-in is machine-registered to load at startup by reading
        /// LoadBehavior under HKLM, first in the 64-bit view and then in the 32-bit view. A value
        /// of 3 or no value anywhere keeps the default of true; any other number, for example 2,
        /// returns false. An exception, such as a non-numeric value, also leaves true.
        /// </summary>
        private bool ShouldMonitorAddin(string strAddinkey)
        {
            var shouldMonitorAddin = true;
            try
            {
                object behavior = null;
                using (var regKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (var subKey = regKey.OpenSubKey(strAddinkey))
                    {
                        behavior = subKey?.GetValue(strLoadBehavior);
                    }
                }
                // The 32-bit view is consulted only when the 64-bit view gives no value, so a
                // 64-bit registration wins when both exist.
                if (behavior == null)
                {
                    using (var regKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        using (var subKey = regKey.OpenSubKey(strAddinkey))
                        {
                            behavior = subKey?.GetValue(strLoadBehavior);
                        }
                    }
                }

                if (behavior != null)
                {
                    int loadBehavior = Convert.ToInt32(behavior);
                    // BITMASK:CONNECTED = 0x0001 - 1 - Automatically loaded     2 - Manual loaded    8 - will be loaded on restart   3 - LoadOnStartUp
                    if (loadBehavior != 3)
                    {
                        Log.Debug(@"will not monitor addin, LoadBehavior: " + behavior + ", add-in key path: " + strAddinkey);
                        shouldMonitorAddin = false;
                    }
                }
            }
            catch
            {
                // ignored
            }
            return shouldMonitorAddin;
        }

        /// <summary>
        /// Order matters: each DisabledItems path is settled first, then its monitor is built, and
        /// the ShouldMonitor flags are computed last.
        /// </summary>
        public WAddinEnableServiceManager()
        {
            Name = "office addin enable service manager";

            // Outlook, Word, Excel and PowerPoint versions come from ClassesRoot CurVer text;
            // Visio and Project below use the executable's file version instead.
            if (IsProductVersion(@"Outlook.Application\CurVer", "15"))
            {
                UpdateStaticField(ref strOutlookDisabledItemskey, @"Software\Microsoft\Office\15.0\Outlook\Resiliency\DisabledItems");
            }
            else
            {
                // The crashing-add-in list is only watched when Outlook is not version 15, which
                // is also the case when the CurVer key is missing.
                m_OutlookCrashingAddinListRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strOutlookCrashingAddinListkey);
            }
            m_OutlookDisabledItemsRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strOutlookDisabledItemskey);

            if (IsProductVersion(@"Word.Application\CurVer", "15"))
            {
                UpdateStaticField(ref strWordDisabledItemskey, @"Software\Microsoft\Office\15.0\Word\Resiliency\DisabledItems");
            }
            m_WordDisabledItemsRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strWordDisabledItemskey);

            if (IsProductVersion(@"Excel.Application\CurVer", "15"))
            {
                UpdateStaticField(ref strExcelDisabledItemskey, @"Software\Microsoft\Office\15.0\Excel\Resiliency\DisabledItems");
            }
            m_ExcelDisabledItemsRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strExcelDisabledItemskey);

            if (IsProductVersion(@"PowerPoint.Application\CurVer", "15"))
            {
                UpdateStaticField(ref strPowerPointDisabledItemskey, @"Software\Microsoft\Office\15.0\PowerPoint\Resiliency\DisabledItems");
            }
            m_PowerPointDisabledItemsRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strPowerPointDisabledItemskey);

            if (GetAppMajorVersion(@"visio.exe") == 15)
            {
                UpdateStaticField(ref strVisioDisabledItemskey, @"Software\Microsoft\Office\15.0\Visio\Resiliency\DisabledItems");
            }
            m_VisioDisabledItemsRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strVisioDisabledItemskey);

            if (GetAppMajorVersion(@"winproj.exe") == 15)
            {
                UpdateStaticField(ref strMSProjectDisabledItemskey, @"Software\Microsoft\Office\15.0\MS Project\Resiliency\DisabledItems");
            }
            m_MSProjectDisabledItemsRegMon = new RegistryMonitor(RegistryHive.CurrentUser, strMSProjectDisabledItemskey);

            // Checks the parent Addins key rather than the add-in's own key, so the monitor is
            // created even before the add-in value exists; the opened key is only used for this
            // presence test and is closed right away.
            var clicktorunkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office\ClickToRun\REGISTRY\MACHINE\Software\Microsoft\Office\Outlook\Addins");
            if (clicktorunkey?.Handle != null)
            {
                m_OutlookClickRunRegMon = new RegistryMonitor(RegistryHive.LocalMachine, strClickRunOutlook);
                clicktorunkey.Close();
            }
            else
            {
                clicktorunkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office\ClickToRun\REGISTRY\MACHINE\Software\Wow6432Node\Microsoft\Office\Outlook\Addins");
                if (clicktorunkey?.Handle != null)
                {
                    m_OutlookClickRunRegMon = new RegistryMonitor(RegistryHive.LocalMachine, strClickRunOutlook32);
                    clicktorunkey.Close();
                }
            }

            // Reads the same relative paths under HKLM, not HKCU, because ShouldMonitorAddin looks
            // at the machine-wide registration.
            ShouldMonitorOutlookAddin = ShouldMonitorAddin(strOutlookAddinkey);
            ShouldMonitorWordAddin = ShouldMonitorAddin(strWordAddinkey);
            ShouldMonitorExcelAddin = ShouldMonitorAddin(strExcelAddinkey);
            ShouldMonitorPowerPointAddin = ShouldMonitorAddin(strPowerPointAddinkey);
            ShouldMonitorVisioAddin = ShouldMonitorAddin(strVisioAddinkey);
            ShouldMonitorMSProjectAddin = ShouldMonitorAddin(strMSProjectAddinkey);
        }

        /// <summary>
        /// Repeated calls while Running are no-ops apart from re-reading the option, so handlers
        /// are never subscribed twice.
        /// </summary>
        public override bool Start()
        {
            Log.TraceEnter();
            // "1" selects NotReenable and "2" selects ReenableAndNotify; any other value,
            // including the default "0", leaves ReEnableAddinOption as it was.
            var option = WOptionsManager.GetOptionValue(WServerMgr.Instance.Options, "common", "iwReEnabledAddinOption", "0");
            if (option == "1")
            {
                this.ReEnableAddinOption = EnumEnable.NotReenable;
            }
            else if (option == "2")
            {
                this.ReEnableAddinOption = EnumEnable.ReenableAndNotify;
            }
            if (!Running)
            {
                // Runs before the monitors start, so changes made by the startup cleanup are not
                // seen again as change events.
                RestoreAddInsOnStart();
                // When re-enabling is off no monitor is started, yet Running still becomes true;
                // Close uses the same checks so it stops exactly what was started here.
                if (CanReEnableAddin())
                {
                    if (ShouldMonitorWordAddin)
                    {
                        m_WordRegMon.RegChanged += OnRegChangedWord;
                        m_WordRegMon.Start();
                        m_WordDisabledItemsRegMon.RegChanged += OnRegChangedDisabledItemsWord;
                        m_WordDisabledItemsRegMon.Start();
                    }
                    if (ShouldMonitorExcelAddin)
                    {
                        m_ExcelRegMon.RegChanged += OnRegChangedExcel;
                        m_ExcelRegMon.Start();
                        m_ExcelDisabledItemsRegMon.RegChanged += OnRegChangedDisabledItemsExcel;
                        m_ExcelDisabledItemsRegMon.Start();
                    }
                    // Outlook has up to four watchers: its add-in key, DisabledItems, the
                    // crashing-add-in list when present, and the click-to-run key when present.
                    if (ShouldMonitorOutlookAddin)
                    {
                        m_OutlookRegMon.RegChanged += OnRegChangedOutlook;
                        m_OutlookRegMon.Start();
                        m_OutlookDisabledItemsRegMon.RegChanged += OnRegChangedDisabledItemsOutlook;
                        m_OutlookDisabledItemsRegMon.Start();
                        if (m_OutlookCrashingAddinListRegMon != null)
                        {
                            m_OutlookCrashingAddinListRegMon.RegChanged += OnRegChangedCrashingAddinListOutlook;
                            m_OutlookCrashingAddinListRegMon.Start();
                        }
                        if (m_OutlookClickRunRegMon != null)
                        {
                            m_OutlookClickRunRegMon.RegChanged += OnRegChangedOutlookClickRun;
                            m_OutlookClickRunRegMon.Start();
                        }
                    }
                    if (ShouldMonitorPowerPointAddin)
                    {
                        m_PowerPointRegMon.RegChanged += OnRegChangedPowerPoint;
                        m_PowerPointRegMon.Start();
                        m_PowerPointDisabledItemsRegMon.RegChanged += OnRegChangedDisabledItemsPowerPoint;
                        m_PowerPointDisabledItemsRegMon.Start();
                    }
                    if (ShouldMonitorVisioAddin)
                    {
                        m_VisioRegMon.RegChanged += OnRegChangedVisio;
                        m_VisioRegMon.Start();
                        m_VisioDisabledItemsRegMon.RegChanged += OnRegChangedDisabledItemsVisio;
                        m_VisioDisabledItemsRegMon.Start();
                    }
                    if (ShouldMonitorMSProjectAddin)
                    {
                        m_MSProjectRegMon.RegChanged += OnRegChangedMSProject;
                        m_MSProjectRegMon.Start();
                        m_MSProjectDisabledItemsRegMon.RegChanged += OnRegChangedDisabledItemsMSProject;
                        m_MSProjectDisabledItemsRegMon.Start();
                    }
                }
                Running = true;
            }
            Log.TraceExit(Running.ToString());
            return Running;
        }

        /// <summary>
        /// Reacts to a change under the Outlook add-in key. A missing key is created and reopened.
        /// LoadBehavior starts as 3 so that a non-numeric value, which makes Convert throw, causes
        /// no action; a missing value converts to 0 and is treated like a disabled add-in.
        /// </summary>
        protected void OnRegChangedOutlook(object sender, EventArgs e)
        {
            Timer timer;
            RegistryKey rk = Registry.CurrentUser;
            if (rk != null)
            {
                RegistryKey subkey = rk.OpenSubKey(strOutlookAddinkey);
                if (subkey == null)
                {
                    Registry.CurrentUser.CreateSubKey(strOutlookAddinkey); // exist after outlook.exe runs
                    subkey = rk.OpenSubKey(strOutlookAddinkey);
                }
                int loadBehavior = 3;
                try
                {
                    loadBehavior = Convert.ToInt32(subkey.GetValue(strLoadBehavior));
                }
                catch
                {
                    // ignored
                }
                // Any value other than 3 leads to a restore, after asking first when the option is
                // ReenableAndNotify.
                if (loadBehavior != 3)
                {
                    if (!PromptToReEnableAddin(strOutlookAddinkey))
                    {
                        return;
                    }

                    // Assigning null before the constructor call lets the callback capture the
                    // timer variable and dispose it; the 1000 ms due time with a -1 period fires
                    // the restore once, one second after the change.
                    timer = null;
                    timer = new Timer(obj =>
                    {
                        RestoreValue(strOutlookAddinkey);
                        timer.Dispose();
                    },
                      null, 1000, -1);
                }
                subkey.Close();
            }
        }
        protected void OnRegChangedDisabledItemsOutlook(object sender, EventArgs e)
        {
            RestoreFromDisabledItems(strOutlookDisabledItemskey, strOutlookAddin, strOutlookAddinkey);
        }
        /// <summary>
        /// Same scan as RestoreFromDisabledItems but on Outlook's CrashingAddinList key, with the
        /// delayed delete set up inline instead of through DeleteDisabledItemsAfterDelay.
        /// </summary>
        protected void OnRegChangedCrashingAddinListOutlook(object sender, EventArgs e)
        {
            RegistryKey rk = Registry.CurrentUser;
            bool restored = false;
            if (rk != null)
            {
                RegistryKey subkey = rk.OpenSubKey(strOutlookCrashingAddinListkey);
                if (subkey != null)
                {
                    var regnames = subkey.GetValueNames();
                    if (regnames == null)
                    {
                        return;
                    }
                    var regname = string.Empty;
                    // Each value is read as binary data; the first 12 bytes are skipped and the
                    // rest is decoded as UTF-16. A 40-byte value leaves 28 bytes, that is 14
                    // characters, to search, while values of 12 bytes or fewer are skipped.
                    for (var i = 0; i < regnames.Length; i++)
                    {
                        regname = regnames[i];
                        var disableItem = (byte[])subkey.GetValue(regname);
                        if (disableItem != null && disableItem.Length > 12)
                        {
                            var buffer = new byte[disableItem.Length - 12];
                            Array.Copy(disableItem, 12, buffer, 0, disableItem.Length - 12);
                            if (Encoding.Unicode.GetString(buffer).IndexOf(strOutlookAddin, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                restored = true;
                                // Breaking here keeps regname pointing at the matched value, which
                                // is the name the delayed delete removes; only the first match is
                                // deleted per event.
                                break;
                            }
                        }
                    }
                    if (restored)
                    {
                        Timer timer = null;
                        timer = new Timer(obj =>
                        {
                            DeleteDisabledItemsValue(strOutlookCrashingAddinListkey, regname, strOutlookAddinkey); // after this Outlook won't remember the add-in ever crashed
                            timer.Dispose();
                        },
                        null, 1000, -1);
                    }
                    subkey.Close();
                }
            }
        }

        /// <summary>
        /// Watches the click-to-run Outlook key under HKLM and restores LoadBehavior one second
        /// after it changes to anything other than 3. No prompt is shown and Notify is not called,
        /// as the restore goes through RestoreOutlookClickRunSpecialRegistryValue.
        /// </summary>
        protected void OnRegChangedOutlookClickRun(object sender, EventArgs e)
        {
            Timer timer;
            RegistryKey rk = Registry.LocalMachine;
            try
            {
                if (rk != null)
                {
                    RegistryKey subkey = rk.OpenSubKey(strClickRunOutlook);
                    if (subkey == null)
                    {
                        Registry.CurrentUser.CreateSubKey(strClickRunOutlook); // exist after outlook.exe runs
                        subkey = rk.OpenSubKey(strClickRunOutlook);
                    }
                    try
                    {
                        // A missing value converts to 0 and schedules the restore; a non-numeric
                        // value throws and the inner catch skips it.
                        if (Convert.ToInt32(subkey.GetValue(strLoadBehavior)) != 3)
                        {
                            timer = null;
                            timer = new Timer(obj =>
                            {
                                RestoreOutlookClickRunSpecialRegistryValue(strClickRunOutlook); // not checking and prompting for click to run Outlook for efficiency, always silent restore
                                timer.Dispose();
                            },
                              null, 1000, -1);
                        }
                    }
                    catch { } // ignored
                    subkey.Close();
                }
            }
            catch { } // ignored
        }

        /// <summary>
        /// Word counterpart of OnRegChangedOutlook: a missing key is created, a missing
        /// LoadBehavior counts as 0, and any value other than 3 is restored after an optional
        /// prompt and a one-second delay.
        /// </summary>
        protected void OnRegChangedWord(object sender, EventArgs e)
        {
            Timer timer;
            RegistryKey rk = Registry.CurrentUser;
            if (rk != null)
            {
                RegistryKey subkey = rk.OpenSubKey(strWordAddinkey);
                if (subkey == null)
                {
                    Registry.CurrentUser.CreateSubKey(strWordAddinkey); // exist after Word.exe runs
                    subkey = rk.OpenSubKey(strWordAddinkey);
                }
                int loadBehavior = 3;
                try
                {
                    loadBehavior = Convert.ToInt32(subkey.GetValue(strLoadBehavior));
                }
                catch
                {
                    // ignored
                }
                if (loadBehavior != 3)
                {
                    if (!PromptToReEnableAddin(strWordAddinkey))
                    {
                        return;
                    }

                    timer = null;
                    timer = new Timer(obj =>
                    {
                        RestoreValue(strWordAddinkey);
                        timer.Dispose();
                    },
                      null, 1000, -1);
                }
                subkey.Close();
            }
        }
        /// <summary>
        /// Any change to Word's DisabledItems list triggers a rescan for this add-in's entry.
        /// </summary>
        protected void OnRegChangedDisabledItemsWord(object sender, EventArgs e)
        {
            RestoreFromDisabledItems(strWordDisabledItemskey, strWordAddin, strWordAddinkey);
        }

        /// <summary>
        /// Excel counterpart of OnRegChangedOutlook, with the same default of 3, prompt check and
        /// one-shot one-second restore.
        /// </summary>
        protected void OnRegChangedExcel(object sender, EventArgs e)
        {
            Timer timer;
            RegistryKey rk = Registry.CurrentUser;
            if (rk != null)
            {
                RegistryKey subkey = rk.OpenSubKey(strExcelAddinkey);
                if (subkey == null)
                {
                    Registry.CurrentUser.CreateSubKey(strExcelAddinkey); // exist after Excel.exe runs
                    subkey = rk.OpenSubKey(strExcelAddinkey);
                }
                int loadBehavior = 3;
                try
                {
                    loadBehavior = Convert.ToInt32(subkey.GetValue(strLoadBehavior));
                }
                catch
                {
                    // ignored
                }
                if (loadBehavior != 3)
                {
                    if (!PromptToReEnableAddin(strExcelAddinkey))
                    {
                        return;
                    }

                    timer = null;
                    timer = new Timer(obj =>
                    {
                        RestoreValue(strExcelAddinkey);
                        timer.Dispose();
                    },
                      null, 1000, -1);
                }
                subkey.Close();
            }
        }
        protected void OnRegChangedDisabledItemsExcel(object sender, EventArgs e)
        {
            RestoreFromDisabledItems(strExcelDisabledItemskey, strExcelAddin, strExcelAddinkey);
        }

        /// <summary>
        /// PowerPoint counterpart of OnRegChangedOutlook, with the same default of 3, prompt check
        /// and one-shot one-second restore.
        /// </summary>
        protected void OnRegChangedPowerPoint(object sender, EventArgs e)
        {
            Timer timer;
            RegistryKey rk = Registry.CurrentUser;
            if (rk != null)
            {
                RegistryKey subkey = rk.OpenSubKey(strPowerPointAddinkey);
                if (subkey == null)
                {
                    Registry.CurrentUser.CreateSubKey(strPowerPointAddinkey); // exist after PowerPoint.exe runs
                    subkey = rk.OpenSubKey(strPowerPointAddinkey);
                }
                int loadBehavior = 3;
                try
                {
                    loadBehavior = Convert.ToInt32(subkey.GetValue(strLoadBehavior));
                }
                catch
                {
                    // ignored
                }
                if (loadBehavior != 3)
                {
                    if (!PromptToReEnableAddin(strPowerPointAddinkey))
                    {
                        return;
                    }

                    timer = null;
                    timer = new Timer(obj =>
                    {
                        RestoreValue(strPowerPointAddinkey);
                        timer.Dispose();
                    },
                      null, 1000, -1);
                }
                subkey.Close();
            }
        }
        protected void OnRegChangedDisabledItemsPowerPoint(object sender, EventArgs e)
        {
            RestoreFromDisabledItems(strPowerPointDisabledItemskey, strPowerPointAddin, strPowerPointAddinkey);
        }

        protected void OnRegChangedDisabledItemsVisio(object sender, EventArgs e)
        {
            RestoreFromDisabledItems(strVisioDisabledItemskey, strVisioAddIn, strVisioAddinkey);
        }
        /// <summary>
        /// Visio counterpart of OnRegChangedOutlook, with the same default of 3, prompt check and
        /// one-shot one-second restore.
        /// </summary>
        protected void OnRegChangedVisio(object sender, EventArgs e)
        {
            Timer timer;
            RegistryKey rk = Registry.CurrentUser;
            if (rk != null)
            {
                RegistryKey subkey = rk.OpenSubKey(strVisioAddinkey);
                if (subkey == null)
                {
                    Registry.CurrentUser.CreateSubKey(strVisioAddinkey); // exist after Visio.exe runs
                    subkey = rk.OpenSubKey(strVisioAddinkey);
                }
                int loadBehavior = 3;
                try
                {
                    loadBehavior = Convert.ToInt32(subkey.GetValue(strLoadBehavior));
                }
                catch
                {
                    // ignored
                }
                if (loadBehavior != 3)
                {
                    if (!PromptToReEnableAddin(strVisioAddinkey))
                    {
                        return;
                    }

                    timer = null;
                    timer = new Timer(obj =>
                    {
                        RestoreValue(strVisioAddinkey);
                        timer.Dispose();
                    },
                      null, 1000, -1);
                }
                subkey.Close();
            }
        }

        protected void OnRegChangedDisabledItemsMSProject(object sender, EventArgs e)
        {
            RestoreFromDisabledItems(strMSProjectDisabledItemskey, strMSProjectAddIn, strMSProjectAddinkey);
        }
        /// <summary>
        /// Project counterpart of OnRegChangedOutlook, with the same default of 3, prompt check and
        /// one-shot one-second restore.
        /// </summary>
        protected void OnRegChangedMSProject(object sender, EventArgs e)
        {
            Timer timer;
            RegistryKey rk = Registry.CurrentUser;
            if (rk != null)
            {
                RegistryKey subkey = rk.OpenSubKey(strMSProjectAddinkey);
                if (subkey == null)
                {
                    Registry.CurrentUser.CreateSubKey(strMSProjectAddinkey); // exist after MSProject.exe runs
                    subkey = rk.OpenSubKey(strMSProjectAddinkey);
                }
                int loadBehavior = 3;
                try
                {
                    loadBehavior = Convert.ToInt32(subkey.GetValue(strLoadBehavior));
                }
                catch
                {
                    // ignored
                }
                if (loadBehavior != 3)
                {
                    if (!PromptToReEnableAddin(strMSProjectAddinkey))
                    {
                        return;
                    }

                    timer = null;
                    timer = new Timer(obj =>
                    {
                        RestoreValue(strMSProjectAddinkey);
                        timer.Dispose();
                    },
                      null, 1000, -1);
                }
                subkey.Close();
            }
        }

        /// <summary>
        /// Returns true, meaning go ahead and restore now, for every option except
        /// ReenableAndNotify. In that mode it sends an OK/Cancel prompt to the status service pipe
        /// and returns false, so the caller does not restore; the OK button carries a
        /// WAddinReenableCmd link with the escaped key path for the restore to happen later.
        /// </summary>
        public bool PromptToReEnableAddin(string keyPath)
        {
            if (ReEnableAddinOption != EnumEnable.ReenableAndNotify)
            {
                return true;
            }
            var addinName = string.Empty;
            // Checks run in order and the first match wins; a path matching none leaves the name
            // empty, so no prompt is sent, yet false is still returned.
            if (keyPath.Contains("Outlook"))
            {
                addinName = "daldaTia Work Addin for Outlook";
            }
            else if (keyPath.Contains("Word"))
            {
                addinName = "daldaTia Work Addin for Word";
            }
            else if (keyPath.Contains("Excel"))
            {
                addinName = "daldaTia Work Addin for Excel";
            }
            else if (keyPath.Contains("PowerPoint"))
            {
                addinName = "daldaTia Work Addin for PowerPoint";
            }
            else if (keyPath.Contains("Visio"))
            {
                addinName = "daldaTia Work Addin for Visio";
            }
            else if (keyPath.Contains("Project"))
            {
                addinName = "daldaTia Work Addin for MS Project";
            }

            if (!string.IsNullOrEmpty(addinName))
            {
                string message = string.Format(LocalizableResources.IDS_ENABLE_ADDIN_QUESTION, addinName);
                var prompt = new WIPCPromptRequest
                {
                    MessageText = message,
                    Buttons = (int)WIPCMessageBoxButtons.OKCancel,
                    IWLOnOK = IWLink.Dummy.AppendVerb("WAddinReenableCmd").AppendParam(Uri.EscapeDataString(keyPath ?? "")).ToString()
                };
                // Whether the pipe accepted the request only affects the log line; the return
                // value does not depend on it.
                var ack = WIPCClient<WIPCPromptRequest>.Send("daldaTia Work status report service pipe", prompt);
                Log.Debug((ack ? "notified" : "failed to notify") + " agent to prompt '" + message + "'");
            }
            return false;
        }
        /// <summary>
        /// Scans every value under a DisabledItems key, decoding each binary value after a 12-byte
        /// prefix as UTF-16, and schedules deletion of the first value that mentions sAddInName. A
        /// missing key does nothing, and any exception, such as a value that is not binary, ends
        /// the scan with nothing removed.
        /// </summary>
        protected void RestoreFromDisabledItems(string sDisabledItemsKey, string sAddInName, string sAddInKey)
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser;
                bool restored = false;
                if (rk != null)
                {
                    RegistryKey subkey = rk.OpenSubKey(sDisabledItemsKey);
                    if (subkey != null)
                    {
                        var regnames = subkey.GetValueNames();
                        if (regnames == null)
                        {
                            return;
                        }
                        var regname = string.Empty;
                        for (var i = 0; i < regnames.Length; i++)
                        {
                            regname = regnames[i];
                            var disableItem = (byte[])subkey.GetValue(regname);
                            if (disableItem != null && disableItem.Length > 12)
                            {
                                var buffer = new byte[disableItem.Length - 12];
                                Array.Copy(disableItem, 12, buffer, 0, disableItem.Length - 12);
                                if (Encoding.Unicode.GetString(buffer).IndexOf(sAddInName, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    restored = true;
                                    break;
                                }
                            }
                        }
                        if (restored)
                        {
                            // Deletion is deferred one second through a timer instead of happening
                            // inside this scan, which may itself be running in a registry change
                            // handler.
                            DeleteDisabledItemsAfterDelay(sDisabledItemsKey, regname, sAddInKey);
                        }
                        subkey.Close();
                    }
                }
            }
            catch { } // ignored
        }

        /// <summary>
        /// Fires DeleteDisabledItemsValue once after 1000 ms; the -1 period prevents repeats and
        /// the callback disposes its own timer.
        /// </summary>
        private void DeleteDisabledItemsAfterDelay(string sDisabledItemsKey, string regname, string sAddInKey)
        {
            Timer timer = null;
            timer = new Timer(obj =>
            {
                DeleteDisabledItemsValue(sDisabledItemsKey, regname, sAddInKey);
                timer.Dispose();
            },
              null, 1000, -1);
        }

        // restores LoadBehavior to 3 == LoadOnStartup, return true if value really restored
        public bool RestoreValue(string straddin)
        {
            var bRestored = false;
            try
            {
                RegistryKey rk = Registry.CurrentUser;
                if (rk != null)
                {
                    RegistryKey subkey = rk.OpenSubKey(straddin, true);
                    if (subkey != null)
                    {
                        try
                        {
                            if (Convert.ToInt32(subkey.GetValue(strLoadBehavior)) != 3)
                            {
                                subkey.SetValue(strLoadBehavior, 3);
                                // The user notification happens only after a real write, so
                                // repeated change events for a value already at 3 stay silent.
                                Notify(straddin);
                                bRestored = true;
                            }
                        }
                        catch { } // ignored
                        subkey.Close();
                    }
                }
            }
            catch { } // ignored
            return bRestored;
        }

        /// <summary>
        /// Read-only twin of RestoreValue's check: true when the HKCU key exists and its
        /// LoadBehavior is not 3, including when the value is missing; false when the key is
        /// absent, the value is 3 or reading fails.
        /// </summary>
        private bool NeedRestoreValue(string straddin)
        {
            var needsValueToRestore = false;
            try
            {
                RegistryKey rk = Registry.CurrentUser;
                if (rk != null)
                {
                    RegistryKey subkey = rk.OpenSubKey(straddin);
                    if (subkey != null)
                    {
                        try
                        {
                            if (Convert.ToInt32(subkey.GetValue(strLoadBehavior)) != 3)
                            {
                                needsValueToRestore = true;
                            }
                        }
                        catch { } // ignored
                        subkey.Close();
                    }
                }
            }
            catch { } // ignored
            return needsValueToRestore;
        }

        /// <summary>
        /// HKLM counterpart of RestoreValue for the click-to-run key: writes 3 when the value
        /// differs and returns whether it wrote, without raising a notification. Opening HKLM for
        /// writing can fail, and any failure is swallowed and returns false.
        /// </summary>
        public bool RestoreOutlookClickRunSpecialRegistryValue(string straddin)
        {
            var bRestored = false;
            RegistryKey rk = Registry.LocalMachine;
            try
            {
                if (rk != null)
                {
                    RegistryKey subkey = rk.OpenSubKey(straddin, true);
                    try
                    {
                        if (Convert.ToInt32(subkey.GetValue(strLoadBehavior)) != 3)
                        {
                            subkey.SetValue(strLoadBehavior, 3);
                            bRestored = true;
                        }
                    }
                    catch { } // ignored
                    subkey.Close();
                }
            }
            catch { } // ignored
            return bRestored;
        }

        /// <summary>
        /// Removes one value from the HKCU key. A value that is already gone is ignored, so a
        /// repeated delete from a timer callback does not throw.
        /// </summary>
        public bool DeleteDisabledItemsValue(string strDeleteKey, string regname, string straddin)
        {
            RegistryKey rk = Registry.CurrentUser;
            if (rk != null)
            {
                RegistryKey subkey = rk.OpenSubKey(strDeleteKey, true);
                if (subkey != null)
                {
                    // The false argument suppresses the exception for an absent value, so the
                    // method still returns true whenever the key itself could be opened.
                    subkey.DeleteValue(regname, false);
                    subkey.Close();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Maps the key path to a display name with the same first-match order as
        /// PromptToReEnableAddin and raises the IDS_ENABLE_ADDIN message through the base class; an
        /// unmatched path is formatted with an empty name.
        /// </summary>
        private void Notify(string keyPath)
        {
            var addinName = string.Empty;
            if (keyPath.Contains("Outlook"))
            {
                addinName = "daldaTia Work Addin for Outlook";
            }
            else if (keyPath.Contains("Word"))
            {
                addinName = "daldaTia Work Addin for Word";
            }
            else if (keyPath.Contains("Excel"))
            {
                addinName = "daldaTia Work Addin for Excel";
            }
            else if (keyPath.Contains("PowerPoint"))
            {
                addinName = "daldaTia Work Addin for PowerPoint";
            }
            else if (keyPath.Contains("Visio"))
            {
                addinName = "daldaTia Work Addin for Visio";
            }
            else if (keyPath.Contains("Project"))
            {
                addinName = "daldaTia Work Addin for MS Project";
            }
            WServiceInfoEventArgs e = new WServiceInfoEventArgs();
            e.Message = string.Format(LocalizableResources.IDS_ENABLE_ADDIN, addinName);
            InvokeDisplayMessage(e);
        }

        /// <summary>
        /// Returns true when the manager ends up stopped, including when it was not running.
        /// </summary>
        public override bool Stop()
        {
            Log.TraceEnter();
            if (Running)
            {
                Close();
                Running = false;
            }
            Log.TraceExit((!Running).ToString());
            return !Running;
        }
        /// <summary>
        /// Mirrors Start's subscription logic using the current option and flags, so it only
        /// unsubscribes and stops what Start started if neither changed in between.
        /// </summary>
        internal void Close()
        {
            if (CanReEnableAddin())
            {
                if (ShouldMonitorOutlookAddin)
                {
                    m_OutlookRegMon.RegChanged -= OnRegChangedOutlook;
                    m_OutlookRegMon.Stop();
                    m_OutlookDisabledItemsRegMon.RegChanged -= OnRegChangedDisabledItemsOutlook;
                    m_OutlookDisabledItemsRegMon.Stop();
                    if (m_OutlookCrashingAddinListRegMon != null)
                    {
                        m_OutlookCrashingAddinListRegMon.RegChanged -= OnRegChangedCrashingAddinListOutlook;
                        m_OutlookCrashingAddinListRegMon.Stop();
                    }
                    if (m_OutlookClickRunRegMon != null)
                    {
                        m_OutlookClickRunRegMon.RegChanged -= OnRegChangedOutlookClickRun;
                        m_OutlookClickRunRegMon.Stop();
                    }
                }
                if (ShouldMonitorWordAddin)
                {
                    m_WordRegMon.RegChanged -= OnRegChangedWord;
                    m_WordRegMon.Stop();
                    m_WordDisabledItemsRegMon.RegChanged -= OnRegChangedDisabledItemsWord;
                    m_WordDisabledItemsRegMon.Stop();
                }
                if (ShouldMonitorExcelAddin)
                {
                    m_ExcelRegMon.RegChanged -= OnRegChangedExcel;
                    m_ExcelRegMon.Stop();
                    m_ExcelDisabledItemsRegMon.RegChanged -= OnRegChangedDisabledItemsExcel;
                    m_ExcelDisabledItemsRegMon.Stop();
                }
                if (ShouldMonitorPowerPointAddin)
                {
                    m_PowerPointRegMon.RegChanged -= OnRegChangedPowerPoint;
                    m_PowerPointRegMon.Stop();
                    m_PowerPointDisabledItemsRegMon.RegChanged -= OnRegChangedDisabledItemsPowerPoint;
                    m_PowerPointDisabledItemsRegMon.Stop();
                }
                if (ShouldMonitorVisioAddin)
                {
                    m_VisioRegMon.RegChanged -= OnRegChangedVisio;
                    m_VisioRegMon.Stop();
                    m_VisioDisabledItemsRegMon.RegChanged -= OnRegChangedDisabledItemsVisio;
                    m_VisioDisabledItemsRegMon.Stop();
                }
                if (ShouldMonitorMSProjectAddin)
                {
                    m_MSProjectRegMon.RegChanged -= OnRegChangedMSProject;
                    m_MSProjectRegMon.Stop();
                    m_MSProjectDisabledItemsRegMon.RegChanged -= OnRegChangedDisabledItemsMSProject;
                    m_MSProjectDisabledItemsRegMon.Stop();
                }
            }
        }

        /// <summary>
        /// Disposes all fourteen monitors whether or not they were started; null monitors are
        /// skipped and errors are swallowed so one failure does not stop the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SafeDispose(m_OutlookRegMon);
            SafeDispose(m_WordRegMon);
            SafeDispose(m_ExcelRegMon);
            SafeDispose(m_PowerPointRegMon);
            SafeDispose(m_VisioRegMon);
            SafeDispose(m_MSProjectRegMon);
            SafeDispose(m_OutlookDisabledItemsRegMon);
            SafeDispose(m_WordDisabledItemsRegMon);
            SafeDispose(m_ExcelDisabledItemsRegMon);
            SafeDispose(m_PowerPointDisabledItemsRegMon);
            SafeDispose(m_OutlookCrashingAddinListRegMon);
            SafeDispose(m_OutlookClickRunRegMon);
            SafeDispose(m_VisioDisabledItemsRegMon);
            SafeDispose(m_MSProjectDisabledItemsRegMon);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Null-tolerant dispose that swallows any exception thrown while disposing.
        /// </summary>
        private static void SafeDispose(IDisposable obj)
        {
            try
            {
                obj?.Dispose();
            }
            catch
            {
                // ignored
            }
        }
    }
}

/*
 * MiscUtils gathers add-in helpers. It caches objects created by reflection and shows save prompts
 * whose buttons depend on an integration option. It reads cost-recovery options and logs edit time
 * through an audit command, finds an Acrobat or Reader executable in the local machine registry,
 * opens documents through a link verb chosen by open type, and brings a process window to the
 * front. Options are read from WServerMgr.Instance.Options. CleanupCachedComponents nulls the
 * component cache, so it must be the last cache call: a later CreateInstance would throw on the
 * null table, and GetCachedInstance would return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Forms;

using Microsoft.Win32;

using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Common.Properties;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.Common;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Miscellaneous services
    /// </summary>
    public class MiscUtils
    {
        /// <summary>
        /// Keyed by componentID alone, so a later request for the same type name with another
        /// assembly name gets the first cached object back.
        /// </summary>
        private System.Collections.Hashtable _componentHash; // to cache the component object
        private WOptions _wOptions;
        private WEvents _wEvents;
        private ReadRegCustom _ReadRegCustom;

        /// <summary>
        /// default constructor
        /// </summary>
        public MiscUtils()
        {
            _componentHash = new System.Collections.Hashtable();
            _ReadRegCustom = new global::daldaTia.Utilities.ReadRegCustom();
        }

        /// <summary>
        /// Version and InstallPath are appended to these roots as further subkeys, e.g.
        /// "SOFTWARE\Adobe\Adobe Acrobat\9.0\InstallPath", and that subkey's default value is read.
        /// </summary>
        private const string ADOBEACROBATPATH = "SOFTWARE\\Adobe\\Adobe Acrobat";
        private const string ADOBEREADERPATH = "SOFTWARE\\Adobe\\Acrobat Reader";
        private const string INSTALLPATHKEY = "InstallPath";

        /// <summary>
        /// Probed in ascending order and the first hit wins, so when several versions are
        /// registered the lowest one is used.
        /// </summary>
        private const double ADOBE_ACROBATINITIALVERSION = 5.0;
        private const double ADOBE_ACROBAT6 = 6.0;
        private const double ADOBE_ACROBAT7 = 7.0;
        private const double ADOBE_ACROBAT8 = 8.0;
        private const double ADOBE_ACROBAT9 = 9.0;
        private const double ADOBE_ACROBATCURRENTVERSION = 10.0;
        private const string ACROBAT_EXE = "Acrobat.exe";
        private const string ACROBATREADER_EXE = "AcroRd32.exe";


        private const double ACROBAT_READERINITIALVERSION = 5.0;
        private const double ACROBAT_READER6 = 6.0;
        private const double ACROBAT_READER7 = 7.0;
        private const double ACROBAT_READER8 = 8.0;
        private const double ACROBAT_READER9 = 9.0;
        private const double ACROBAT_READERCURRENTVERSION = 10.0;

        /// <summary>
        /// Create instance of a class based on Assembly name, Class Name and whether to throw the exception.
        /// </summary>
        /// <param name="assemblyName">Assembly name of the object (string)</param>
        /// <param name="componentID">Type name of the object (System.Type)</param>
        /// <param name="bThrowError">whether to throw the Error (bool)</param>
        /// <returns>the newly created instance.</returns>
        internal object CreateInstance(string assemblyName, string componentID, bool bThrowError)
        {
            Log.TraceEnter();
            object value = null;

            // A cached hit returns at once, so bThrowError has no effect and nothing is logged at
            // debug level.
            if (_componentHash.ContainsKey(componentID))
            {
                Log.TraceExit();
                return _componentHash[componentID];
            }
            try
            {
                // Builds an assembly-qualified name such as "Ns.Type, Assembly"; the true argument
                // lets a non-public parameterless constructor be used. If the type is not found,
                // Type.GetType returns null and Activator throws, which lands in the catch below.
                value = Activator.CreateInstance(
                    Type.GetType(
                    String.Format("{0}, {1}", componentID, assemblyName)),
                    true);
                if (value != null)
                {
                    // Only successful creations are cached, so a failed type is retried on every
                    // call.
                    _componentHash.Add(componentID, value);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.MISC_EX, e, String.Empty);
                if (bThrowError)
                {
                    // The new exception carries the message plus the full stack trace as text, not
                    // the original as an inner exception. Without bThrowError the method returns
                    // null.
                    throw new Exception(e.Message + ExceptionHelper.GetCompleteStackTrace(e));
                }
            }
            Log.Debug(String.Format("return : {0} of {1} is created {2}.", componentID, assemblyName, ((value != null) ? "successful" : "failed")));
            Log.TraceExit();

            return value;
        }

        /// <summary>
        /// Returns the live table, not a copy; callers see later additions and get null after
        /// cleanup.
        /// </summary>
        internal System.Collections.Hashtable GetCachedInstance()
        {
            return _componentHash;
        }

        internal void CleanupCachedComponents()
        {
            _componentHash.Clear();
            _componentHash = null;
        }

        /// <summary>
        /// copy the WOptions object to here.
        /// </summary>
        /// <param name="wOptions">the WOptions to be copied</param>
        public void SetWOptions(WOptions wOptions)
        {
            _wOptions = wOptions;
        }

        #region IWOLE2WorkerEvents Members
        /// <summary>
        /// to remember the WEvents instance.
        /// </summary>
        /// <param name="wEvents">WEvents 1</param>
        internal void SetWEvents(WEvents wEvents)
        {
            _wEvents = wEvents;
        }
        #endregion // IWOLE2WorkerEvents Members

        /// <summary>
        /// With "Disable No Button" set, the dialog offers OK/Cancel, so callers must treat OK like
        /// Yes; the auto-recovery text is then left out. Otherwise Yes/No/Cancel is shown, with the
        /// extra prompt added after a blank line.
        /// </summary>
        public DialogResult WantToSaveThis(string FileName, string optionalAutoRecoveryPrompt)
        {
            Log.TraceEnter();
            string body = string.Format(LocalizableResources.IDS_MSG_PROMPT_SAVE, FileName);
            DialogResult returnResult = DialogResult.Ignore;
            if (DisableNoButton())
            {
                returnResult = iwMessageBox.Show(body, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            }
            else
            {
                if (!string.IsNullOrEmpty(optionalAutoRecoveryPrompt))
                {
                    body += Environment.NewLine + Environment.NewLine + optionalAutoRecoveryPrompt;
                }
                returnResult = iwMessageBox.Show(body, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }
            Log.TraceExit();
            return returnResult;
        }

        /// <summary>
        /// Same as the overload above, but the dialog is owned by the given window.
        /// </summary>
        public DialogResult WantToSaveThis(IWin32Window owner, string FileName, string optionalAutoRecoveryPrompt)
        {
            Log.TraceEnter();
            string body = string.Format(LocalizableResources.IDS_MSG_PROMPT_SAVE, FileName);
            DialogResult returnResult = DialogResult.Ignore;
            if (DisableNoButton())
            {
                returnResult = iwMessageBox.Show(owner, body, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            }
            else
            {
                if (!string.IsNullOrEmpty(optionalAutoRecoveryPrompt))
                {
                    body += Environment.NewLine + Environment.NewLine + optionalAutoRecoveryPrompt;
                }
                returnResult = iwMessageBox.Show(owner, body, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }
            Log.TraceExit();
            return returnResult;
        }


        private bool DisableNoButton()
        {
            Log.TraceEnter();
            bool returnResult = false;
            // Default is "N"; true for "Y" or "y" (case-insensitive) or "1", false for anything
            // else.
            string value = WOptionsManager.GetOptionValue(WServerMgr.Instance.Options, "integration", "Disable No Button", "N");
            if (!string.IsNullOrEmpty(value))
            {
                if (string.Compare(value, "Y", StringComparison.OrdinalIgnoreCase) == 0
                        || value.Equals("1"))
                {
                    returnResult = true;
                }
            }
            Log.TraceExit();
            return returnResult;
        }

        public bool RemoveMergeLinkOnClose()
        {
            Log.TraceEnter();
            bool returnResult = false;
            // Unlike DisableNoButton, the compare is case-sensitive: only "Y" or "1" gives true,
            // "y" gives false, and a missing option defaults to "" and gives false.
            string value = WOptionsManager.GetOptionValue(WServerMgr.Instance.Options, "integration", "RemoveMergeLinkOnClose", "");
            if (!string.IsNullOrEmpty(value))
            {
                if (string.Compare(value, "Y") == 0
                        || value.Equals("1"))
                {
                    returnResult = true;
                }
            }
            Log.TraceExit();
            return returnResult;
        }

        /// <summary>
        /// IsCostRecoveryEnabled() -- determine if cost recovery is enabled.
        /// </summary>
        /// <returns>bool</returns>
        public bool IsCostRecoveryEnabled()
        {

            // Default "n"; only "y" in any case enables it, and "1" does not.
            if (String.Compare(WOptionsManager.GetOptionValue(WServerMgr.Instance.Options, "costrecovery", "Enabled", "n"), "y", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// GetCostRecoveryInterval() -- return the cost recovery intervarl in Minutes.
        /// </summary>
        /// <returns>Return the value, Min is 1 Max 60</returns>
        public int GetConstRecoveryInterval()
        {
            string value = WOptionsManager.GetOptionValue(WServerMgr.Instance.Options, "costrecovery", "Interval", "1");
            int iret = 1;
            // TryParse sets iret to 0 when parsing fails, so the clamp below turns "abc" into 1;
            // "-5" also becomes 1 and "90" becomes 60.
            Int32.TryParse(value, out iret);
            if (iret <= 0)
            {
                iret = 1;
            }
            else if (iret > 60)
            {
                iret = 60;
            }

            return iret;
        }

        /// <summary>
        /// CreateCostRecovery() - create cost recovery instance if cost recovery enabled
        /// </summary>
        /// <param name="OnCostTick">caller provide eventHandler</param>
        /// <returns>Return the costRecovery instance or null if cost recovery is not enabled</returns>
        public IWCostRecovery CreateCostRecovery(EventHandler OnCostTick)
        {
            WCostRecovery costRecovery = null;
            // Returns null when disabled, and LogCostRecoveryHistory throws on a null
            // costRecovery, so callers must check the result first.
            if (IsCostRecoveryEnabled())
            {
                costRecovery = WCostRecovery.Instance();
                // Minutes to milliseconds: an interval of 5 gives 300000.
                costRecovery.Interval = (GetConstRecoveryInterval() * 60000);
                costRecovery.CostTick += OnCostTick;
            }

            return costRecovery;
        }

        /// <summary>
        /// Log document cost history using the audit command
        /// </summary>
        /// <param name="document">document must be valid</param>
        /// <param name="costRecovery">costRecoevery instance to retrieve cost</param>
        /// <param name="auditCommand">command can't be null</param>
        public bool LogCostRecoveryHistory(IWDocument document, IWCostRecovery costRecovery, IWCommand auditCommand)
        {
            //Check input arguments for null and throw ArgumentNullException if arguement is null.
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            if (costRecovery == null)
            {
                throw new ArgumentNullException("costRecovery");
            }
            if (auditCommand == null)
            {
                throw new ArgumentNullException("auditCommand");
            }
            // Cost is looked up by the document's file path and is in milliseconds.
            long cost = costRecovery.GetCost(document.FilePath);
            // Integer division truncates: 1999 ms becomes 1 s, 999 ms becomes 0 and nothing is
            // logged, yet the method still returns true.
            cost = cost / 1000; //Convert to Seconds
            if (cost > 0)
            {
                WContextItems wContextItems = new WContextItems();
                // The context is handed to the command first and filled afterwards; Execute then
                // reads the selected document, the history type and the duration from it.
                auditCommand.Initialize(wContextItems);
                wContextItems.Add("daldaTia.SelectedWObject", document);
                wContextItems.Add("daldaTia.AuditTrailType", IWDocumentHistoryType.DH_EDIT_COST);
                wContextItems.Add("daldaTia.AuditEditDuration", cost);
                long ret = auditCommand.Execute();
                // Fails on a -1 return or on any status other than successfully completed, even
                // when Execute returned normally.
                if (ret == -1 || auditCommand.CommandExecuteStatus != IWCommandExecuteStatus.COMMANDEXECUTESTATUS_SUCCESSFULLY_COMPLETED)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// GetAcrobatApplicationPath() -- return the Adobe Acrobat DX application path or empty string if not found.
        /// </summary>
        /// <returns>path of Adobe Acrobate DX app or empty string</returns>
        public string GetAcrobatApplicationPath()
        {
            string theAppPath = "";
            IList<double> acrobatVersions = null;

            // Same list is reused below for the Reader versions after being cleared.
            acrobatVersions = new List<double>() { ADOBE_ACROBATINITIALVERSION, ADOBE_ACROBAT6, ADOBE_ACROBAT7
                                                , ADOBE_ACROBAT8, ADOBE_ACROBAT9, ADOBE_ACROBATCURRENTVERSION };

            foreach (double appVersion in acrobatVersions)
            {
                string strAppRegKey = ADOBEACROBATPATH;
                // "F01" gives one decimal place, so 5.0 becomes "5.0" and 10.0 becomes "10.0".
                strAppRegKey += (@"\" + appVersion.ToString("F01") + @"\" + INSTALLPATHKEY);
                // Value name "" reads the subkey's default value; GetRegValue returns "" on any
                // failure, so Length is safe here.
                theAppPath = GetRegValue(Registry.LocalMachine, strAppRegKey, "");
                if (theAppPath.Length > 0)
                {
                    break;
                }
            }

            // A full Acrobat install takes precedence; Reader is searched only when no Acrobat
            // path was found.
            if (!string.IsNullOrEmpty(theAppPath) && (theAppPath.Length > 0))
            {
                // Path joined with a backslash, e.g. "C:\...\Acrobat" becomes
                // "C:\...\Acrobat\Acrobat.exe".
                theAppPath += (@"\" + ACROBAT_EXE);
                return (theAppPath);
            }

            acrobatVersions.Clear();
            acrobatVersions.Add(ACROBAT_READERINITIALVERSION);
            acrobatVersions.Add(ACROBAT_READER6);
            acrobatVersions.Add(ACROBAT_READER7);
            acrobatVersions.Add(ACROBAT_READER8);
            acrobatVersions.Add(ACROBAT_READER9);
            acrobatVersions.Add(ACROBAT_READERCURRENTVERSION);

            foreach (double appVersion in acrobatVersions)
            {
                string strAppRegKey = ADOBEREADERPATH;
                strAppRegKey += (@"\" + appVersion.ToString("F01") + @"\" + INSTALLPATHKEY);
                theAppPath = GetRegValue(Registry.LocalMachine, strAppRegKey, "");
                if (theAppPath.Length > 0)
                {
                    break;
                }
            }

            if (!string.IsNullOrEmpty(theAppPath) && (theAppPath.Length > 0))
            {
                theAppPath += (@"\" + ACROBATREADER_EXE);
                return (theAppPath);
            }
            // Reached only when neither product was found, so this returns "".
            return theAppPath;
        }

        private string GetRegValue(RegistryKey rootKey, string strKeyName, string strValueName)
        {
            string strRegValue = "";

            try
            {
                // OpenSubKey returns null for a missing key, which leaves the result as "".
                using (RegistryKey regKey = rootKey.OpenSubKey(strKeyName))
                {
                    if (regKey != null)
                    {
                        // The second argument makes a missing value come back as "" rather than
                        // null before ToString.
                        strRegValue = regKey.GetValue(strValueName, "").ToString();
                    }
                }

            }
            catch
            {
            }

            // Any registry exception is swallowed by the empty catch, so callers always get a
            // string, possibly empty.
            return (strRegValue);
        }

        /// <summary>
        /// IWLNRLOpenFile() -- Open File using IWLink.NetTo. Open Verb base on the document open type
        /// </summary>
        /// <param name="addinFile">the add in file object</param> 
        /// <returns>Return new file event or not.</returns>
        public bool IWLNRLOpenFile(IWAddinFile addinFile, IWEnumAttemptFileOperation openType)
        {
            bool openResult = false;
            try
            {
                // Only a file that exists at FullName and has an attached document is opened;
                // otherwise the method returns false without logging.
                if (global::daldaTia.Utilities.FileUtil.FileExists(addinFile.FullName) == global::daldaTia.Utilities.FileUtil.FileExistResult.fileExisted)
                {
                    IWDocument iwFile = addinFile.WDocument;
                    if (iwFile != null)
                    {
                        switch (openType)
                        {
                            case IWEnumAttemptFileOperation.ATTEMPTFILEOPERATION_OPEN_ACLMATCHED_NOT_CHECKEDOUT:
                                // normal
                                openResult = (IWLink.FromIWL(iwFile.IWL).AppendVerb("WShellFileOpenCmd").Start() != null);
                                break;
                            case IWEnumAttemptFileOperation.ATTEMPTFILEOPERATION_OPEN_AS_READONLY_COPY:
                                openResult = (IWLink.FromIWL(iwFile.IWL).AppendVerb("WFileOpenReadonlyCmd").Start() != null);
                                break;
                            case IWEnumAttemptFileOperation.ATTEMPTFILEOPERATION_OPEN_AS_PROTECTED_COPY:
                                //[GPC] "Open Protected" shows document as flat file, not comment added by SaveAsDaldaTia command and GPC.Protect Screen
                                openResult = (IWLink.FromIWL(iwFile.IWL).AppendVerb("WProtectedFileOpenCmd").Start() != null);
                                break;
                            default:
                                // This exception is caught below, logged and turned into false, so
                                // unsupported open types never reach the caller.
                                throw new NotImplementedException(string.Format("attempt operation {0} is not supported", openType));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure here, including a throwing FileExists or Start, yields false after
                // being published with this method's name.
                WProdCloudLog.PublishException(ExceptionType.MISC_EX, e, nameof(IWLNRLOpenFile));
                openResult = false;
            }

            return openResult;
        }

        internal void SetWindowForeground(System.Diagnostics.Process p)
        {
            if (p != null)
            {
                // Permission for the target process to take the foreground is granted first, then
                // its main window is activated; a null process does nothing.
                NativeMethods.AllowSetForegroundWindow((uint)p.Id);
                NativeMethods.SetForegroundWindow(p.MainWindowHandle);
            }
        }
    }


}

/*
 * Handles a link request by deciding whether it goes to the classic desktop client or to the base
 * handler. If the ".nrl" extension opens with the classic executable, Execute parses the link and
 * rejects prohibited commands. It then maps the managed command to a classic name and writes one
 * temporary .nrl file per target document. It launches the classic executable once per file. When
 * the association differs or no classic name matches, the request falls through to
 * LinkHandler.Execute, which parses the input again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using daldaTia.IWInterfaces;
using Com.daldaTia.iwCommandUtilities;

using daldaTia.Utilities;

namespace daldaTia.Work.Link
{
    /// <summary>
    /// Subclasses still supply ParseLink and CreateICommand through LinkHandler. This layer only
    /// adds the choice of handing the request to the classic client instead.
    /// </summary>
    public abstract class IwlHandler<T> : LinkHandler<T> where T : class
    {
        /// <summary>
        /// Managed command names are matched by suffix against the link's lowercased
        /// ManagedCommand. A constant with uppercase letters could therefore never match.
        /// </summary>
        private const string FILE_CHECKIN_COMMAND = "daldatia.iwcommands.wfilecheckincmd";
        private const string FILE_CHECKOUT_COMMAND = "daldatia.iwcommands.wfilecheckoutcmd";
        private const string PROTECTED_FILE_OPEN_COMMAND = "daldatia.iwcommands.wprotectedfileopencmd";
        private const string FILE_OPEN_COMMAND = "daldatia.iwcommands.wshellfileopencmd";
        private const string FILE_OPEN_READONLY_COMMAND = "daldatia.iwcommands.wfileopenreadonlycmd";
        private const string FILE_PRINT_COMMAND = "daldatia.iwcommands.wshellfileprintcmd";

        /// <summary>
        /// These commands are refused outright on the classic route, because the classic client has
        /// no equivalent for them.
        /// </summary>
        private const string FILE_DOWNLOAD_COMMAND = "daldatia.iwcommands.wfiledownloadcmd";
        private const string DOCUMENT_COMPARE_COMMAND = "daldatia.iwcommands.wdoccomparecmd";

        #region Legacy classic command names
        private const string LEGACY_FILE_CHECKIN_COMMAND = "iManExt.CheckinCmd";
        private const string LEGACY_FILE_CHECKOUT_COMMAND = "iManExt.CheckoutCmd";
        private const string LEGACY_PROTECTED_FILE_OPEN_COMMAND = "iManExt3.ProtectedOpenCmd";
        private const string LEGACY_FILE_OPEN_COMMAND = "iManExt3.NewOpenCmd";
        private const string LEGACY_FILE_OPEN_READONLY_COMMAND = "iManExt.OpenROCmd";
        private const string LEGACY_FILE_PRINT_COMMAND = "iManExt.PrintCmd";
        #endregion

        /// <summary>
        /// Keys are the managed names above. Each value becomes the "/name" switch passed to the
        /// classic executable.
        /// </summary>
        protected Dictionary<string, string> LegacyCommandMap { get; set; }
        /// <summary>
        /// Only the classic route in Execute consults this list; base.Execute never checks it.
        /// </summary>
        protected List<string> ProhibitedCommands { get; set; }

        protected IwlHandler()
        {
            LegacyCommandMap = new Dictionary<string, string>()
            {
                {FILE_CHECKIN_COMMAND, LEGACY_FILE_CHECKIN_COMMAND},
                {FILE_CHECKOUT_COMMAND, LEGACY_FILE_CHECKOUT_COMMAND},
                {PROTECTED_FILE_OPEN_COMMAND, LEGACY_PROTECTED_FILE_OPEN_COMMAND},
                {FILE_OPEN_COMMAND, LEGACY_FILE_OPEN_COMMAND},
                {FILE_OPEN_READONLY_COMMAND, LEGACY_FILE_OPEN_READONLY_COMMAND},
                {FILE_PRINT_COMMAND, LEGACY_FILE_PRINT_COMMAND}
            };

            ProhibitedCommands = new List<string>()
            {
                FILE_DOWNLOAD_COMMAND,
                DOCUMENT_COMPARE_COMMAND
            };
        }

        public override long Execute(T linkInput)
        {
            Log.TraceEnter();

            // -1 reports failure and is returned whenever an exception is caught before the code
            // is changed.
            long expCode = -1;

            try
            {
                bool legacyHandled = false;

                // if associated .nrl file is with classic client, 
                // we might needs to re-route to classic client
                // for the sake of compatibility
                string execFile = FileUtil.GetExecFileAssociatedToExtension(".nrl", "open", true);
                Log.Debug(string.Format(".nrl associated exe: {0}", execFile));
                // Only the file name is compared, case-insensitively, so the classic executable
                // matches from any install folder.
                if (string.Compare(Path.GetFileName(execFile), "nrl.exe", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    Log.Debug("re-route to nrl.exe if applicable");
                    // classic client handled
                    LinkBase iwLink = ParseLink(linkInput);
                    if (iwLink == null)
                    {
                        // The catch below turns this into a -1 result without reaching
                        // base.Execute.
                        throw new InvalidOperationException("failed to create link object, abort");
                    }

                    // The command is lowercased so the suffix tests match the lowercase constants.
                    // A null command is neither prohibited nor mapped, so it falls through to
                    // base.Execute.
                    string managedCommand = iwLink.ManagedCommand?.ToLowerInvariant();
                    if (IsProhibitedCommand(managedCommand))
                    {
                        throw new InvalidOperationException(string.Format("command {0} is not supported in conservative mode, abort", iwLink.ManagedCommand));
                    }

                    // Null when no map key ends with the command. In that case legacyHandled stays
                    // false and the base handler takes over.
                    string classicCommand = MapICommand2Classic(managedCommand);
                    Log.Debug(string.Format("mapped command <{0}> to classic command <{1}>", managedCommand, classicCommand));
                    if (!string.IsNullOrEmpty(classicCommand))
                    {
                        legacyHandled = true;
                        // Produces one file per target document that could be resolved; an empty
                        // array aborts the request.
                        var nrlFiles = GenerateNrlFiles(iwLink);
                        if (!nrlFiles.Any())
                        {
                            throw new InvalidOperationException("failed to generate nrl file from iwl link, abort");
                        }

                        // allow nrl.exe to take foreground
                        IWorkNativeMethods.AllowSetForegroundWindow.Invoke(uint.MaxValue);

                        // trigger each nrl file to classic client
                        expCode = 0;
                        // Every file gets its own process. The result starts at 0, and any process
                        // that fails to start sets it to -1 while the remaining files are still
                        // launched.
                        foreach (string nrl in nrlFiles)
                        {
                            var startInfo = IWorkProcessStartInfo.CreateInstance.Invoke();
                            startInfo.FileName = execFile;
                            // For example, with classic name C and file F the arguments are /C /l
                            // "F". The quotes keep temp paths containing spaces intact.
                            startInfo.Arguments = string.Format("/{0} /l \"{1}\"", classicCommand, nrl);

                            var proc = IWorkProcess.StartWithStartInfo.Invoke(startInfo);
                            Log.Debug(string.Format("opened nrl in process {0}, file: {1}", proc?.Id, nrl));
                            if (proc == null)
                            {
                                expCode = -1;
                            }
                        }
                    }
                }

                if (!legacyHandled)
                {
                    expCode = base.Execute(linkInput);
                }
            }
            catch (Exception exp)
            {
                // The exception is only logged, so the caller sees nothing but the return code.
                Log.Error("failed to handle daldaTia link", exp);
            }

            Log.TraceExit(string.Format("return: {0}", expCode));
            return expCode;
        }

        /// <summary>
        /// Suffix match: "wdoccomparecmd" and the full "daldatia.iwcommands.wdoccomparecmd" both
        /// hit the same entry. Null or empty input is never prohibited.
        /// </summary>
        private bool IsProhibitedCommand(string managedCommand)
        {
            if (string.IsNullOrEmpty(managedCommand))
            {
                return false;
            }

            foreach (string cmd in ProhibitedCommands)
            {
                if (cmd.EndsWith(managedCommand))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the value of the first key ending with the command. For example,
        /// "wfileopenreadonlycmd" matches only the read-only open key and yields its classic name.
        /// </summary>
        private string MapICommand2Classic(string managedCommand)
        {
            if (string.IsNullOrEmpty(managedCommand))
            {
                return null;
            }

            // legacy classic desktop command
            foreach (string cmd in LegacyCommandMap.Keys)
            {
                if (cmd.EndsWith(managedCommand))
                {
                    string gotClassicCommand = LegacyCommandMap[cmd];
                    Log.Debug("mapped to legacy command " + gotClassicCommand);
                    return gotClassicCommand;
                }
            }

            return null;
        }

        /// <summary>
        /// Objects whose document info can't be fetched by ID are skipped silently. The result can
        /// therefore be shorter than the target list, or empty.
        /// </summary>
        private string[] GenerateNrlFiles(LinkBase link)
        {
            List<string> nrls = new List<string>();
            foreach (IWObject obj in link.LinkTargetObjects)
            {
                IWDocument wdoc = WDocumentManager.GetPartialDocumentInfoFromID(obj.ID);
                if (wdoc != null)
                {
                    // Stamps the link's server name onto the document so it is written into the
                    // .nrl content.
                    wdoc.ServerName = link.Server;
                    nrls.Add(GenerateNrlFile(link, wdoc));
                }
            }

            return nrls.ToArray();
        }

        private string GenerateNrlFile(LinkBase link, IWDocument wdoc)
        {
            string genNrlFile = string.Empty;
            // Draws random names in the temp subfolder until one is unused, so an existing file is
            // never overwritten.
            do
            {
                genNrlFile = Path.Combine(Path.GetTempPath(), @"daldaTia\Work\", Path.GetRandomFileName() + ".nrl");
            } while (File.Exists(genNrlFile));

            FileUtil.EnsureDirectoryExists(genNrlFile, true);

            // Line one holds the server; line two holds the session, database and document,version
            // reference. The same reference format is posted to windows by NotifyClient.
            string content = string.Format("{0}\n!nrtdms:0:!session:{0}:!database:{1}:!document:{2},{3}:\n",
                wdoc.ServerName, wdoc.Database, wdoc.DocNum, wdoc.VersionNumber);
            File.WriteAllText(genNrlFile, content);

            // -1 means no preference, and then no [Version] section is written. Otherwise 1 writes
            // Latest=Y and any other value writes Latest=N through the INI profile API.
            if (link.AlwaysLatestVersion != -1)
            {
                IWorkNativeMethods.WritePrivateProfileString.Invoke(@"Version", @"Latest", link.AlwaysLatestVersion == 1 ? "Y" : "N", genNrlFile);
            }

            return genNrlFile;
        }
    }
}

/*
 * A COM-visible command that the Acrobat or Reader plug-in calls with an action code in its
 * context items. Execute runs the base command and reads the file name and action code. It creates
 * one plug-in host on the first successful run and reuses it on later calls to the same instance.
 * It then passes startup, shutdown, document or print events to that host. Startup also checks the
 * server options for the current process and starts browser preloading. Shutdown stops the
 * preloading. Any exception is logged and becomes a -1 return with an unknown-error status.
 */
using System.Reflection;
using System;
using Com.daldaTia.iwAddinObjects;
using iwForms;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Tools;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Integration Addin Command for PlugInHost
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("1A1F0D92-7115-4B1C-945A-970F097A1A6B")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ProgId("daldaTia.iwCommands.WAddinAcrobatPlugInHost")]
    [System.Reflection.DefaultMember("Name")]
    public class WAddinAcrobatPlugInHost : WAddinBaseCommand
    {
        /// <summary>
        /// Null until the first Execute that reaches the host creation; until then the PlugInHost
        /// property returns null.
        /// </summary>
        private WPlugInHost ThisPlugInHost;

        /// <summary>
        /// Initializes a new instance of the <see cref="WAddinAcrobatPlugInHost"/> class.
        /// </summary>
        public WAddinAcrobatPlugInHost()
        {
            Name = "daldaTia.iwCommands.WAddinAcrobatPlugInHost";
            this.CommandType = IWCommandType.zzPlugInCommand;
        }

        /// <summary>
        /// Gets the PlugInHost.
        /// </summary>
        public IPlugInHost PlugInHost
        {
            get
            {
                return ThisPlugInHost;
            }
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <returns>status</returns>
        public override long Execute()
        {
            Log.TraceEnter();

            // Starts at -1 so that a throw from base.Execute still reports failure.
            long retValue = -1;

            try
            {
                retValue = base.Execute();

                // A non-zero base result is returned unchanged and CommandExecuteStatus is left as
                // it was.
                if (retValue == 0)
                {
                    // The throw is caught below, which then sets the status to unknown error and
                    // returns -1.
                    if (ContextItems == null) { this.CommandExecuteStatus = IWCommandExecuteStatus.IW_CMD_EXECUTE_ERROR; throw new ArgumentNullException(@"ContextItems"); }

                    if (ThisPlugInHost == null)
                    {
                        ThisPlugInHost = WPlugInHostFactory.CreateAcrobatPlugInHost(null, true);
                    }

                    // May be null when the item is missing; the null is passed on to the document
                    // lookup and the event arguments.
                    string FileName = ContextItems.ItemByName("daldaTia.Local.FileFullName")?.Object?.ToString();
                    IWContextItem contextItem = ContextItems.ItemByName("AcrobatPlugInHostAction");
                    // Without an action item the command returns 0 from the base call without
                    // setting the success status.
                    if (contextItem == null)
                    {
                        Log.TraceExit();
                        return retValue;
                    }

                    // ChangeType accepts, for example, a boxed int 5 or the string "5". A null
                    // object, a non-numeric string or a negative number throws here, and the catch
                    // turns that into -1.
                    uint intAction = (uint)Convert.ChangeType(contextItem?.Object, typeof(uint));
                    // Built before the switch, so the document lookup also runs for startup and
                    // shutdown, where the arguments are not used.
                    WEventArgs eventArgs = CreateEventArgs(FileName);

                    switch (intAction)
                    {
                        case (uint)AcrobatPlugInHost.SupportedActions.OnPlugInStartup:
                            Log.Debug("action: OnStartup");
                            // A disallowed process gets a feature-off status and -1, and the host
                            // is never started.
                            if (!IsPluginAllowed())
                            {
                                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_CMD_SRVRLHOOK_FEATURE_OFF;
                                Log.TraceExit("plugin is not allowed");
                                return -1;
                            }
                            ThisPlugInHost.OnStartup();

                            //Preloading browser during acrobat plugin host start up since it don't have any integration with Work applications.
                            WBrowserPreloaders.CreateInstance(EBrowserPreloaderTypes.COMMON);
                            break;
                        case (uint)AcrobatPlugInHost.SupportedActions.OnPlugInShutdown:
                            Log.Debug("action: OnShutdown");
                            ThisPlugInHost.OnShutdown();

                            // Instance can be null if preloading was never created in this
                            // process; the null-conditional skips the call then.
                            WBrowserPreloaders.Instance?.DisablePreloading(EBrowserPreloaderTypes.COMMON);
                            break;
                        case (uint)AcrobatPlugInHost.SupportedActions.OnDocumentDidOpen:
                            Log.Debug("action: OnPDDocDidOpen");
                            ThisPlugInHost.OnAction(AcrobatPlugInHost.SupportedActions.OnDocumentDidOpen, eventArgs);
                            break;
                        case (uint)AcrobatPlugInHost.SupportedActions.OnDocumentWillSave:
                            Log.Debug("action: OnPDDocWillSave");
                            ThisPlugInHost.OnAction(AcrobatPlugInHost.SupportedActions.OnDocumentWillSave, eventArgs);
                            break;
                        case (uint)AcrobatPlugInHost.SupportedActions.OnDocumentDidSave:
                            Log.Debug("action: OnPDDocDidSave");
                            ThisPlugInHost.OnAction(AcrobatPlugInHost.SupportedActions.OnDocumentDidSave, eventArgs);
                            break;
                        case (uint)AcrobatPlugInHost.SupportedActions.OnDocumentWillClose:
                            Log.Debug("action: OnPDDocWillClose");
                            ThisPlugInHost.OnAction(AcrobatPlugInHost.SupportedActions.OnDocumentWillClose, eventArgs);
                            break;
                        case (uint)AcrobatPlugInHost.SupportedActions.OnDocumentDidClose:
                            Log.Debug("action: OnPDDocDidClose");
                            ThisPlugInHost.OnAction(AcrobatPlugInHost.SupportedActions.OnDocumentDidClose, eventArgs);
                            break;
                        case (uint)AcrobatPlugInHost.SupportedActions.OnPrintWillBegin:
                            Log.Debug("action: OnAVDocWillPrint");
                            ThisPlugInHost.OnAction(AcrobatPlugInHost.SupportedActions.OnPrintWillBegin, eventArgs);
                            break;
                        case (uint)AcrobatPlugInHost.SupportedActions.OnPrintDidEnd:
                            Log.Debug("action: OnAVDocDidPrint");
                            ThisPlugInHost.OnAction(AcrobatPlugInHost.SupportedActions.OnPrintDidEnd, eventArgs);
                            break;
                        // An unknown code throws, and the catch turns it into -1 with the
                        // unknown-error status.
                        default:
                            // Should never come here.
                            throw new InvalidOperationException($"{intAction} is invalid event action");
                    }

                    // Reached only when one of the handled cases completes without throwing.
                    this.CommandExecuteStatus = IWCommandExecuteStatus.IW_CMD_SERVLIB_SUCCESS;
                }
            }
            catch (Exception  exception)
            {
                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_CMD_SRVRLIB_UNKNOWN_ERROR;
                // The exception is published, not rethrown; the caller only sees -1 and the
                // status.
                WProdCloudLog.PublishException(ExceptionType.CLIENT_API_EXCEPTION, exception, string.Empty);
                retValue = -1;
            }

            Log.TraceExit();

            return retValue;
        }

        /// <summary>
        /// Checks if the plugin is allowed in the current Acrobat process.
        /// plugin enable/disable status in current acrobat process type is determined based on RPC server property.
        /// </summary>
        /// <returns>true if plugin is allowed, otherwise false.</returns>
        private bool IsPluginAllowed()
        {
            Log.TraceEnter();
            // Lower-casing makes the comparison case-insensitive. ProcessName carries no
            // extension, so the exact names "acrord32" and "acrobat" are compared.
            string procName = IWorkProcess.GetCurrentProcess().ProcessName.ToLowerInvariant();

            if (procName.Equals("acrord32"))
            {
                // Adobe Reader process - "acrord32"
                bool isPluginAllowed = WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options, "integration", "AdobeReaderIntegrated", true);
                Log.TraceExit($"acrobat reader (x86): {isPluginAllowed}");
                return isPluginAllowed;
            }
            else if (procName.Equals("acrobat"))
            {
                // Adobe Acrobat process - "acrobat"
                bool isPluginAllowed = WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options, "integration", "AdobeIntegrated", true);
                Log.TraceExit($"acrobat: {isPluginAllowed}");
                return isPluginAllowed;
            }

            // Any other host process name disables the plug-in.
            Log.TraceExit($"false, reason: unknown acrobat process name - {procName}");
            return false;
        }

        /// <summary>
        /// Builds office event arguments for FileName. The profile and server name are null when no
        /// document is found for the file.
        /// </summary>
        private WEventArgs CreateEventArgs(string FileName)
        {
            IWDocument wDocument = GetWDocument(FileName);

            WOfficeEventArgs eventArgs = new WOfficeEventArgs()
            {
                OfficeDocument = FileName,
                DocumentProfile = wDocument != null ? WDocumentProfile.Parse(wDocument) : null,
                ServerName = wDocument?.Server?.Display_name
            };

            return eventArgs;
        }

        /// <summary>
        /// Runs a separate WAddinGetWDocument command on a new context item collection. That
        /// collection is filled with the file name and the application name, object and integrated
        /// application copied from this command's context items. The document of the command's
        /// active file is returned only when Execute yields IWCMDRC_OK, otherwise null.
        /// </summary>
        private IWDocument GetWDocument(string FileName)
        {
            var cmd = new WAddinGetWDocument();
            IWContextItems contextItems = new WContextItems();
            cmd.Initialize(contextItems);
            cmd.ApplicationName = ContextItems.ObjectByName("ApplicationName")?.ToString();
            cmd.ApplicationObject = ContextItems.ObjectByName("ApplicationObject");
            cmd.IntegratedApplication = ContextItems.ObjectByName("IntegratedApplication") as IWOfficeApplication;
            contextItems.Add("daldaTia.Local.FileFullName", FileName);
            contextItems.Add("ApplicationName", cmd.ApplicationName);
            contextItems.Add("ApplicationObject", cmd.ApplicationObject);
            contextItems.Add("IntegratedApplication", cmd.IntegratedApplication);
            if (cmd.Execute() == IWConstants.IWCMDRC_OK)
            {
                return cmd.ActiveFile?.WDocument ?? null;
            }
            return null;
        }
    }
}

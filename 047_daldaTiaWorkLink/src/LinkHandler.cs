/*
 * Runs a parsed link request as a command. Execute parses the input through the subclass and
 * creates the command, then repairs and verifies the server name. Next it checks the requesting
 * user and fills a context collection that drives the command. The command runs with a popup
 * monitor around it, and on success for document links, open client windows are notified with a
 * document reference packet. Logoff and CreateBuiltInICommand load command types by name from an
 * assembly in this library's own folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.iwCommands;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Common.Properties;

using daldaTia.Utilities;

namespace daldaTia.Work.Link
{
    public abstract partial class LinkHandler<T> where T : class
    {
        // The inner commands (daldaTia.iwCommands) are built into this library, not a separate iwCommands.dll.
        protected const string DEFAULT_COMMAND_ASSEMBLY = "daldaTia.Library.dll";
        /// <summary>
        /// Type names used with CreateBuiltInICommand, which creates them from
        /// DEFAULT_COMMAND_ASSEMBLY.
        /// </summary>
        protected const string LOGOUT_COMMAND = "daldaTia.iwCommands.WLogoutCmd";
        protected const string GET_AVAILABLE_SERVERS_COMMAND = "daldaTia.iwCommands.WGetAvailableServers";

        /// <summary>
        /// Subclasses turn the raw input into a LinkBase. Execute calls it first, and IwlHandler
        /// may call it a second time for the same input.
        /// </summary>
        protected abstract LinkBase ParseLink(T linkInput);
        /// <summary>
        /// Builds the command for the parsed link. It is created before server setup but
        /// initialized only after the context has been filled.
        /// </summary>
        protected abstract IWCommand CreateICommand(LinkBase link, T linkInput);

        // handle iwl file request
        public virtual long Execute(T linkInput)
        {
            Log.TraceEnter();

            // -1 means failure. It is kept for an unknown server, a user mismatch or any
            // exception, and only cmd.Execute replaces it.
            long expCode = -1;

            IWCommand cmd = null;

            try
            {
                LinkBase link = ParseLink(linkInput);
                cmd = CreateICommand(link, linkInput);

                // The server repairs and the known-server check that follow query WServerMgr, so
                // they run after this call.
                InitServerManager();
                link.RepairServerName();
                link.RepairServerExtensionId();
                // An unknown server and database is reported to the agent as a system activity
                // error instead of throwing.
                if (!link.VerifyServerOrDatabaseIsKnown())
                {
                    Log.Info("iwl request rejected - unknown server and unknown database");
                    string errMsg = string.Format(LocalizableResources.IDS_UNKNOWN_SERVER_MSG, link.Server);
                    List<WIPCActivityErrorDetail> errDetails = new List<WIPCActivityErrorDetail>();
                    errDetails.Add(new WIPCActivityErrorDetail() { ErrorDescription = errMsg });
                    WAgentCommunicator.ActivityError(WIPCActivityType.WIPCActivityTypeSystem, errMsg, errDetails.ToArray());
                    return expCode;
                }

                // Throws on a user mismatch; the outer catch then returns -1 without running the
                // command.
                ValidateRequestUser(link);

                var ctx = IWorkActivator.CreateInstance.Invoke(typeof(WContextItems)) as IWContextItems;
                // A separate collection that carries the link's custom properties, nested under a
                // single key of ctx.
                var cmdcust = IWorkActivator.CreateInstance.Invoke(typeof(WContextItems)) as IWContextItems;
                ctx.Add("daldaTia.CalledFromIwlnrl", true);
                // True only for exactly one target; zero or several targets give false.
                ctx.Add("daldaTia.SingleSelection", link.LinkTargetObjects.Count == 1);
                ctx.Add("daldaTia.SelectedWObjects", link.LinkTargetObjects);
                ctx.Add("ApplicationName", IWorkProcess.GetCurrentProcess.Invoke().ProcessName);
                ctx.Add("daldaTia.Selected.ServerName", link.Server);
                // For example, AlwaysLatestVersion 1 sets latest=true and no prompts, 0 sets
                // latest=false and no prompts. -1 or any other value leaves prompts on.
                switch (link.AlwaysLatestVersion)
                {
                    case 0:
                        ctx.Add("daldaTia.AlwaysLatestVersion", false);
                        ctx.Add("daldaTia.NoVersionPrompts", true);
                        break;
                    case 1:
                        ctx.Add("daldaTia.AlwaysLatestVersion", true);
                        ctx.Add("daldaTia.NoVersionPrompts", true);
                        break;
                    default:
                        ctx.Add("daldaTia.AlwaysLatestVersion", false);
                        ctx.Add("daldaTia.NoVersionPrompts", false);
                        break;
                }

                foreach (var pair in link.CustomProperties)
                {
                    cmdcust.Add(pair.Key, pair.Value);
                }
                ctx.Add("daldaTia.Command.CustomProperties", cmdcust);

                // Options must be set before Initialize so the command sees them while reading the
                // context.
                cmd.Options = LoadOptions();
                cmd.Initialize(ctx);

                IfWPopupMonitor msgMonitor = WPopupMonitor.CreateInstance.Invoke();
                // Watches for popups only while the command runs; the finally block stops it even
                // when Execute throws.
                msgMonitor.Start();

                try
                {
                    expCode = cmd.Execute();
                }
                finally
                {
                    msgMonitor.Stop();
                }

                // send notification to the client
                if (expCode == 0 && link.LinkTarget == LinkBase.ELinkTargetType.Document)
                {
                    // Sent only when the command returns 0 for a document link.
                    NotifyClientPostExec(ctx, link.Server);
                }
            }
            catch (Exception exp)
            {
                Log.Error("failed to handle daldaTia link", exp);
            }

            Log.TraceExit(string.Format("return: {0}", expCode));
            return expCode;
        }

        /// <summary>
        /// Passes when the link names no user, or the server is unknown, or the server has no login
        /// user. Otherwise the ids must match, ignoring case.
        /// </summary>
        private void ValidateRequestUser(LinkBase link)
        {
            if (string.IsNullOrEmpty(link.RequestUserId))
            {
                return;
            }

            IWDaldaTiaServer srv = WServerMgr.InstanceEx.GetServerByServerName(link.Server);
            if (srv == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(srv.LoginUserID) && !srv.LoginUserID.Equals(link.RequestUserId, StringComparison.InvariantCultureIgnoreCase))
            {
                throw new InvalidOperationException("request user id " + link.RequestUserId + " does not match registered user id " + srv.LoginUserID);
            }
        }

        /// <summary>
        /// send a command-complete message to the client
        /// </summary>
        protected virtual void NotifyClientPostExec(IWContextItems ctx, string server)
        {
            // Prefers the selected objects and falls back to an updated document. Items that are
            // not IWDocument become null and are skipped by NotifyClient.
            IWObjects wobjs = ctx.ObjectByName("daldaTia.SelectedWObjects") as IWObjects;
            if (wobjs != null)
            {
                foreach (var item in wobjs)
                {
                    NotifyClient(item as IWDocument, server);
                }
            }
            else
            {
                object obj = ctx.ObjectByName("daldaTia.UpdatedDocument");
                if (obj != null)
                {
                    NotifyClient(obj as IWDocument, server);
                }
            }
        }

        protected virtual IWOptions LoadOptions()
        {
            // Reads the shared options from the server manager's Instance, not InstanceEx.
            return WServerMgr.Instance.Options;
        }

        /// <summary>
        /// sign the current login user out
        /// </summary>
        public virtual void Logoff()
        {
            Log.TraceEnter();

            try
            {
                // A null result or a missing assembly ends in the catch below. Logoff never throws
                // to its caller.
                WLogoutCmd cmd = CreateBuiltInICommand(LOGOUT_COMMAND) as WLogoutCmd;
                if (cmd == null)
                {
                    throw new DllNotFoundException(string.Format("failed to create command {0}", LOGOUT_COMMAND));
                }

                cmd.Execute();
            }
            catch (Exception exp)
            {
                WProdCloudLog.PublishException(ExceptionType.Compliance, exp, "Logoff");
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Loads the command type from the command assembly in this assembly's own folder, not from the
        /// working directory.
        /// </summary>
        protected virtual object CreateBuiltInICommand(string cmdType)
        {
            // Uses the assembly's code-base URI, unescaped, so folders with spaces or other
            // escaped characters resolve correctly.
            var uriCodeBase = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            var cmdAssembly = Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(uriCodeBase.Path)), DEFAULT_COMMAND_ASSEMBLY);
            if (!IWorkFile.Exists.Invoke(cmdAssembly))
            {
                throw new DllNotFoundException("missing assembly " + cmdAssembly + ".");
            }

            // Activator-style creation returns a handle, which Unwrap turns into the command
            // object itself.
            return IWorkActivator.CreateInstanceFrom.Invoke(cmdAssembly, cmdType).Unwrap();
        }

        protected virtual void NotifyClient(IWDocument wdoc, string server)
        {
            if (wdoc == null || string.IsNullOrEmpty(server))
            {
                return;
            }

            // Same reference format as the second line of the .nrl files written by IwlHandler.
            string packet = string.Format("!nrtdms:0:!session:{0}:!database:{1}:!document:{2},{3}:", server, wdoc.Database, wdoc.DocNum, wdoc.VersionNumber);

            // Two top-level windows, found by class name, each get their own atom and message; a
            // missing window is skipped.
            IntPtr hwnd = StaticMethods.FindWindow.Invoke("NRTWindow", null);
            if (hwnd != IntPtr.Zero)
            {
                short atom = StaticMethods.GlobalAddAtom.Invoke(packet);
                // Message 1025 is WM_USER+1, and the atom travels in lParam. On a failed post
                // nobody will read the atom, so it is deleted here; on success it is left for the
                // receiving window.
                if (!StaticMethods.PostMessage.Invoke(hwnd, 1025u, IntPtr.Zero, new IntPtr(atom)))
                {
                    StaticMethods.GlobalDeleteAtom.Invoke(atom);
                }
            }

            hwnd = StaticMethods.FindWindow.Invoke("DaldaTiaWndClass", null);
            if (hwnd != IntPtr.Zero)
            {
                short atom = StaticMethods.GlobalAddAtom.Invoke(packet);
                if(!StaticMethods.PostMessage.Invoke(hwnd, 1025u, IntPtr.Zero, new IntPtr(atom)))
                {
                    StaticMethods.GlobalDeleteAtom.Invoke(atom);
                }
            }
        }
    }
}

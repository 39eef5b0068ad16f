/*
 * Provides a shared base for host commands. It holds the property set the host reads, such as
 * name, title, menu text, status and icons. It stores the context passed to Initialize and leaves
 * Update and Execute to subclasses. Icon handles are fetched lazily from icon objects that
 * subclasses assign, and in an Outlook process the small icon getter returns the large icon
 * instead. Helpers let a subclass find the single selected document, run another command created
 * from a ProgID, CLSID or registry mapping, or hand a document verb to a protocol URL. Delegated
 * runs mark the shared context items while they run and read a handled flag afterwards to produce
 * a 1, -1 or 0 result.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SolleNix.Extension.CoAuthor
{
    public abstract class CoAuthorCommandImpl : Com.Jaldenex.Worksite.iManExt.ICommand, Com.Jaldenex.Worksite.iManExt.ICommand3
    {
        #region member variables
        protected const int tempVirtKey = 0x10000;
        protected const int tempNoInvert = 0x20000;
        protected const int tempShift = 0x40000;
        protected const int tempControl = 0x80000;
        protected const int tempAlt = 0x100000;
        /// <summary>Status values: on is enabled (0), off is disabled (1).</summary>
        protected const int IMPORTANCE_LEVEL_ON = (int)IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_ENABLED;
        protected const int IMPORTANCE_LEVEL_OFF = (int)IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_DISABLED;
        #endregion

        #region property of ICommand for COM API
        public int Accelerator { get; set; }
        public object Bitmap { get; set; }
        public Com.Jaldenex.Worksite.iManExt.ContextItems Context { get; private set; }
        /// <summary>
        /// Wrapper created from Context in Initialize and read by subclasses; it can also be
        /// replaced directly by a subclass, in which case Context is not updated to match.
        /// </summary>
        public IfIWorkContextItems WContext { get; protected set; }
        public string HelpFile { get; set; }
        public int HelpID { get; set; }
        public string HelpText { get; set; }
        public string MenuText { get; set; }
        public string Name { get; set; }
        public int Options { get; set; }
        /// <summary>
        /// Read by the host to enable the command; subclasses set it in Update, and CoAuthorSyncCmd
        /// treats 0 as enabled before running Execute.
        /// </summary>
        public int Status { get; set; }
        public Com.Jaldenex.Worksite.iManExt.Commands SubCommands { get; set; }
        public string Title { get; set; }
        public Com.Jaldenex.Worksite.iManExt.CommandType Type { get; set; }
        #endregion

        #region property of ICommand3 for COM API
        public bool SmallRibbonButton { get; set; }
        #endregion

        #region property of inherited class
        protected IfIWorkIcon SmallIconObject { get; set; }
        protected IfIWorkIcon LargeIconObject { get; set; }
        protected bool ForceUseLargeIcon { get; set; }
        #endregion

        #region ctor 
        /// <summary>
        /// Starts the command disabled, with empty texts, no context and no icons; assigning null
        /// through SmallIcon and LargeIcon clears the cached handle fields.
        /// </summary>
        protected CoAuthorCommandImpl()
        {
            this.Name = "";
            this.Title = "";
            this.Accelerator = 0;
            this.Type = Com.Jaldenex.Worksite.iManExt.CommandType.nrStandardCommand;
            this.Status = 1;
            this.MenuText = "";
            this.Bitmap = null;
            this.HelpFile = string.Empty;
            this.HelpID = 0;
            this.Options = 0;
            this.SubCommands = null;
            this.Context = null;
            this.WContext = null;
            this.HelpText = "";
            this.SmallIconObject = null;
            this.LargeIconObject = null;
            this.SmallIcon = null;
            this.LargeIcon = null;

            this.SmallRibbonButton = false;
            this.ForceUseLargeIcon = false;

            // force to use large icon instead of small icon on outlook 
            if (string.Compare(IWorkProcess.GetCurrentProcess().ProcessName, "outlook", 
                StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                this.ForceUseLargeIcon = true;
            }
        }
        #endregion

        #region method of ICommand for COM API
        /// <summary>
        /// Called by the host before Update or Execute; both the raw ContextItems and a wrapper
        /// built from it are kept.
        /// </summary>
        public void Initialize(Com.Jaldenex.Worksite.iManExt.ContextItems ctx)
        {
            this.Context = ctx;
            this.WContext = IWorkContextItems.CreateInstance(ctx);
        }
        public abstract void Update();
        public abstract void Execute();
        #endregion

        #region property of IfIWorkManagedCommand
        public object SmallIcon
        {
            get
            {
                // With the override on, the small icon request returns the large handle, so a
                // handle assigned through the SmallIcon setter is not returned.
                if (this.ForceUseLargeIcon)
                {
                    return this.LargeIcon;
                }

                // The handle is read from the icon object once and cached in the field; the setter
                // writes the same field, so a non-null value set there is returned instead of the
                // icon object's handle.
                if (this.mSmallIconHandle == null && this.SmallIconObject != null)
                {
                    this.mSmallIconHandle = this.SmallIconObject.Handle;
                }
                return this.mSmallIconHandle;
            }
            set
            {
                this.mSmallIconHandle = value;
            }
        }
        public object LargeIcon
        {
            get
            {
                if (this.mLargeIconHandle == null && this.LargeIconObject != null)
                {
                    this.mLargeIconHandle = this.LargeIconObject.Handle;
                }
                return this.mLargeIconHandle;
            }
            set
            {
                this.mLargeIconHandle = value;
            }
        }
        protected object mSmallIconHandle;
        protected object mLargeIconHandle;
        #endregion


        #region protected members
        /// <summary>
        /// A co-authoring document item takes priority; otherwise exactly one selected document is
        /// required, so no selection or two or more selections give null.
        /// </summary>
        protected virtual IfIWorkDocument GetSelectedDocument(IfIWorkContextItems wsContextItems)
        {
            object item = wsContextItems.Item("CoAuthoringDocument");
            if (item != null)
            {
                return IWorkObjectFactory.CreateWorkDocument(item);
            }
            object[] arrayItem = wsContextItems.Item("SelectedNRTDocuments") as object[];
            if ((arrayItem == null) || arrayItem.Length != 1)
            {
                return null;
            }
            return IWorkObjectFactory.CreateWorkDocument(arrayItem[0]);
        }
        /// <summary>
        /// Resolves the ProgID to a COM type and delegates, so the result codes are those of
        /// DoExecuteCommand.
        /// </summary>
        public virtual int ExecuteCommand(string progID, IfIWorkContextItems wsContextItems)
        {
            return DoExecuteCommand(IWorkType.GetTypeFromProgID(progID), wsContextItems);
        }
        /// <summary>
        /// Returns 1 when the created command sets IManExt.ICommandHandled to true. It returns -1
        /// when that flag is left unset or false, or when OperationCanceledException is thrown. Any
        /// other exception is logged and gives 0.
        /// </summary>
        protected int DoExecuteCommand(Type comType, IfIWorkContextItems wsContextItems)
        {
            int rt = 1;
            bool modifiedContextItems = false;
            try
            {
                // define daldaTia variable to know running ICommand
                // Removal in finally only happens when this method added the flag itself; a
                // flag already present from the caller is left in place.
                if (wsContextItems.Item("IManExt.CalledFromICommand") == null)
                {
                    wsContextItems.Add("IManExt.CalledFromICommand", true);
                    modifiedContextItems = true;
                }
                // update daldaTia variable to handle that ICommand work
                wsContextItems.Remove("IManExt.ICommandHandled");

                // execute internal command
                Com.Jaldenex.Worksite.iManExt.ICommand o = IWorkActivator.CreateInstance(comType)
                    as Com.Jaldenex.Worksite.iManExt.ICommand;
                // The delegated command is initialized with the COM context underlying the
                // wrapper, not with the wrapper itself.
                o.Initialize(wsContextItems.Context as Com.Jaldenex.Worksite.iManExt.ContextItems);
                o.Execute();

                // check did command was executed? --> normally reset original/local document was not opened.
                if (wsContextItems.Item<bool>("IManExt.ICommandHandled", false) == false)
                {
                    rt = -1;
                }
            }
            catch (OperationCanceledException)
            {
                // make sure that command was not executed!
                rt = -1;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
                rt = 0;
            }
            finally
            {
                // reset runtime status variable 
                if (modifiedContextItems)
                {
                    wsContextItems.Remove("IManExt.CalledFromICommand");
                }
                // The handled flag is removed on every path, so it does not carry over into the
                // next command run on the same context.
                wsContextItems.Remove("IManExt.ICommandHandled");
            }
            return rt;
        }
        /// <summary>
        /// Looks up commandName under the online or offline commands key in the local machine
        /// registry. A value starting with "{" is read as a CLSID. A value containing a dot is read
        /// as a ProgID, optionally followed by "@" and extra text. Any other value is ignored, and
        /// when nothing usable is found defaultProgID is used.
        /// </summary>
        public virtual int ExecuteCustomizableCommand(string commandName, string defaultProgID, IfIWorkContextItems wsContextItems, bool online)
        {
            Type commandType = null;

            // read command handler from registry setting in online or offline
            try
            {
                using (var cmdRegKey = IWorkRegistry.LocalMachine()
                    .OpenSubKey((online) ?
                    @"software\jaldenex\worksite\add-ins\commands\online" :
                    @"software\jaldenex\worksite\add-ins\commands\offline", false))
                {
                    // check the given key value is created
                    if (cmdRegKey != null)
                    {
                        // A missing value comes back as the empty default, which skips all parsing
                        // below and leads to the default ProgID.
                        string pathToCommand = (string)cmdRegKey.GetValue(commandName, "");
                        if (!string.IsNullOrEmpty(pathToCommand))
                        {
                            // clsid spec --> startswith "{"
                            if (pathToCommand.StartsWith("{"))
                            {
                                // A malformed GUID string makes the Guid constructor throw; the
                                // catch below logs it and the default ProgID is used.
                                commandType = IWorkType.GetTypeFromCLSID(new Guid(pathToCommand));
                            }
                            // prog_id spec --> *.* like daldaTia.Command.1
                            else if (pathToCommand.IndexOf(".", StringComparison.InvariantCultureIgnoreCase) >= 0)
                            {
                                // find there is project info? skip project info
                                int projPos = pathToCommand.IndexOf("@");
                                if (projPos != -1)
                                {
                                    // Cuts at projPos, keeping everything before the "@"; for
                                    // "A.B.1@p" this gives "A.B.1". An "@" at index 0 leaves an
                                    // empty ProgID.
                                    pathToCommand = pathToCommand.Substring(0, projPos);
                                }
                                commandType = IWorkType.GetTypeFromProgID(pathToCommand);
                            }
                            // unsupported spec --> path/dll spec.
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any registry or parsing error is logged only; commandType stays null and the
                // fallback below applies.
                IWorkLogger.Error(ex);
            }

            // in case that there is nothing read from registry, use default value to execute command
            if (commandType == null)
            {
                commandType = IWorkType.GetTypeFromProgID(defaultProgID);
            }

            // execute command as active com object
            return DoExecuteCommand(commandType, wsContextItems);
        }
        /// <summary>
        /// The ParentWindow item holds the host window handle as an int; a missing or zero item
        /// gives IntPtr.Zero.
        /// </summary>
        protected virtual System.IntPtr GetParentWindow(IfIWorkContextItems wsContextItems)
        {
            int iwinHandle = wsContextItems.Item<int>("ParentWindow", 0);
            if (iwinHandle != 0)
            {
                return new IntPtr(iwinHandle);
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Brings the current process's main window to the front; when the process has no main
        /// window (handle zero) nothing is done.
        /// </summary>
        protected virtual void BringFrontProcessWindow()
        {
            IntPtr mainWindowHandle = IWorkProcess.GetCurrentProcess().MainWindowHandle;
            if (mainWindowHandle != IntPtr.Zero)
            {
                IWorkNativeMethods.SetForegroundWindow(mainWindowHandle);
            }
        }
        #endregion


        #region as possible inherited command
        /// <summary>
        /// Uses the same flag handling and the same 1, -1 and 0 results as DoExecuteCommand. The
        /// created type must implement IfIWorkManagedCommand instead, and it gets the wrapper
        /// context and configured options directly, with no Initialize call.
        /// </summary>
        public virtual int ExecuteManagedCommand(Type comType, IfIWorkContextItems wsContextItems)
        {
            int rt = 1;
            bool modifiedContextItems = false;
            try
            {
                // define daldaTia variable to know running ICommand
                if (wsContextItems.Item("IManExt.CalledFromICommand") == null)
                {
                    wsContextItems.Add("IManExt.CalledFromICommand", true);
                    modifiedContextItems = true;
                }
                // update daldaTia variable to handle that ICommand work
                wsContextItems.Remove("IManExt.ICommandHandled");

                // execute internal command
                IfIWorkManagedCommand iwxCmd = IWorkActivator.CreateInstance(comType) as IfIWorkManagedCommand;
                iwxCmd.Execute(wsContextItems, IWorkConfigure.Options);

                // check did command was executed? --> normally reset original/local document was not opened.
                if (wsContextItems.Item<bool>("IManExt.ICommandHandled", false) == false)
                {
                    rt = -1;
                }
            }
            catch (OperationCanceledException)
            {
                // make sure that command was not executed!
                rt = -1;
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
                rt = 0;
            }
            finally
            {
                // reset runtime status variable 
                if (modifiedContextItems)
                {
                    wsContextItems.Remove("IManExt.CalledFromICommand");
                }
                wsContextItems.Remove("IManExt.ICommandHandled");
            }
            return rt;
        }
        #endregion

        #region inherited members
        /// <summary>
        /// Builds an iwl: URL naming the server, the library, the document as
        /// library!number.version and the verb, then starts it as a file name. For example, library
        /// L, number 12 and version 3 give "&amp;doc=L!12.3".
        /// </summary>
        protected void RouteCommandToNP(string cmdQualifiedName, IfIWorkDocument iwDoc)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("iwl:dms={0}", iwDoc.Library.ServerName);
            sb.AppendFormat("&lib={0}", iwDoc.Library.Name);
            sb.AppendFormat("&doc={0}!{1}.{2}", iwDoc.Library.Name, iwDoc.Number, iwDoc.Version);
            sb.AppendFormat("&verb={0}", cmdQualifiedName);
            sb.Append("&latest=0");

            IWorkProcess.StartWithFileName(sb.ToString());
        }
        #endregion
    }
}

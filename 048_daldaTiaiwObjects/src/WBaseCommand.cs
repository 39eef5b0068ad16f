using System;
using System.IO;
using System.Net;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;

using daldaTia.Utilities;
using daldaTia.IWInterfaces;
#pragma warning disable 1587
namespace daldaTia.iwObjects
{
    /// <summary>
    /// Implements IWCommand
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("2836FA80-5D66-4070-9C58-A4AB395AB8B6")]
    [ProgId("daldaTia.iwObjects.WBaseCommand")]
    [DefaultMember("Name")]

#pragma warning restore 1587
    public class WBaseCommand : IWCommand, IWCmdException, IDisposable
    {

        #region implicit interface

        /// <summary>
        /// public variables, accessible from VB or COM
        /// </summary>

        public WBaseCommand()
        {
            _cmdType = IWCommandType.iwMenu;
            _oImage = null;
            _oIcon = null;
            _cmdStatus = 0;
            _visible = true;
            _enabled = true;
        }

        [field: NonSerialized]
        public event OnInitUICallbackHandler OnInitializeUI;

        [field: NonSerialized]
        public event PreExecuteCallbackHandler PreExecute;

        [field: NonSerialized]
        public event ExecuteSucceededCallbackHandler ExecuteSucceeded;

        [field: NonSerialized]
        public event ExecuteFailedCallbackHandler ExecuteFailed;

        [field: NonSerialized]
        public event OnObjectsSelectedHandler OnObjectsSelected;

        [field: NonSerialized]
        public event EventHandler OnCancel;

        [field: NonSerialized]
        public event EventHandler OnRefresh;

        public virtual IWCommandExecuteStatus CommandExecuteStatus { get; set; }

        public virtual IWCommandType CommandType
        {
            get
            {
                return _cmdType;
            }

            set
            {
                _cmdType = value;
                // Any command set to separator type gets the menu text "-". Changing the type
                // again later does not restore the old text.
                if (_cmdType == IWCommandType.iwSeparator)
                    MenuText = "-";
            }
        }

        public virtual IWContextItems ContextItems { get; set; }

        public virtual string Description { get; set; }

        private IWCommandType _cmdType;

        public virtual string HelpFile { get; set; }

        public virtual string HelpID { get; set; }

        public virtual IWEnumImageSize iMageSize
        {
            get
            {
                return _ImageSize;
            }

            set
            {
                _ImageSize = value;
            }
        }

        public virtual object Icon
        {
            get
            {
                return _oIcon;
            }

            set
            {
                // The old icon is disposed before it is replaced, so callers must not keep using
                // an icon they set earlier. Any error from disposing is ignored.
                try
                {
                    if (_oIcon != null)
                        _oIcon.Dispose();
                }
                catch { }

                // The 'as' cast means a value that is not an Icon is stored as null.
                _oIcon = value as Icon;
            }
        }

        public virtual bool IsUIVisible
        {
            get
            {
                return _visible;
            }

            set
            {
                _visible = value;
            }
        }

        public virtual bool Enabled
        {
            get
            {
                // Enabled is worked out from Status on every read. The command is off when the
                // SelectionObjectLock bit or the NotReady bit is set. It is also off when Status
                // is exactly InAddMode plus Ready. Any other bit set together with those two
                // leaves it enabled, because that test is an equality test and not a mask test.
                if ((Status & (ulong)IWEnumCommandStatus.iwCmdStatus_SelectionObjectLock) ==
                    (ulong)IWEnumCommandStatus.iwCmdStatus_SelectionObjectLock ||

                    (Status & (ulong)IWEnumCommandStatus.iwCmdStatus_NotReady) ==
                    (ulong)IWEnumCommandStatus.iwCmdStatus_NotReady ||

                    Status == ((ulong)IWEnumCommandStatus.iwCmdStatus_InAddMode | (ulong)IWEnumCommandStatus.iwCmdStatus_Ready))
                {
                    _enabled = false;
                }
                else
                {
                    _enabled = true;
                }

                return _enabled;
            }
        }

        public virtual IWEnumSelectionType SelectionType { get; set; }

        public virtual string KeyTip { get; set; }

        public virtual string Label { get; set; }

        public virtual string MenuText { get; set; }

        public virtual string Name { get; set; }

        public virtual object Picture
        {
            get
            {
                return _oImage;
            }

            set
            {
                // A value that is not an Image is stored as null, and the previous image is not
                // disposed. With null, _ImageSize keeps its previous value.
                _oImage = value as Image;
                if (_oImage != null)
                {
                    Size cSize = _oImage.Size;
                    // The smallest bucket that holds both sides is chosen. For example, 20x10
                    // gives iw32x32 and 300x40 gives iwCustom. This relies on each enum value
                    // being its pixel edge length.
                    if (cSize.Width <= (int)IWEnumImageSize.iw16x16 && cSize.Height <= (int)IWEnumImageSize.iw16x16)
                    {
                        _ImageSize = IWEnumImageSize.iw16x16;
                    }
                    else if (cSize.Width <= (int)IWEnumImageSize.iw32x32 && cSize.Height <= (int)IWEnumImageSize.iw32x32)
                    {
                        _ImageSize = IWEnumImageSize.iw32x32;
                    }
                    else if (cSize.Width <= (int)IWEnumImageSize.iw64x64 && cSize.Height <= (int)IWEnumImageSize.iw64x64)
                    {
                        _ImageSize = IWEnumImageSize.iw64x64;
                    }
                    else if (cSize.Width <= (int)IWEnumImageSize.iw128x128 && cSize.Height <= (int)IWEnumImageSize.iw128x128)
                    {
                        _ImageSize = IWEnumImageSize.iw128x128;
                    }
                    else if (cSize.Width <= (int)IWEnumImageSize.iw256x256 && cSize.Height <= (int)IWEnumImageSize.iw256x256)
                    {
                        _ImageSize = IWEnumImageSize.iw256x256;
                    }
                    else
                    {
                        _ImageSize = IWEnumImageSize.iwCustom;
                    }
                }
            }
        }

        public virtual string Screentip { get; set; }

        public virtual ulong Status
        {
            get
            {
                return _cmdStatus;
            }

            set
            {
                _cmdStatus = value;
            }
        }

        public virtual IWCommands SubCommands { get; set; }

        public virtual string Supertip { get; set; }

        public virtual bool Visible
        {
            get
            {
                // Only the ForceHidden bit hides the command. IsUIVisible is a separate flag and
                // has no effect here.
                if ((_cmdStatus & (ulong)IWEnumCommandStatus.iwCmdStatus_ForceHidden) ==
                    (ulong)IWEnumCommandStatus.iwCmdStatus_ForceHidden)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public virtual object Tag { get; set; }

        public virtual IWOptions Options
        {
            get
            {
                // A command with no options of its own falls back to the shared options of
                // WServerMgr.Instance. Setting null goes back to that fallback.
                return _options != null ? _options : WServerMgr.Instance.Options;
            }

            set
            {
                _options = value;
            }
        }

        public virtual ArrayList AcceptedContextItems { get; set; }

        public virtual ArrayList ReturnedContextItems { get; set; }

        private ulong _cmdStatus;

        private IWEnumImageSize _ImageSize;

        private bool _enabled;

        private bool _disposed;

        private bool _visible;

        private Image _oImage;

        private Icon _oIcon;

        private IWOptions _options;

        /// <summary>
        /// Each Fire_ method wraps the values in event args and raises the event. It then copies
        /// back any status and UI object that handlers changed. When there are no subscribers, the
        /// ref arguments are left as they were.
        /// </summary>
        public virtual void Fire_OnInitilizeUI(ref object objUI, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (OnInitializeUI != null)
            {
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(this, objUI, callbackStatus);
                OnInitializeUI(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
            }
        }

        public virtual void Fire_PreExecute(ref object objUI, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (PreExecute != null)
            {
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(this, objUI, callbackStatus);
                PreExecute(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
            }
        }

        public virtual void Fire_ExecuteSucceeded(ref IWEnumCallbackStatusType callbackStatus)
        {
            if (ExecuteSucceeded != null)
            {
                // This overload has no UI to return, so the UI set by a handler is thrown away.
                object objUI = null;
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(this, objUI, callbackStatus);
                ExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
            }
        }

        public virtual void Fire_ExecuteSucceeded(ref object objUI, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (ExecuteSucceeded != null)
            {
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(this, objUI, callbackStatus);
                ExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
            }
        }

        public virtual void Fire_ExecuteSucceeded(ref object objUI, ref IWEnumCallbackStatusType callbackStatus, out IWCommand cmd)
        {
            // The out value starts as null. It stays null when no handler is subscribed or none
            // sets TaskCommand.
            cmd = null;
            if (ExecuteSucceeded != null)
            {
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(this, objUI, callbackStatus, cmd);
                ExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
                cmd = e.TaskCommand;
            }
        }

        public virtual void Fire_ExecuteSucceeded(ref object objUI, ref IWEnumCallbackStatusType callbackStatus, out ArrayList cmdList)
        {
            cmdList = null;
            if (ExecuteSucceeded != null)
            {
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(this, objUI, callbackStatus, cmdList);
                ExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
                cmdList = e.TaskList;
            }
        }

        public virtual void Fire_ExecuteSucceeded(ref object objUI, ref IWEnumCallbackStatusType callbackStatus, out string taskConfigFile)
        {
            // With no subscriber, the caller gets String.Empty and never null.
            taskConfigFile = String.Empty;
            if (ExecuteSucceeded != null)
            {
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(this, objUI, callbackStatus, taskConfigFile);
                ExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
                taskConfigFile = e.TaskConfigFile;
            }
        }


        public virtual void Fire_ExecuteFailed(Exception e, ref object objUI, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (ExecuteFailed != null)
            {
                WCommandExceptionCallbackEventArgs se = new WCommandExceptionCallbackEventArgs(this, e, objUI, callbackStatus);
                ExecuteFailed(this, se);
                callbackStatus = se.CommandCallbackStatus;
                objUI = se.UI;
            }
        }

        public virtual void Fire_OnObjectsSelected(ref object objUI, ref ArrayList objSelections, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (OnObjectsSelected != null)
            {
                WCommandSelectionEventArgs e = new WCommandSelectionEventArgs(this, objUI, objSelections, callbackStatus);
                OnObjectsSelected(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
                objSelections = e.SelectedObjects;
            }
        }

        public virtual void Fire_OnObjectsSelected2(ref object objUI, ref IWObjects objSelections, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (OnObjectsSelected != null)
            {
                WCommandSelectionEventArgs e = new WCommandSelectionEventArgs(this, objUI, objSelections, callbackStatus);
                OnObjectsSelected(this, e);
                callbackStatus = e.CommandCallbackStatus;
                objUI = e.UI;
                // This cast throws if a handler stores a SelectedWObjects value that is not an
                // IWObjects.
                objSelections = e.SelectedWObjects;
            }
        }

        public virtual void Fire_OnCancel()
        {
            OnCancel?.Invoke(this, new EventArgs());
        }

        public virtual void Fire_OnRefresh()
        {
            OnRefresh?.Invoke(this, new EventArgs());
        }

        public virtual long Initialize(IWContextItems context)
        {
            ContextItems = context;
            // A null context is replaced with an empty WContextItems. Later code can then call
            // ObjectByName without checking for null.
            if (ContextItems == null)
            {
                ContextItems = new WContextItems();
            }
            return 0;
        }

        public virtual ulong Update()
        {
            // Returns the raw Status bits. The conversion does not change the value.
            return (ulong)Convert.ChangeType(Status, typeof(ulong));
        }

        public virtual long Execute()
        {
            // Items returned by the previous run are cleared before the status is reset to
            // pending.
            ResetReturnContextItems();
            PrepareExecute();
            return 0;
        }

        public virtual void Clear()
        {
            ResetReturnContextItems();
            PrepareExecute();
        }

        protected void PrepareExecute()
        {
            CommandExecuteStatus = IWCommandExecuteStatus.iwPending;
        }

        private void ResetReturnContextItems()
        {
            if (ContextItems != null)
            {
                var accepted = this.AcceptedContextItems;
                var returned = this.ReturnedContextItems;
                if (returned != null)
                {
                    // A returned item is removed from the context only if it is present and not
                    // also listed in AcceptedContextItems. Items are matched by name, so each
                    // entry is expected to be a string.
                    for (int i = 0; i < returned.Count; i++)
                    {
                        if (ContextItems.ObjectByName(returned[i] as string) != null)
                        {
                            var remove = true;
                            if (accepted != null 
                                && accepted.Contains(returned[i]) == true)
                            {
                                remove = false;
                            }

                            if (remove == true)
                            {
                                ContextItems.RemoveByName(returned[i] as string);
                            }
                        }
                    }
                }

                // Always remove DocServer, which is not expected to put back
                // to context after each command execution. otherwise, it will
                // pass thru all commands.
                ContextItems.RemoveByName("daldaTia.DocServer");
            }
        }

        /// <summary>
        /// Shows appropriate WebException error and fires ExecuteFailed event for exception handle
        /// It does not change command shared status
        /// </summary>
        /// <param name="e"> WebException object contains details of what the web exception is</param>
        public void CheckWebException(WebException e)
        {
            // The status is local, so any change a handler makes to it is not seen by the caller.
            IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwException;
            CheckWebException(e, ref status);
        }

        /// <summary>
        /// Shows appropriate WebException error and fires ExecuteFailed event for exception handle
        /// It does not change command shared status
        /// </summary>
        /// <param name="e"> WebException object contains details of what the web exception is</param>
        /// <param name="userMessage"> any user friendly message the web exception to be shown for errors</param>
        /// <param name="showMessage"> whether display the user friendly message or not</param>
        public void CheckWebException(WebException e, string userMessage, bool showMessage = true)
        {
            IWEnumCallbackStatusType status = IWEnumCallbackStatusType.iwException;
            CheckWebException(e, ref status, userMessage, showMessage);
        }

        /// <summary>
        /// Shows appropriate WebException error and fires ExecuteFailed event for exception handle
        /// </summary>
        /// <param name="e"> WebException object contains details of what the web exception is</param>
        /// <param name="callbackStatus"> to change command shared status</param>
        /// <param name="userMessage"> any user friendly message the web exception to be shown for errors</param>
        /// <param name="showMessage"> whether display the user friendly message or not</param>
        public void CheckWebException(WebException e, ref IWEnumCallbackStatusType callbackStatus, string userMessage=null, bool showMessage = true)
        {
            // Logging sets the command status to iwError before the failure event is raised.
            LogWebException(e, userMessage, showMessage);
            object ui = null;
            Fire_ExecuteFailed(e, ref ui, ref callbackStatus);
        }

        /// <summary>
        /// Shows appropriate common exception error and fires ExecuteFailed event for exception handle 
        /// </summary>
        /// <param name="e"> Exception object contains details of what the exception is</param>
        public void CheckCommonException(Exception e)
        {
            CheckCommonException(e, string.Empty, true);
        }

        /// <summary>
        /// Shows appropriate common exception error and fires ExecuteFailed event for exception handle
        /// </summary>
        /// <param name="e"> Exception object contains details of what the exception is</param>
        /// <param name="userMessage"> any user friendly message the web exception to be shown for errors</param>
        /// <param name="showMessage"> whether display the user friendly message or not</param>
        public void CheckCommonException(Exception e, string userMessage, bool showMessage)
        {
            // The error is always logged and the event always raised. The dialog appears only for
            // a visible command, outside unit-test context, and when showMessage is true.
            this.CommandExecuteStatus = IWCommandExecuteStatus.iwError;
            Log.PublishException(ExceptionType.eReportable, e, ToString() + userMessage);
            object ui = null;
            IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.iwException;
            Fire_ExecuteFailed(e, ref ui, ref callbackStatus);
            if (IsUIVisible && ContextItems?.ObjectByName("daldaTia.UnitTest") == null
                && showMessage)
            {
                using(new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(e, userMessage + ToString(), null, true);
                }
            }
        }

        public long SnapConnect(ref IWDaldaTiaServer server)
        {
            // Returns 1 without connecting when working offline, when there is no server, when
            // access is unauthorized, or when the server is unreachable. The caller treats this
            // the same way as a cancel, but OnCancel is not raised here.
            if (ContextItems?.ObjectByName("daldaTia.Offline") !=null 
                || server == null 
                || server.IsConnected == IWEnumConnectionMode.iwUnauthorized 
                || !server.IsReachable)   // unreachable might mean library certificate is not validated, so not trie
            {
                return 1;
            }

            Log.TraceEnter();
            var srvName = server?.Display_name;
            var status = WServerMgr.Instance.SnapConnect(srvName, ref server, this.ContextItems);
            // A result of 1 from the server manager means the user cancelled. A result of -1 means
            // it failed, and the failure event is raised with a null exception.
            if (status == 1)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwCanceled;
                Fire_OnCancel();
                Log.TraceExit("status: IWCommandExecuteStatus.iwCanceled");
                return status;
            }
            else if (status == -1)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwError;
                IWEnumCallbackStatusType callbackStatus = IWEnumCallbackStatusType.iwException;
                object ui = null;
                Fire_ExecuteFailed(null, ref ui, ref callbackStatus);
                Log.TraceExit("status: IWCommandExecuteStatus.iwCanceled");
                return status;
            }
            Log.TraceExit($"HandleSnapConnect: return {status}");
            return status;
        }

        public void LogWebException(WebException e, string userMessage = null, bool showMessage = true )
        {
            // A null exception is ignored, so the status stays as it was.
            if (e == null)
            {
                return;
            }

            this.CommandExecuteStatus = IWCommandExecuteStatus.iwError;
            var buffer = "";
            WebResponse response = e.Response;
            if (response != null)
            {
                // Reading the response body is best effort. A failure leaves the buffer empty, and
                // logging goes on anyway.
                try
                {
                    using (Stream stream = e.Response.GetResponseStream())
                    {
                        if (stream != null)
                        {
                            using (var reader = new StreamReader(stream))
                            {
                                buffer = reader.ReadToEnd();
                            }
                        }
                    }
                }
                catch {    }
            }

            Log.PublishException(ExceptionType.eReportable, e, ToString() + buffer);

            // Unlike CheckCommonException, this does not check IsUIVisible.
            if (ContextItems?.ObjectByName("daldaTia.UnitTest") == null
                && showMessage)
            {
                // https://docs.microsoft.com/en-us/windows/win32/controls/cookbook-overview#using-enablethemingscope-without-manifest-files
                using (new EnableThemingInScope(true))
                {
                    var detailedMsg = GetErrorMessage(buffer);
                    iwErrorBox.Show(userMessage, e, Name, detailedMsg, true);
                }
            }
        }

        public string GetErrorMessage(string json)
        {
            if (string.IsNullOrEmpty(json) == false)
            {
                JObject jsonObj = null;
                try
                {
                    jsonObj = JObject.Parse(json);
                    if (jsonObj != null)
                    {
                        // If an "error" member exists, only that part is shown. Otherwise the
                        // whole JSON object is shown.
                        var cookSection = jsonObj.SelectToken("error") ?? jsonObj;
                        return cookSection.ToString();
                    }
                }
                catch
                {
                    // A body that is not JSON, such as an HTML error page, gives an empty detail
                    // string.
                    Log.Warn($"Not valid json file: {json}");
                }

            }

            return "";
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The _disposed flag makes a second Dispose call do nothing. The context collection is
            // cleared, which also affects anyone else holding it.
            if (disposing && !_disposed)
            {
                _disposed = true;
                if (AcceptedContextItems != null)
                {
                    AcceptedContextItems.Clear();
                    AcceptedContextItems = null;
                }

                if (ReturnedContextItems != null)
                {
                    ReturnedContextItems.Clear();
                    ReturnedContextItems = null;
                }

                if (_oIcon != null)
                {
                    _oIcon.Dispose();
                    _oIcon = null;
                }

                if (_oImage != null)
                {
                    _oImage.Dispose();
                    _oImage = null;
                }

                if (ContextItems != null)
                {
                    ContextItems.Clear();
                    ContextItems = null;
                }
            }
        }
        #endregion

    }
    /// <summary>
    /// Manages commands
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8A562D18-A8DC-445A-88B9-D40D060B872D")]
    [ProgId("daldaTia.iwObjects.WCommandMgr")]
    [DefaultMember("Count")]
    public class WCommandMgr : IWCommandMgr
    {
        /// <summary>
        /// Gets the object's Commands.
        /// </summary>
        /// <value>The object's Commands.</value>
        public IWCommands Commands
        {
            get
            {
                return m_commands;
            }
        }

        /// <summary>
        /// Gets the Context.
        /// </summary>
        /// <value>The Context.</value>
        public IWContextItems Context
        {
            get
            {
                return m_contexts;
            }
        }

        /// <summary>
        /// Loads the objects from the registry. This takes the key that specifies the
        /// registry location.
        /// </summary>
        /// <param name="Source">The source.</param>
        ///
        /// <returns>Nothing</returns>
        public void Load(object Source)
        {
            // Source must look like "HIVE\sub\key", where HIVE is HKLM, HKCU or HKCR in short or
            // long form. For any other hive, the existing commands are kept and nothing is loaded.
            if (Source == null)
                return;

            // convert to string
            string strRemain = Source.ToString();

            // parse the string
            string strNext = "";

            // go through and process all the type libraries
            strNext = NextItem(strRemain, out strRemain, @"\");

            // now we have a string that is the base key
            // now we have to create a registry object
            Microsoft.Win32.RegistryKey rClassesKey = null;
            if (strNext.ToUpper() == "HKLM" || strNext.ToUpper() == "HKEY_LOCAL_MACHINE")
                rClassesKey = Microsoft.Win32.Registry.LocalMachine;
            else if (strNext.ToUpper() == "HKCU" || strNext.ToUpper() == "HKEY_CURRENT_USER")
                rClassesKey = Microsoft.Win32.Registry.CurrentUser;
            else if (strNext.ToUpper() == "HKCR" || strNext.ToUpper() == "HKEY_CLASSES_ROOT")
                rClassesKey = Microsoft.Win32.Registry.ClassesRoot;

            if (rClassesKey == null)
                return;

            // reset the command object
            this.m_commands = null; // release any items it may have had
            // The old command list is replaced before the key is opened. A path that is not found
            // then leaves the list empty.
            this.m_commands = new WCommands();

            Microsoft.Win32.RegistryKey rKey1 = rClassesKey.OpenSubKey(strRemain);
            if (rKey1 == null)
                return;

            // OK, if the above key is valid at this point then we go through and create all the commands.
            // we should be on the top of the key
            GetRegCommands(rKey1, ref m_commands);
        }

        private void GetRegCommands(Microsoft.Win32.RegistryKey rKey1, ref IWCommands m_commands)
        {

            // gets all the commands in for a given key
            string strCommands = "";
            // The "Commands" value is a comma-separated list. A missing value gives no commands.
            strCommands = rKey1.GetValue("Commands")?.ToString();
            string strRemain = null;
            string strNextCmd = "";
            if (!string.IsNullOrEmpty(strCommands))
            {
                strNextCmd = this.NextItem(strCommands, out strRemain, ",");
            }

            // process the ID list first
            IWCommand pCmd = null;
            while (!string.IsNullOrEmpty(strNextCmd))
            {
                pCmd = null;

                // Entries that start with "{" are skipped without adding anything.
                if (strNextCmd[0] == '{')
                {
                    //Note: we can no longer support COM objects in the menu structure that are not instanced
                }
                else
                {
                    if (strNextCmd[0] == '-')
                    {
                        // must be separator
                        pCmd = new WBaseCommand();
                        pCmd.CommandType = IWCommandType.iwSeparator;
                        pCmd.Name = "-";
                        // add it to the list
                    }
                    else
                    {
                        // Entries that start with "@" describe a local command. A name with no
                        // dot, or one whose first character is a dot, names a subkey that holds a
                        // submenu.
                        if (strNextCmd[0] == '@' || strNextCmd.IndexOf(".") <= 0)
                        {
                            if (strNextCmd[0] == '@') // never the sub menu so authomatically create the base command
                            {
                                pCmd = new WBaseCommand();
                                
                                // what is left would be the the normal command line
                                ParseNonComCommand(ref pCmd, strNextCmd);
                            }
                            else if (pCmd == null) // check for a submenu - a noncom object that specifies another menu to look at
                            {
                                GetSubMenuCommand(rKey1, strNextCmd, ref pCmd);
                            }
                        }
                    }
                }

                // Each command is added at the end of the list, in the order listed.
                if (pCmd != null)
                    m_commands.Add(pCmd);

                strCommands = strRemain;
                strNextCmd = this.NextItem(strCommands, out strRemain, ",");
            }
        }

        // here we will be passed a registry path to the name of the object
        private void GetSubMenuCommand(Microsoft.Win32.RegistryKey rKey1, string strNextCmd, ref IWCommand pCmd)
        {
            // Submenus are read recursively with no depth limit. A subkey that loops back to an
            // earlier key would recurse without end.
            Microsoft.Win32.RegistryKey regKey = rKey1.OpenSubKey(strNextCmd);
            if (regKey != null)
            {
                pCmd = new WBaseCommand();
                pCmd.CommandType = IWCommandType.iwPopup;
                pCmd.Name = strNextCmd;
                // this object does not have children, it just points to another set of commands
                var s = regKey.GetValue("MenuText");
                if (s != null)
                    s.ToString();

                // The menu text is the subkey name. The MenuText value read above is not used.
                pCmd.MenuText = strNextCmd;
                IWCommands aCommands = pCmd.SubCommands;
                if (aCommands == null)
                {
                    aCommands = new WCommands();
                    pCmd.SubCommands = aCommands;
                }

                GetRegCommands(regKey, ref aCommands);
            }
        }

        private void ParseNonComCommand(ref IWCommand pCmd, string strNextCmd)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(strNextCmd);

            // do a striping now to preserve the tab characters and regular @ items
            int i = 0;
            for (i = 0; i < sb.Length; i++)
            {
                // A backslash followed by a tab is reduced to just the tab. For example,
                // "a\<tab>b" becomes "a<tab>b".
                if (sb[i] == '\\' && i + 1 < sb.Length && sb[i + 1] == '\t')
                {
                    sb[i] = '\t';

                    // shift the item
                    for (int j = i + 1; j < sb.Length - 1; j++)
                    {
                        sb[j] = sb[j + 1];
                    }
                    sb.Length--;
                }
            }

            // The entry must have the form "@Name@MenuText". Fewer than three parts makes the
            // indexing below throw.
            string[] strings = sb.ToString().Split('@');
            pCmd.Name = strings[1];
            pCmd.MenuText = strings[2];
            pCmd.CommandType = IWCommandType.iwMenu; // default for local command
            pCmd.Status = 0; // enable this thing
        }

        private string NextItem(string strReg, out string strRemain, string v)
        {
            string strReturn = "";
            // find the next item and return it, otherwise return an empty string.
            if (string.IsNullOrEmpty(strReg))
            {
                strRemain = "";
                return "";
            }

            int i = strReg.IndexOf(v);
            // A separator at index 0 is not treated as a split. For example, ",a" comes back whole
            // as one item and leaves nothing remaining. Only the returned item is trimmed.
            if (i > 0)
            {
                strReturn = strReg.Substring(0, i);
                strRemain = strReg.Substring(i + 1);
            }
            else
            {
                strReturn = strReg;
                strRemain = "";
            }

            // trim string
            strReturn = strReturn.Trim();

            return strReturn;
        }

        [ExcludeFromCodeCoverage]
        public void Update()
        {

        }

        /// <summary>
        /// The m_commands
        /// </summary>
        private IWCommands m_commands;

        /// <summary>
        /// The m_contexts
        /// </summary>
        private IWContextItems m_contexts;
    }

    /// <summary>
    /// Defines Commands, which are an ordered set of commands that are either displayed together
    /// in a menu or in a toolbar.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("8E4C2800-242C-4994-B67E-AC148D86EA86")]
    [ProgId("daldaTia.iwObjects.WCommands")]
    [DefaultMember("Count")]
    public class WCommands : IWCommands, IEnumerable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WCommands"/> class.
        /// </summary>
        public WCommands()
        {
            m_aCommand = new ArrayList();
        }

        /// <summary>
        /// Add the specified command item.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="addBefore"></param>
        /// <returns>True if added, false otherwise.</returns>
        public virtual bool Add(IWCommand command, string addBefore = null)
        {
            // Commands with a null or empty name are refused. A command that is already present
            // counts as added and is not moved.
            if (command == null)
                return false;
            if (string.IsNullOrEmpty(command.Name))
                return false;

            if (m_aCommand.Contains(command)) //no dups
                return true;

            //Insert command into the list at the correct position.
            if (!string.IsNullOrEmpty(addBefore))
            {
                // If no command matches addBefore, the new command goes at the end.
                for (var nIndex = 0; nIndex < m_aCommand.Count; ++nIndex)
                {
                    if (string.Compare(addBefore, (m_aCommand[nIndex] as IWCommand).Name, true) == 0)
                    {
                        m_aCommand.Insert(nIndex, command);
                        return true;
                    }
                }
            }

            m_aCommand.Add(command);
            return true;
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public virtual long Count
        {
            get
            {
                return m_aCommand.Count;
            }
        }

        /// <summary>
        /// Gets the read only flag.
        /// </summary>
        /// <value>The read only value.</value>
        public virtual bool IsReadOnly
        {
            get
            {
                return m_bReadOnly;
            }
            set
            {
                m_bReadOnly = value;
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public virtual IEnumerator GetEnumerator()
        {
            return m_aCommand.GetEnumerator();
        }

        /// <summary>
        /// Returns the item in the collection by index value.
        /// </summary>
        /// <param name="index">The index of the item in the collection.</param>
        /// <returns>A WCommand object.</returns>
        /// <exception cref="RangeException">IndexOutOfRange - if the index is out of range.</exception>
        public virtual IWCommand ItemByIndex(int index)
        {
            if (index < 0 || index >= m_aCommand.Count)
            {
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            }

            return m_aCommand[index] as IWCommand;
        }

        /// <summary>
        /// Returns the item in the collection given the name of the command.
        /// </summary>
        /// <param name="name">The name of the command.</param>
        /// <returns>A WCommand object.</returns>
        public virtual IWCommand ItemByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            IWCommand pCmd = null;
            for (int i = 0; i < m_aCommand.Count; i++)
            {
                pCmd = (IWCommand)m_aCommand[i];
                // Name lookup here is case-sensitive, unlike the addBefore match in Add. Only the
                // first match is returned.
                if (pCmd != null && pCmd.Name == name)
                    return pCmd;
            }

            return null;
        }

        /// <summary>
        /// Removes a WCommand in the Commands collection given the reference to the Command
        /// that you want removed.
        /// </summary>
        /// <param name="element">The command (A WCommand object) that you want removed.</param>
        /// <returns>True or False</returns>
        public virtual bool Remove(object element)
        {
            IWCommand pCmd = null;
            for (int i = 0; i < m_aCommand.Count; i++)
            {
                pCmd = (IWCommand)m_aCommand[i];
                if (pCmd != null)
                {
                    // Commands are compared by reference. Only the first occurrence is removed.
                    if (pCmd == element)
                    {
                        m_aCommand.RemoveAt(i);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes a WCommand in the Commands collection given the Command name.
        /// </summary>
        /// <param name="name">The name of the command to remove.</param>
        /// <returns>True or False</returns>
        public virtual bool RemoveByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;

            IWCommand pCmd = null;
            for (int i = 0; i < m_aCommand.Count; i++)
            {
                pCmd = (IWCommand)m_aCommand[i];
                if (pCmd != null)
                {
                    // Only the first command with an exactly matching name is removed.
                    if (pCmd.Name == name)
                    {
                        m_aCommand.RemoveAt(i);
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// The m_a command
        /// </summary>
        private ArrayList m_aCommand;

        /// <summary>
        /// The m_b read only
        /// </summary>
        private bool m_bReadOnly;
    }
}

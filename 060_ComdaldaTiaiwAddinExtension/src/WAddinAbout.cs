/*
 * Shows an About box filled with the integration version, the current user, the preferred server
 * and a connection mode text. Execute fires the base command's pre-execute, UI-initialize and
 * succeeded notifications around that work. A listener that returns abort from UI initialization
 * stops it before the box is shown. Any exception is logged and reported in an error box unless
 * the unit-test context item is present, and the result becomes -1. The box is created once in the
 * constructor and closed by Dispose.
 */
using Com.daldaTia.iwAddinObjects;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static daldaTia.Utilities.Log;
using System.Diagnostics;
using System.Linq;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("9AB35DF9-7184-4DB2-A660-0026AA50EF3F")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinAbout")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinAbout : WAddinBaseCommand, IDisposable
    {
        private WServerMgr serverMgr;
        private IfAboutBox aboutBox;
        private bool disposed = false;
        /// <summary>
        /// Set as a side effect of reading AboutBoxConnectionMode and passed to the box afterwards,
        /// so that property must be read first.
        /// </summary>
        private string connectionModeToDisplay;
        
        /// <summary>
        /// constructor for WAddinAbout class
        /// </summary>
        public WAddinAbout()
        {
            serverMgr = WServerMgr.Instance;
            Name = "Com.daldaTia.iwAddinExtension.WAddinAbout";
            MenuText = LocalizableResources.CTL_WORKSITE_ABOUT_CAPTION;
            Label = LocalizableResources.LABEL_ABOUT;
            Description = Supertip = LocalizableResources.SUPERTIP_ABOUT;
            IsUIVisible = true;
            // One about box per command instance, reused across Execute calls until Dispose closes
            // it.
            aboutBox = AboutBox.CreateInstance();
        }

        internal IWEnumConnectionMode AboutBoxConnectionMode
        {
            // Online only when the preferred server is connected. A server that is not connected
            // but was last reachable shows the available text, and no server or an unreachable one
            // shows the mobile text; both of these return offline.
            get
            {
                IWDaldaTiaServer server = serverMgr.PreferredServer;
                if (server != null && server.Connected == true)
                {
                    connectionModeToDisplay = LocalizableResources.AppMode_Online;
                    return IWEnumConnectionMode.IW_CONNECTION_MODE_ONLINE;
                }
                else if (server != null && server.LastReachableStatus == IWServerReachableStatus.Reachable)
                {
                    connectionModeToDisplay = LocalizableResources.AppMode_Available;
                }
                else
                {
                    connectionModeToDisplay = LocalizableResources.AppMode_Mobile;
                }

                return IWEnumConnectionMode.IW_CONNECTION_MODE_OFFLINE;
            }
        }

        /// <summary>
        /// An existing file yields its file version resource, which may be null. Any other path,
        /// including a directory, falls back to this assembly's file version attribute, and First
        /// throws if that attribute is absent.
        /// </summary>
        private string GetFileVersion(string fileLocation)
        {           
            if (File.Exists(fileLocation))
            {
                return FileVersionInfo.GetVersionInfo(fileLocation)?.FileVersion;
            }

            string integrationVersion = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false).Cast<AssemblyFileVersionAttribute>()
                                               .First().Version;
            return integrationVersion;
        }

        private string UserInfo
        {
            // Prefers the server login id; a missing server or an empty id gives the Windows user
            // name.
            get
            {
                IWDaldaTiaServer server = serverMgr.PreferredServer;
                if (string.IsNullOrEmpty(server?.LoginUserID))
                {
                    return Environment.UserName;
                }
                else
                {
                    return server.LoginUserID ?? Environment.UserName;
                }
            }
        }

        private string DialogTitle
        {
            get { return LocalizableResources.IDS_ABOUT_TITLE_INTEGRATION; }
        }

        /// <summary>
        /// execute the about box
        /// </summary>
        /// <returns>always return 0 on success</returns>
        public override long Execute()
        {
            try
            {
                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_STATUS_STARTED;
                
                if (this.ContextItems == null || ApplicationObject == null)
                {
                    this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_STATUS_ABORTED;
                    Log.Debug($"missing content : {(this.ContextItems == null ? "context item is null" : "application object has not been set")}");
                }
                aboutBox.ContextItems = this.ContextItems as WContextItems;
                aboutBox.ApplicationName = ApplicationName;
                aboutBox.ApplicationObject = ApplicationObject;

                // The box itself is passed by reference to the listeners so they can inspect or
                // change it before it is shown.
                object applicationInfo = aboutBox;
                IWEnumCallbackStatusType ret = IWEnumCallbackStatusType.IW_CALLBACK_STATUS_CONTINUE;
                this.Fire_PreExecute(ref applicationInfo, ref ret);

                //This gets the integration version folder
                string fileLocation = (string)ContextItems.ObjectByName("daldaTia.Local.FileFullName");
                // With no file name in the context, the assembly's directory is passed, which is
                // not a file, so the attribute version is shown.
                if (string.IsNullOrEmpty(fileLocation))
                {                   
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    // Commas become dots, so 1,2,3,4 becomes 1.2.3.4.
                    aboutBox.VersionToDisplay = GetFileVersion(Path.GetDirectoryName(executingAssembly.CodeBase)).Replace(',', '.');
                }
                else
                {
                    aboutBox.VersionToDisplay = GetFileVersion(fileLocation)?.Replace(',', '.');
                }
                // Read for its side effect of setting connectionModeToDisplay, which is used
                // below.
                IWEnumConnectionMode cM = AboutBoxConnectionMode;
                aboutBox.UserInformation = UserInfo;
                aboutBox.PreferedServer = serverMgr.PreferredServer;
                aboutBox.DialogTitle = DialogTitle;
                aboutBox.ConnectionModeToDiplay = this.connectionModeToDisplay;
                if (IsUIVisible == true)
                {
                    // The presence of the "daldaTia.UnitTest" context item suppresses all UI.
                    if (ContextItems.ObjectByName("daldaTia.UnitTest") == null)
                    {
                        using (EnableThemingInScope enableThemingInScope = new EnableThemingInScope(true))
                        {
                            aboutBox.Initialize();

                            this.Fire_OnInitilizeUI(ref applicationInfo, ref ret);
                            // An abort from a listener returns 0 without showing the box, setting
                            // completed status or firing ExecuteSucceeded.
                            if (ret == IWEnumCallbackStatusType.IW_CALLBACK_STATUS_ABORT)
                                return 0;

                            aboutBox.ShowForm();
                        }
                    }
                }
                this.CommandExecuteStatus = IWCommandExecuteStatus.IW_COMMAND_EXECUTE_STATUS_COMPLETED;
                this.Fire_ExecuteSucceeded(ref applicationInfo, ref ret);

                return 0;
            }
            catch (Exception e)
            {
                // The exception is published first. The error box is skipped under the unit-test
                // item, and ?. allows for a null ContextItems.
                WProdCloudLog.PublishException(ExceptionType.Severe, e, string.Empty);
                using (EnableThemingInScope uiThemeScope = new EnableThemingInScope(true))
                {
                    if (ContextItems?.ObjectByName("daldaTia.UnitTest") == null)
                    {
                        using (EnableThemingInScope enableThemingInScope = new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(LocalizableResources.ERROR_ABOUTDIALOG, e);
                        }
                    }
                }
            }
            // Reached only after an exception.
            return -1;
        }
       
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The disposed flag makes repeat calls do nothing; the box is closed and dropped on the
        /// first call.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (aboutBox != null)
                {
                    aboutBox.CloseForm();
                    aboutBox = null;
                }
                this.disposed = true;
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
            }
        }
    }
}

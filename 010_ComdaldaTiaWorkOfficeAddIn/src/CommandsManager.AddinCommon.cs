/*
 * Routes add-in command events to commands and decides how Office documents are handled when they
 * close. The task pane handlers share one sequence: look up the command by id, mark its UI
 * visible, bind it with SetBaseInterface, put the host control into the shared ContextItems under
 * "ParentControl", run Execute, read any result back from ContextItems, remove the entries, update
 * the global cache and raise OnUpdateCommandUI. The two outer close overloads turn a document
 * object and path into an IWAddinFile and pass it to the IWAddinFile overload, which branches on
 * file type, virtual profile, server reachability and required fields before the file release
 * manager gets the file. Shutdown first sets IsShutDown, then either processes pending files in
 * timer mode or completes _toReleaseFile and waits on _releaseTask, and then logs out all servers.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;
using daldaTia.Work.Tools;
using daldaTia.iwCommands;
using iwForms;
using daldaTia.iwObjects;

using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using Com.daldaTia.iwAddinObjects;
using Microsoft.Office.Core;
using Com.daldaTia.iwCommandUtilities;
using office = Microsoft.Office.Core;
using workOfficeRes = daldaTia.Common.Properties.LocalizableResources;
using IW_SERVERSTATUS = daldaTia.IWInterfaces.IWServerReachableStatus;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Office AddIn Common Implementation
    /// Handle Command Events from Extension Manager and decides what action to be performed.
    /// </summary>
    public partial class CommandsManager : StandardOleMarshalObject, IDisposable, IWAddinCommon, IWTaskPanelActionHandler
    {
        #region IWAddinCommon Members

        /// <summary>
        /// Builds compare arguments from both profiles, names a server for them and lets the
        /// plug-in host see or cancel the action. Only when it is not cancelled does
        /// OnWorkSiteAction run the command. The file and record outputs are not used afterwards.
        /// </summary>
        public void OnCompareAction( string controlId, IWDocumentProfile originalProfile, IWDocumentProfile revisedProfile )
        {
            // default to process_any
            IWEnumAttemptFileOperation preFileOperationCheck = IWEnumAttemptFileOperation.PROCESS_ANY;
            // The value returned here is passed as the first argument of the plug-in host's
            // OnAction.
            object officeAppName = BaseOfficeAppPatcher.CompareSupportedAction( Application );

            WDocumentCompareEventArgs wCompareArgument = new WDocumentCompareEventArgs()
            {
                OriginalDocumentProfile = originalProfile,
                RevisedDocumentProfile = revisedProfile
            };

            IWDaldaTiaServer newSvr = null;
            // The original profile takes precedence, and the revised profile is looked at only
            // when the original is null. If the original profile's server lookup returns null, the
            // revised profile is not tried and the code falls straight to the preferred server.
            if( ( null != originalProfile ) )
            {
                newSvr = ServerMgr.GetServer( new WObject( originalProfile.DocumentLibrary, originalProfile.DocumentID ) );
            }
            else if( ( null != revisedProfile ) )
            {
                newSvr = ServerMgr.GetServer( new WObject( revisedProfile.DocumentLibrary, revisedProfile.DocumentID ) );
            }

            if( null == newSvr )
            {
                newSvr = ServerMgr.PreferredServer;
            }

            // The server name stays null when even the preferred server is null.
            wCompareArgument.ServerName = newSvr?.Display_name;

            // With no plug-in host, Cancel keeps the value it had when the arguments were
            // constructed.
            WPlugInHost.ThisHost?.OnAction( officeAppName, wCompareArgument );

            if( false == wCompareArgument.Cancel )
            {
                IWAddinFiles wFiles;
                object wRecords;
                // preFileOperationCheck goes in as PROCESS_ANY by ref; any change the action makes
                // to it is not read here.
                OnWorkSiteAction( controlId, BaseOfficeAppPatcher.IsApplicationVisible( Application ), ref preFileOperationCheck, out wFiles, out wRecords );
            }
        }

        /// <summary>
        /// Opens a task pane for the command rid inside host. displayedItemCount changes only if
        /// the command left an offline document count in ContextItems; otherwise the caller's value
        /// is kept.
        /// </summary>
        public void OnAddCustomTaskPane( string rid, UserControl host, ref int displayedItemCount )
        {
            Log.TraceEnter();

            try
            {
                IWAddinBaseInterface3 wsCommand = GetCommandByID( rid, true );
                // An unknown command id returns quietly, with no cache update and no UI refresh.
                if( null == wsCommand )
                {
                    Log.TraceExit();
                    return;
                }

                wsCommand.IsUIVisible = true;

                // SetBaseInterface takes the command by ref, so the reference used by Execute is
                // whatever it leaves here.
                SetBaseInterface( ref wsCommand );
                // The host control is passed to the command through the shared ContextItems
                // instead of as an argument, and it is removed again after Execute.
                this.ContextItems.Add( "ParentControl", host );
                wsCommand.Execute();
                var offlineDocCount = ContextItems.ObjectByName( "daldaTia.OfflineDocumentCount" );
                if( offlineDocCount != null )
                {
                    // Convert.ToInt32 accepts a boxed number or a numeric string; for example, a
                    // stored 3 or "3" gives 3.
                    displayedItemCount = Convert.ToInt32( offlineDocCount );
                }

                // Both keys are removed so that the next command run on the shared ContextItems
                // does not pick up this pane's host or count.
                this.ContextItems.RemoveByName( "ParentControl" );
                this.ContextItems.RemoveByName( "daldaTia.OfflineDocumentCount" );
                // The cache is updated before OnUpdateCommandUI is raised, so subscribers are
                // notified only after the command's state has been stored.
                UpdateGlobalCache( wsCommand );
                OnUpdateCommandUI?.Invoke( this, new EventArgs() );
            }
            catch( Exception exc )
            {
                // Failures are published and then shown in a themed error box whose message
                // contains the command id.
                WProdCloudLog.PublishException( ExceptionType.OfficeManager, exc, string.Empty );
                string errorMsg = String.Format( workOfficeRes.ERROR_WORKSITEACTION, rid );
                using( new EnableThemingInScope( true ) )
                {
                    iwErrorBox.Show( errorMsg, exc, null, null, true );
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Works like OnAddCustomTaskPane, but it binds the file named fileName to commands that
        /// handle files, and it reads no count back.
        /// </summary>
        public void OnAddOrUpdateCustomTaskPane( string rid, UserControl host, string fileName )
        {
            Log.TraceEnter();

            try
            {
                IWAddinBaseInterface3 wsCommand = GetCommandByID( rid, true );
                if( null == wsCommand )
                {
                    Log.TraceExit();
                    return;
                }

                wsCommand.IsUIVisible = true;

                SetBaseInterface( ref wsCommand );

                IWAddinFile addinFile = null;
                if( wsCommand is IWAddinFileHandler fileHandler )
                {
                    // With a null document object, the file is looked up or added by its name
                    // alone.
                    addinFile = GetOrAddWAddinFile( null, fileName );
                    fileHandler.ActiveFile = addinFile;
                }

                ContextItems.Add( "ParentControl", host );
                wsCommand.Execute();
                ContextItems.RemoveByName( "ParentControl" );

                ( addinFile as IWAddinFileCache )?.DisposeCachedOfficeDocument();
                UpdateGlobalCache( wsCommand );
                OnUpdateCommandUI?.Invoke( this, new EventArgs() );
            }
            catch( Exception exc )
            {
                WProdCloudLog.PublishException( ExceptionType.OfficeManager, exc, string.Empty );
                string errorMsg = String.Format( workOfficeRes.ERROR_WORKSITEACTION, rid );
                using( new EnableThemingInScope( true ) )
                {
                    iwErrorBox.Show( errorMsg, exc, null, null, true );
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Refreshes the task pane of command rid. closeTaskPane is set to true only when the
        /// command reports an offline document count of exactly 0. A missing count or a count other
        /// than zero leaves the flag as the caller set it, and the method never sets it to false.
        /// </summary>
        public void OnUpdateCustomTaskPane( string rid, UserControl host, ref bool closeTaskPane )
        {
            Log.TraceEnter();

            try
            {
                IWAddinBaseInterface3 wsCommand = GetCommandByID( rid, true );
                if( null == wsCommand )
                {
                    Log.TraceExit();
                    return;
                }

                wsCommand.IsUIVisible = true;

                SetBaseInterface( ref wsCommand );
                this.ContextItems.Add( "ParentControl", host );
                wsCommand.Execute();

                var offlineDocCount = ContextItems.ObjectByName( "daldaTia.OfflineDocumentCount" );
                // For example, a stored "0" closes the pane, while a stored 2 or no entry at all
                // leaves the pane open.
                if( offlineDocCount != null && Convert.ToInt32( offlineDocCount ) == 0 )
                {
                    closeTaskPane = true;
                }

                this.ContextItems.RemoveByName( "ParentControl" );
                this.ContextItems.RemoveByName( "daldaTia.OfflineDocumentCount" );
                UpdateGlobalCache( wsCommand );
                OnUpdateCommandUI?.Invoke( this, new EventArgs() );
            }
            catch( Exception exc )
            {
                WProdCloudLog.PublishException( ExceptionType.OfficeManager, exc, string.Empty );
                string errorMsg = String.Format( workOfficeRes.ERROR_WORKSITEACTION, rid );
                using( new EnableThemingInScope( true ) )
                {
                    iwErrorBox.Show( errorMsg, exc, null, null, true );
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Checks an opened file for OLE links when the links banner command is visible and enabled
        /// for it. If links are found it may mark the profile and persist it, and it always raises
        /// OnCommandFired so that the pane is requested. Exceptions are only published; no error
        /// box is shown.
        /// </summary>
        public virtual void HandleOleLinksOnOpen( IWAddinFile addinFile )
        {
            Log.TraceEnter();

            try
            {
                bool commandAvailable = false;
                if( null == addinFile )
                {
                    Log.TraceExit( "abort, reason: null addinFile object" );
                    return;
                }

                // The same id is used for the lookup and for the OnCommandFired request further
                // down.
                var wsCommandId = "daldaTia.LinksToFilesBanner";
                IWAddinBaseInterface3 wsCommand = GetCommandByID( wsCommandId, true );
                if( null == wsCommand )
                {
                    Log.TraceExit( "abort, reason: null command object" );
                    return;
                }

                wsCommand.IsUIVisible = true;

                SetBaseInterface( ref wsCommand, true );

                if( wsCommand is IWAddinFileHandler fileHandler )
                {
                    fileHandler.ActiveFile = addinFile;
                    // The method goes on only for a command that is a file handler and is both
                    // visible and enabled for this file; any other command leaves commandAvailable
                    // false.
                    commandAvailable = fileHandler.Visible && fileHandler.Enabled;
                }

                // The cache is updated before the availability check, so a disabled command still
                // has its state recorded.
                UpdateGlobalCache( wsCommand );

                if( !commandAvailable )
                {
                    Log.TraceExit( "abort, reason: command disabled" );
                    return;
                }

                // A cached Office document is reused when it can handle OLE links. Otherwise a
                // handler is created from the file path and marked as owned by this method.
                IWOleLinkHandler oleLinkHandler = ( addinFile as IWAddinFileCache ).CachedOfficeDocument as IWOleLinkHandler;
                bool fileHandlerCreated = false;
                if( null == oleLinkHandler )
                {
                    oleLinkHandler = WOfficeDocumentFactory.CreateOleLinkHandler( OfficeApplication, addinFile?.FullName );
                    fileHandlerCreated = true;
                }

                if( null != oleLinkHandler )
                {
                    // The drive document's profile is preferred; the cached WDocument is used when
                    // there is no drive profile.
                    IWDocument wdoc = addinFile.DriveDocument?.DocumentProfile;
                    if( null == wdoc )
                    {
                        wdoc = ( addinFile as IWAddinFileCache )?.CachedWDocument;
                    }

                    // The pane is requested whenever ContainsOleLink returns true, but the content
                    // type is changed only when the count of daldaTia links is above zero. For
                    // example, 2 links on a profile whose content_type is "0" set it to "5" and
                    // persist it; if it is already "5", nothing is written.
                    if( ( null != wdoc ) && oleLinkHandler.ContainsOleLink( wdoc, out var linkCounts ) )
                    {
                        if( ( 0 < linkCounts.TotalDaldatiaLinks() ) && ( "5" != wdoc.content_type ) )
                        {
                            wdoc.content_type = "5";
                            // Work files are marked through their drive document, and this step is
                            // skipped if they have none. All other file types have their profile
                            // written back to the profile's file path.
                            if( EnumFileType.iWFileTypeWork == addinFile.FileType )
                            {
                                if( null != addinFile.DriveDocument )
                                {
                                    addinFile.DriveDocument.SetAsWorkOleLinkDocument();
                                }
                            }
                            else
                            {
                                WDocProfileManager.WriteDocumentProfile( wdoc, wdoc.FilePath );
                            }
                        }

                        Log.Debug( "request to show OLE linking task pane" );
                        OnCommandFired?.Invoke( this, new CommandIDArgs( wsCommandId ) );
                    }

                    // Only a handler created here is disposed; the cached document stays with the
                    // file cache that owns it.
                    if( fileHandlerCreated )
                    {
                        ( oleLinkHandler as IDisposable )?.Dispose();
                    }
                }
            }
            catch( Exception exc )
            {
                WProdCloudLog.PublishException( ExceptionType.OfficeManager, exc, "" );
            }

            Log.TraceExit();
        }

        /// <summary>
        /// Sets the shutdown flag first and then lets the backstage open menu react, if that menu
        /// exists.
        /// </summary>
        public void RequestShutdown()
        {
            IsShutDown = true;

            GetWSBackstageViewOpenMenu()?.OnShutDown();
        }

        /// <summary>
        /// Calls RequestShutdown only if it has not already run, so the backstage menu is not
        /// notified twice.
        /// </summary>
        public void OnShutdown()
        {
            if( false == IsShutDown )
            {
                RequestShutdown();
            }

            // In timer mode, pending files are processed directly with the shutdown argument true.
            // Otherwise no more files can be added to _toReleaseFile, and the call blocks until
            // _releaseTask has finished.
            if( _handleCloseWithTimer )
            {
                OnHandlingPendingFiles( true );
            }
            else
            {
                _toReleaseFile.CompleteAdding();
                Task.WaitAll( _releaseTask );
            }

            // The plug-in host is told to shut down only after pending files have been handled,
            // and the servers are logged out after browser preloading has been disabled.
            WPlugInHost.ThisHost?.OnShutdown();

            iwForms.WBrowserPreloaders.Instance?.DisablePreloading( EBrowserPreloaderTypes.AllTypes );
            LogoutAllServers();

            _ribbon = null;
        }

        /// <summary>
        /// Does nothing when there are no servers. Otherwise it creates the logout handler by
        /// reflection from the configured event's assembly and action, and it unhooks the
        /// status-change handlers only if that handler was created. The server list is cleared
        /// whether or not a logout handler existed.
        /// </summary>
        private void LogoutAllServers()
        {
            IWDaldaTiaServers daldaTiaServers = ServerMgr.AllServers;
            if( ( null != daldaTiaServers ) && ( 0 < daldaTiaServers.Count ) )
            {
                var wsEvent = _wsEvents?.ItemByEventId( LOGOUT_ALL_SERVERS_EVENT_NAME );
                if( null != wsEvent )
                {
                    object oEventHndl = _miscUtils.CreateInstance( wsEvent.AssemblyName, wsEvent.OnAction, true );
                    if( null != oEventHndl )
                    {
                        ( (IWAddinLogout)oEventHndl )?.LogoutServers( daldaTiaServers );

                        foreach( IWDaldaTiaServer daldaTiaServer in daldaTiaServers )
                        {
                            daldaTiaServer.ServerStatusChanged -= FireChangeEvent;
                        }
                    }
                }

                ServerMgr.Clear();
            }
        }

        /// <summary>
        /// Passes an empty newly opened name, so both reopen checks in the full overload are
        /// skipped.
        /// </summary>
        public virtual bool HandleFileClose( object objDocumentBeingClosed, string strDocumentBeingClosed, ref bool Cancel,
                                    ref IWCommandExecuteStatus ExecStatus, bool ignoreInUsedFile = false )
        {
            return HandleFileClose( objDocumentBeingClosed, strDocumentBeingClosed, string.Empty, ref Cancel, ref ExecStatus, ignoreInUsedFile );
        }

        /// <summary>
        /// Handle close document
        /// </summary>
        /// <param name="objDocumentBeingClosed"></param>
        /// <param name="strDocumentBeingClosed"></param>
        public virtual bool HandleFileClose( object objDocumentBeingClosed, string strDocumentBeingClosed, string strDocumentNewlyOpened, ref bool Cancel,
                                    ref IWCommandExecuteStatus ExecStatus, bool ignoreInUsedFile = false )
        {
            // Returns false when there is no document, or when the closing document was replaced
            // by a document with the same path or the same profile ID. It returns true with
            // Success when the file no longer exists on disk; otherwise it returns the result of
            // the IWAddinFile overload.
            Log.TraceEnter();

            Log.Debug( $"closing document {strDocumentBeingClosed}, activeness: {BaseOfficeAppPatcher.IsActiveDocument( Application, objDocumentBeingClosed )}" );

            bool retStatus = false;
            if( ( null == objDocumentBeingClosed ) && string.IsNullOrEmpty( strDocumentBeingClosed ) )
            {
                Log.TraceExit();

                return retStatus;
            }

            // the office has replaced the working document by saved .
            if( false == string.IsNullOrEmpty( strDocumentNewlyOpened ) &&
                string.Compare( strDocumentNewlyOpened, strDocumentBeingClosed, StringComparison.OrdinalIgnoreCase ) == 0 )
            {
                Log.TraceExit( retStatus.ToString() );

                return retStatus;
            }

            // A file missing from disk has nothing left to release, so the close counts as a
            // success.
            if( FileUtil.FileExistResult.fileNotExisted == FileUtil.FileExists( strDocumentBeingClosed ) )
            {
                ExecStatus = IWCommandExecuteStatus.iWCommandStatusSuccess;
                retStatus = true;

                Log.TraceExit( retStatus.ToString() );
                return retStatus;
            }

            // The cached entry is dropped before the file is looked up or added again for this
            // close.
            RemoveCachedFile( strDocumentBeingClosed );

            IWAddinFile addinFile = GetOrAddWAddinFile( objDocumentBeingClosed, strDocumentBeingClosed, false );

            IWDocument newWDoc = null;
            if( false == string.IsNullOrEmpty( strDocumentNewlyOpened ) )
            {
                newWDoc = GetWDocumentFromObject( null, strDocumentNewlyOpened, false );
            }

            if( null != newWDoc )
            {
                IWDocument oldWDoc = addinFile.WDocument;
                // IDs are compared without regard to case, so "ABC" and "abc" count as the same
                // document, and the close is left alone because the file was reopened.
                if( ( null != oldWDoc ) && string.Compare( newWDoc.ID, oldWDoc.ID, StringComparison.OrdinalIgnoreCase ) == 0 )
                {
                    ( addinFile as IWAddinFileCache )?.DisposeCachedOfficeDocument();
                    Log.TraceExit( $"HandleFileClose will not handle closing the file '{strDocumentBeingClosed}' due to the file was reopened as '{strDocumentNewlyOpened}'." );

                    return false;
                }
            }

            retStatus = HandleFileClose( addinFile, ref Cancel, ref ExecStatus, ignoreInUsedFile );

            // The file leaves the opened-files list only when the close succeeded, was not
            // cancelled and finished with Success.
            if( retStatus && !Cancel && ( ExecStatus == IWCommandExecuteStatus.iWCommandStatusSuccess ) )
            {
                RemoveFromOpenedFiles( addinFile );
            }

            ( addinFile as IWAddinFileCache )?.DisposeCachedOfficeDocument();

            Log.TraceExit( $"return : {retStatus}" );

            return retStatus;
        }

        /// <summary>
        /// Handles Close events of documents from the host
        /// </summary>
        public virtual bool HandleFileClose( IWAddinFile wFile, ref bool Cancel,
                                            ref IWCommandExecuteStatus ExecStatus, bool ignoreInUsedFile = false )
        {
            // Goes through the checks in a fixed order, and the first one that applies decides the
            // result. Portable files without a profile return false, and work files without a
            // profile return true. A local, non-virtual file returns true if it is read-only, or
            // true with FailedServerNA if its server is offline. Missing required fields cancel
            // the close, and online virtual files are saved and uploaded. All other files pass the
            // portable original check and then go to the release manager.
            if( null == wFile )
            {
                return false;
            }

            Log.TraceEnter();

            bool retStatus = false;
            try
            {
                IWDocument wDoc = wFile.WDocument;
                if( ( null == wDoc ) && ( EnumFileType.iWFileTypePortable == wFile.FileType ) )
                {
                    Log.TraceExit();
                    return false;
                }

                if( ( null == wDoc ) && ( EnumFileType.iWFileTypeWork == wFile.FileType ) )
                {
                    // no valid profile found !
                    Log.TraceExit();
                    return true;
                }

                // case of local iwl document, or PRE which document though local.
                if( ( null != wDoc ) && ( false == wDoc.IsVirtual ) )
                {
                    // Both the file object's read-only flag and the read-only state of the file on
                    // disk must be set for this early exit.
                    if( wFile.ReadOnly && FileUtil.IsReadOnly( wFile.FullName ) )
                    {
                        ExecStatus = IWCommandExecuteStatus.iWCommandStatusSuccess;
                        Log.TraceExit( "file is read only" );
                        return true;
                    }

                    // An unreachable server is recorded in ExecStatus, and the file is handed to
                    // MonitorFiles2Close instead of being released now.
                    if( false == IsServerReachableByFile( wFile, false ) )
                    {
                        ExecStatus = IWCommandExecuteStatus.iWCommandStatusFailedServerNA;
                        MonitorFiles2Close( wFile );

                        Log.TraceExit( $"HandleFileClose::currently offline, can't handle closing the file '{wFile.FullName}'" );
                        return true;
                    }
                }

                // A null profile gives false here, so files of other types without a profile
                // continue past this check.
                if( MissingCoreRequiredFields( wDoc ) )
                {
                    Cancel = true;
                    Log.TraceExit( "MissingCoreRequiredFields" );
                    return false;
                }

                if( ( null != wDoc ) && wDoc.IsVirtual && !WPortableManager.IsPortableDocument( wDoc ) )
                {
                    retStatus = HandleOnlineVirtualFile( wFile, ref Cancel, ref ExecStatus );
                    Log.TraceExit();
                    return retStatus;
                }

                NotifyFileBeforeClose( wFile, out bool skipCloseHandling );

                // ExecStatus has not been set on this path yet, so the skip is ignored only when
                // the caller passed in Failed.
                if( false == ( ExecStatus == IWCommandExecuteStatus.iWCommandStatusFailed ) && skipCloseHandling )
                {
                    Log.TraceExit( $"Don't need to save {wFile.FullName} before close. " );
                    return true;
                }

                // The flag is set only for the time HandlePortableOriginalFile runs, and the
                // finally block clears it even if that call throws.
                if( _handleCloseWithTimer )
                {
                    // in case of the timer is busy right now, wait for the timer ...
                    _blockTimerOnClosingPortableFile = true;
                }

                try
                {
                    HandlePortableOriginalFile( wFile, ref Cancel, ref ExecStatus );
                }
                finally
                {
                    if( _handleCloseWithTimer )
                    {
                        // resume the timer thread
                        _blockTimerOnClosingPortableFile = false;
                    }
                }

                // A cancel reported through either the flag or the status stops the close before
                // any release.
                if( Cancel || ( ExecStatus == IWCommandExecuteStatus.iWCommandStatusCancel ) )
                {
                    Log.TraceExit( $"Handle File Close of {wFile.FullName} was canceled" );
                    return false;
                }

                // retStatus is assigned only here, so any exception thrown along the way leaves
                // the method returning false.
                retStatus = _fileReleaseManager.ReleaseExistingFile( wFile, wFile.FullName, ref Cancel, ref ExecStatus, ignoreInUsedFile );
            }
            catch( COMException comExc )
            {
                // COM errors with this one error code are dropped without logging or a message;
                // all other exceptions are published and shown.
                if( comExc.ErrorCode != unchecked( (int)0x800A03EC ) )
                {
                    WProdCloudLog.PublishException( ExceptionType.OfficeManager, comExc, string.Empty );
                    using( new EnableThemingInScope( true ) )
                    {
                        iwErrorBox.Show( String.Format( workOfficeRes.ERROR_OFFICEACTION, "OnCloseDocument" ), comExc, null, null, true );
                    }
                }
            }
            catch( Exception exc )
            {
                WProdCloudLog.PublishException( ExceptionType.OfficeManager, exc, string.Empty );
                using( new EnableThemingInScope( true ) )
                {
                    iwErrorBox.Show( String.Format( workOfficeRes.ERROR_OFFICEACTION, "OnCloseDocument" ), exc, null, null, true );
                }
            }

            Log.TraceExit( $"return : {retStatus}" );
            return retStatus;
        }
        /// <summary>
        /// Puts the file off for later handling instead of handling the close now. It registers the
        /// file with MonitorFiles2Close, queues it with a timestamp and reports Success and true.
        /// </summary>
        public virtual bool Request2HandleFileAfterClose( object objDocumentBeingClosed, string strDocumentBeingClosed, ref bool Cancel, ref IWCommandExecuteStatus ExecStatus )
        {
            Log.TraceEnter();

            RemoveCachedFile( strDocumentBeingClosed );

            IWAddinFile addinFile = GetOrAddWAddinFile( objDocumentBeingClosed, strDocumentBeingClosed, false );
            MonitorFiles2Close( addinFile );

            EnqueueFile( addinFile );

            ExecStatus = IWCommandExecuteStatus.iWCommandStatusSuccess;
            Log.TraceExit();

            return true;
        }

        /// <summary>
        /// Keys each request by the full path in lower case. "C:\Docs\A.docx" followed by
        /// "c:\docs\a.docx" is the same key, so the first timestamp is kept and the second request
        /// only logs a warning. Exceptions are published and not rethrown.
        /// </summary>
        protected void EnqueueFile( IWAddinFile wFile )
        {
            DateTime reqTime = DateTime.Now;
            Log.Debug( $"enqueued request to handle file after close - {reqTime}, {wFile.FullName}" );

            try
            {
                if( false == _aFilesRequested2HandleAfterClose.ContainsKey( wFile.FullName.ToLowerInvariant() ) )
                {
                    _aFilesRequested2HandleAfterClose.Add( wFile.FullName.ToLowerInvariant(), reqTime );
                }
                else
                {
                    Log.Warn( "Request2HandleFileAfterClose - Key already exists in file list <" + wFile.FullName.ToLowerInvariant() + ">" );
                }
            }
            catch( Exception exc )
            {
                WProdCloudLog.PublishException( ExceptionType.OfficeManager, exc, exc.Message );
            }
        }

        /// <summary>
        /// Goes on only for a writable profile file with missing required fields that is open in
        /// Office and that is modified or may not transition to a work file. It gathers the labels
        /// of every empty required field, warns the user if showMsg is set and requests the
        /// EditProfile command. It returns true only when at least one field is empty, and false
        /// when the server is unknown or its status is invalid.
        /// </summary>
        public bool MissingCoreRequiredFields( IWDocument wDoc, bool showMsg = true )
        {
            Log.TraceEnter();

            if( ( null != wDoc ) && string.IsNullOrEmpty( wDoc.FilePath ) == false
                && FileUtil.IsReadOnly( wDoc.FilePath ) == false && wDoc.MissedRequiredFields &&
                ( null != OfficeApplication.GetOfficeDocument( wDoc.FilePath, false ) ) &&
                ( WDocumentManager.IsWorkSiteFileModified( wDoc.FilePath, WOptions, false ) ||
                  ( false == wDoc.IsOperationAllowed( IWEnumFileOperation.iWFileOpTransition2WorkFile ) ) ) )
            {
                IWDaldaTiaServer daldaTiaServer = ServerMgr.GetServer( wDoc );
                if( null == daldaTiaServer )
                {
                    Log.Warn( "Unable to locate the server for wDoc " + wDoc.ID + "." );
                    Log.TraceExit();
                    return false;
                }

                if( daldaTiaServer.LastReachableStatus == IW_SERVERSTATUS.IW_SERVERSTATUS_INVALID )
                {
                    return false;
                }

                StringBuilder missingRequiredFieldsBuilder = new StringBuilder();

                // Only the preferred server starts with _captionInfos. Any other server, or a
                // preferred server whose _captionInfos is null, has its Captions fetched once at
                // the first empty field.
                var wsCaptionInfos = daldaTiaServer == ServerMgr.PreferredServer ? _captionInfos : null;

                foreach( WSProfileAttributeID reqFieldId in wDoc.RequiredFields )
                {
                    object valueById = wDoc.GetAttributeValueByID( reqFieldId );
                    // A value counts as missing if it is null or its text is empty; whitespace
                    // counts as present.
                    if( ( valueById == null ) || string.IsNullOrEmpty( valueById.ToString() ) )
                    {
                        // A separator goes before every label except the first, which gives, for
                        // example, "Author, Class".
                        if( missingRequiredFieldsBuilder.Length > 0 )
                        {
                            missingRequiredFieldsBuilder.Append( ", " );
                        }
                        if( wsCaptionInfos == null )
                        {
                            wsCaptionInfos = daldaTiaServer.Captions;
                        }
                        if( wsCaptionInfos != null )
                        {
                            // The "imProfile" prefix is removed and the result is used both as the
                            // caption key and as the fallback label; for example, a field id named
                            // imProfileAuthor looks up "Author".
                            missingRequiredFieldsBuilder.Append( wsCaptionInfos.GetLabelByID( reqFieldId.ToString().Replace( "imProfile", "" ), reqFieldId.ToString().Replace( "imProfile", "" ) ) );
                        }
                        else
                        {
                            missingRequiredFieldsBuilder.Append( reqFieldId.ToString().Replace( "imProfile", "" ) );
                        }
                    }
                }
                if( missingRequiredFieldsBuilder.Length > 0 )
                {
                    if( showMsg )
                    {
                        iwMessageBox.Show( string.Format( workOfficeRes.MISSING_REQUIRED_FIELDS, missingRequiredFieldsBuilder.ToString() ),
                                            workOfficeRes._DALDATIA_NORMAL,
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning
                                         );
                    }
                    // EditProfile is requested even when showMsg is false, so suppressing the
                    // message does not suppress the profile editor.
                    RaiseCommandFiredEvent( wDoc, "daldaTia.EditProfile" );
                    Log.TraceExit();
                    return true;
                }
            }
            Log.TraceExit();
            return false;
        }

        /// <summary>
        /// Unlocks through the release manager with the same error handling as a close, and returns
        /// false after any exception.
        /// </summary>
        public bool UnlockDocument( IWAddinFile addinFile )
        {
            bool retStatus = false;

            try
            {
                retStatus = _fileReleaseManager.UnlockFile( addinFile );
            }
            catch( COMException comExc )
            {
                if( comExc.ErrorCode != unchecked( (int)0x800A03EC ) )
                {
                    WProdCloudLog.PublishException( ExceptionType.OfficeManager, comExc, string.Empty );
                    using( new EnableThemingInScope( true ) )
                    {
                        iwErrorBox.Show( String.Format( workOfficeRes.ERROR_OFFICEACTION, "OnCloseDocument" ), comExc, null, null, true );
                    }
                }
            }
            catch( Exception exc )
            {
                WProdCloudLog.PublishException( ExceptionType.OfficeManager, exc, string.Empty );
                using( new EnableThemingInScope( true ) )
                {
                    iwErrorBox.Show( String.Format( workOfficeRes.ERROR_OFFICEACTION, "OnCloseDocument" ), exc, null, null, true );
                }
            }

            return retStatus;
        }

        /// <summary>
        /// Saves and uploads a non-portable virtual document through the save command and returns
        /// true only when the save succeeded and the file is no longer open anywhere. That means it
        /// has no Office object, is not in use on disk and is not found by the application. A
        /// cancelled save sets Cancel and returns false.
        /// </summary>
        private bool HandleOnlineVirtualFile( IWAddinFile wFile, ref bool Cancel, ref IWCommandExecuteStatus ExecStatus )
        {
            if( null == wFile )
            {
                return false;
            }

            IWDocument wDoc = wFile.WDocument;
            if( null == wDoc )
            {
                return false;
            }

            if( WPortableManager.IsPortableDocument( wDoc ) )
            {
                return false;
            }

            Log.TraceEnter();

            // If no save command is found, the cast below fails and an InvalidOperationException
            // is thrown to the caller's exception handling.
            IWAddinBaseInterface3 wsCommand = GetCommandByID( "daldaTia.WorkSiteSave", false );
            SetBaseInterface( ref wsCommand );

            // The close and save properties are reset so that options left by an earlier run of
            // this shared command do not carry over.
            ResetCloseFileProperties( ref wsCommand );
            ResetSaveFileProperties( ref wsCommand );

            IWAddinSaveDocument wsSave = wsCommand as IWAddinSaveDocument;
            if( null == wsSave )
            {
                throw new InvalidOperationException();
            }

            // The virtual profile reaches the save command through its ContextItems and is removed
            // as soon as the upload returns.
            wsSave.ContextItems.Add( "daldaTia.Save.VirtualDocument", wDoc );
            // The same file is passed as both the source and the target argument.
            SavenUploadVirtualDocument( wsSave, wFile, wFile, null, ref Cancel );
            wsSave.ContextItems.RemoveByName( "daldaTia.Save.VirtualDocument" );

            ExecStatus = wsSave.CommandExecuteStatus;
            if( ExecStatus == IWCommandExecuteStatus.iWCommandStatusCancel )
            {
                Cancel = true;
                Log.TraceExit( "return false, Cancel = true" );
                return false;
            }

            if( IWCommandExecuteStatus.iWCommandStatusSuccess == ExecStatus &&
                null == wFile.Object &&
                ( false == FileUtil.IsInUse( wFile.FullName ) &&
                ( BaseOfficeAppPatcher.GetOfficeObjectByFileName( Application, wFile.FullName ) is null ) ) )
            {
                Log.TraceExit( "return true" );
                return true;
            }

            Log.TraceExit( "return false" );
            return false;
        }

        private void SavenUploadVirtualDocument( IWAddinSaveDocument save2Server, IWAddinFile wFile1, IWAddinFile wFile2,
                                                 IExportAsFixedFormatParams exportAsFixedFormatParameters, ref bool cancel )
        {
            _fileSaveManager.SavenUploadVirtualDocument( save2Server, wFile1, wFile2, exportAsFixedFormatParameters, ref cancel );
        }

        /// <summary>
        /// Releases the original document of a portable copy, found through its
        /// "OriginalDocumentID" property. The result of the release is discarded, and only Cancel
        /// and ExecStatus, changed by ref, reach the caller, which then checks them.
        /// </summary>
        private void HandlePortableOriginalFile( IWAddinFile wFile, ref bool Cancel, ref IWCommandExecuteStatus ExecStatus )
        {
            if( null == wFile )
            {
                return;
            }

            IWDocument objWDoc = wFile.WDocument;
            if( null == objWDoc )
            {
                return;
            }

            if( false == WPortableManager.IsPortableDocument( objWDoc ) )
            {
                return;
            }

            if( ( null == objWDoc.AdditionalProperties ) || ( objWDoc.AdditionalProperties.Count < 1 ) )
            {
                return;
            }

            IWAdditionalProperty adinalPropOriginalDocId = objWDoc.AdditionalProperties.ItemByName( "OriginalDocumentID" );
            if( null != adinalPropOriginalDocId )
            {
                IWDocument originalWDoc = WDocumentManager.GetWDocumentFromID( adinalPropOriginalDocId.Value, WOptions );
                if( null != originalWDoc )
                {
                    // Originals that are checked out are always released; originals that are not
                    // checked out are released only if they are modified.
                    if( false == originalWDoc.IsCheckedOut )
                    {
                        if( WDocumentManager.IsWorkSiteFileModified( originalWDoc.FilePath, WOptions, false ) == false )
                        {
                            return;
                        }
                    }

                    // A temporary file object holding the original's profile and path is built,
                    // because the original need not be open in Office.
                    IWAddinFile orginalFile = new WAddinFile()
                    {
                        WDocument = originalWDoc,
                        FullName = originalWDoc.FilePath
                    };

                    _fileReleaseManager.ReleaseExistingFile( orginalFile, originalWDoc.FilePath, ref Cancel, ref ExecStatus );
                }
            }
        }

        /// <summary>
        /// Event-handler form of the pending-file pass; it uses false, while shutdown calls the
        /// same routine with true.
        /// </summary>
        private void OnHandlingPendingFiles( object sender, EventArgs e )
        {
            OnHandlingPendingFiles( false );
        }
        #endregion

    }
}

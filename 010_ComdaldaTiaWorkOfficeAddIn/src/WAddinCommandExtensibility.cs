/*
 * Acts as the COM-visible event hub and property front between the host and the add-in's command
 * code. Host-side code calls the Fire_ methods, and each one raises a single .NET event that
 * ComSourceInterfaces also exposes to COM clients as a connection-point event. For the
 * callback-style events, a Fire_ method wraps its inputs in an arguments object, lets every
 * subscriber read and change that object, and then copies the results back into the caller's ref
 * or out parameters. With no subscribers these methods leave ref parameters as passed, and out
 * parameters get null or empty. The read-only properties forward to a CommandsManager that must
 * first be injected through the set-only CommandsManager property; until then they return null or
 * empty, except ConnectionMode, which throws.
 */
using daldaTia.IWInterfaces;
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>
    /// Addin Framework Common Extensibility Wrapper.
    /// By implementing this class, Framework will expose the Extensibility interface to interface with
    /// Commands objects, Application and Environment.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("B5E1B723-721B-4791-9742-EB12DA2D7307")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IWAddinInterfaces.IWAddinCommandEventsExtension))]
    public class WAddinCommandExtensibility : StandardOleMarshalObject,
        IWAddinInterfaces.IWAddinCommandExtensibility,
        IWAddinInterfaces.IWAddinCommandEventsExtension,
        IWAddinInterfaces.IWAddinCommandRaiseEventExtension
    {
        #region Constants and Data Members
        /// <summary>
        /// Message for the InvalidOperationException that ConnectionMode throws when it is read
        /// before a CommandsManager has been assigned.
        /// </summary>
        private const string INVALIDOPERATIONEXCEPTION_COMMANDSMANAGERUNAVALIABLE = "A request was made for a property of the CommandsManager before it's been made available.";
        /// <summary>
        /// TestAutomation compares against this value with string.Equals, which is ordinal and
        /// case-sensitive, so only an exact match unlocks the test-automation interface.
        /// </summary>
        private const string TEST_AUTOMATION_KEY = "9170da0c-57f1-4ca5-aaf5b598983c44da";
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// COM creation through the class GUID needs a public parameterless constructor. It sets
        /// nothing, so the CommandsManager property must be assigned afterwards, or ConnectionMode
        /// throws and the other properties return null or empty.
        /// </summary>
        public WAddinCommandExtensibility()
        {
        }
        #endregion

        #region Events for IWAddinInterfaces.IWAddinCommandEventsExtension i/f

        /// <summary>
        /// The class is Serializable, so every event backing field is marked NonSerialized.
        /// Subscriber delegates are therefore not written out, and a deserialized copy starts with
        /// no handlers attached.
        /// </summary>
        [field: NonSerialized]
        public event IWAddinInterfaces.OnCreateNewProfileHandler OnCreateNewProfile;
        [field: NonSerialized]
        public event IWAddinInterfaces.OnCreateNewVersionHandler OnCreateNewVersion;
        [field: NonSerialized]
        public event IWAddinInterfaces.OnEditProfileHandler OnEditProfile;
        [field: NonSerialized]
        public event IWAddinInterfaces.OnFileOpenHandler OnFileOpen;
        [field: NonSerialized]
        public event IWAddinInterfaces.BeforePrintDialogHandler BeforePrintDialog;
        [field: NonSerialized]
        public event IWAddinInterfaces.OnIManFileSaveHandler OnIManFileSave;
        [field: NonSerialized]
        public event IWAddinInterfaces.DocumentCloseSourcesHandler DocumentCloseSources;
        [field: NonSerialized]
        public event IWAddinInterfaces.BeforeLocalSaveAsHandler BeforeLocalSaveAs;
        [field: NonSerialized]
        public event IWAddinInterfaces.AfterLocalSaveAsHandler AfterLocalSaveAs;
        /// <summary>
        /// Handlers receive a MergeWorkSiteDocumentCallback rather than plain EventArgs, and its
        /// Cancel value is read back by Fire_MergeDocuments.
        /// </summary>
        [field: NonSerialized]
        public event IWAddinInterfaces.MergeDocumentsHandler MergeDocuments;
        [field: NonSerialized]
        public event IWAddinInterfaces.DocumentBeforePrintCallbackHandler DocumentBeforePrint;
        [field: NonSerialized]
        public event IWAddinInterfaces.DocumentBeforeCloseCallbackHandler DocumentBeforeClose;
        [field: NonSerialized]
        public event IWAddinInterfaces.DocumentBeforeOpenCallbackHandler DocumentBeforeOpen;
        [field: NonSerialized]
        public event IWAddinInterfaces.DocumentBeforeSaveAsOptionsCallbackHandler DocumentBeforeSaveAsOptions;
        [field: NonSerialized]
        public event IWAddinInterfaces.DocumentBeforeAutoVersioningCallbackHandler DocumentBeforeAutoVersioning;
        [field: NonSerialized]
        public event IWAddinInterfaces.ApplicationMenuPreChangeCallbackHandler ApplicationMenuPreChange;
        [field: NonSerialized]
        public event IWAddinInterfaces.ApplicationMenuPostChangeCallbackHandler ApplicationMenuPostChange;
        [field: NonSerialized]
        public event PreExecuteCallbackHandler CommandPreExecute;
        /// <summary>
        /// Four Fire_CommandPostExecuteSucceeded overloads raise this one event; each overload
        /// reads back a different extra result from the arguments.
        /// </summary>
        [field: NonSerialized]
        public event ExecuteSucceededCallbackHandler CommandPostExecuteSucceeded;
        [field: NonSerialized]
        public event ExecuteFailedCallbackHandler CommandPostExecuteFailed;
        /// <summary>
        /// Both Fire_CommandOnObjectsSelected and Fire_CommandOnObjectsSelected2 raise this event.
        /// A handler may therefore get WCommandSelectionEventArgs built from either an ArrayList or
        /// an IWObjects selection.
        /// </summary>
        [field: NonSerialized]
        public event OnObjectsSelectedHandler CommandOnObjectsSelected;
        /// <summary>
        /// Declared as a plain EventHandler, yet it is raised with WorkSiteAddinCommandEventArgs,
        /// so handlers must cast e to reach the command.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler CommandPostOnCancel;
        [field: NonSerialized]
        public event IWAddinInterfaces.CommandOnRefreshCallbackHandler CommandOnRefresh;
        [field: NonSerialized]
        public event IWAddinInterfaces.CommandPreGetFileCheckinPathCallbackHandler CommandPreGetFileCheckinPath;
        [field: NonSerialized]
        public event IWAddinInterfaces.CommandPostGetFileCheckinPathOnOKCallbackHandler CommandPostGetFileCheckinPathOnOK;
        [field: NonSerialized]
        public event IWAddinInterfaces.CommandPostGetFileCheckinPathOnCancelCallbackHandler CommandPostGetFileCheckinPathOnCancel;
        #endregion

        #region Functions to raise events i.e. to fire

        /// <summary>
        /// This raiser and the ones down to Fire_AfterLocalSaveAs pass the host's object as sender,
        /// not this, together with an empty EventArgs. The null-conditional invoke makes each call
        /// a no-op when nobody is subscribed.
        /// </summary>
        public virtual void Fire_OnCreateNewProfile(object objImportCmd)
        {
            OnCreateNewProfile?.Invoke(objImportCmd, new EventArgs());
        }

        public virtual void Fire_OnCreateNewVersion(object objNewVersionCmd)
        {
            OnCreateNewVersion?.Invoke(objNewVersionCmd, new EventArgs());
        }

        public virtual void Fire_OnEditProfile(object objEditProfileCmd)
        {
            OnEditProfile?.Invoke(objEditProfileCmd, new EventArgs());
        }

        public virtual void Fire_OnFileOpen(object objDocOpenDlg)
        {
            OnFileOpen?.Invoke(objDocOpenDlg, new EventArgs());
        }

        /// <summary>
        /// With no payload to carry, the extensibility object itself is sent as sender.
        /// </summary>
        public virtual void Fire_BeforePrintDialog()
        {
            BeforePrintDialog?.Invoke(this, new EventArgs());
        }

        public virtual void Fire_OnIManFileSave(object objIManFileSaveCmd)
        {
            OnIManFileSave?.Invoke(objIManFileSaveCmd, new EventArgs());
        }

        public virtual void Fire_DocumentCloseSources(object objDocumentToCloseSources)
        {
            DocumentCloseSources?.Invoke(objDocumentToCloseSources, new EventArgs());
        }

        public virtual void Fire_BeforeLocalSaveAs(object objDocumentToSave)
        {
            BeforeLocalSaveAs?.Invoke(objDocumentToSave, new EventArgs());
        }

        public virtual void Fire_AfterLocalSaveAs(object objDocument)
        {
            AfterLocalSaveAs?.Invoke(objDocument, new EventArgs());
        }

        /// <summary>
        /// The event is raised only when the document is non-null, the file name is non-empty and a
        /// handler exists. Otherwise Cancel keeps the caller's value; for example, a name of ""
        /// skips the event and a caller's false stays false.
        /// </summary>
        public virtual void Fire_MergeDocuments(Object objCurrentDocument, String strSelectedDocumentFileName, int intCompareMergeOption, ref bool Cancel)
        {
            if ((objCurrentDocument != null)
                && (!string.IsNullOrEmpty(strSelectedDocumentFileName))
                && (MergeDocuments != null))
            {
                IWAddinInterfaces.MergeWorkSiteDocumentCallback mergeDocumentCallback = new IWAddinInterfaces.MergeWorkSiteDocumentCallback(objCurrentDocument, strSelectedDocumentFileName, intCompareMergeOption);
                
                // All subscribers share the one callback object. Each handler sees Cancel as
                // earlier handlers left it, and the value remaining after the last handler is the
                // one returned.
                MergeDocuments(this, mergeDocumentCallback);
                Cancel = mergeDocumentCallback.Cancel;
            }
        }

        /// <summary>
        /// Handlers report their decision through the callback's _commandOpCallback, which is
        /// copied into cmdOpCallback. Without subscribers, cmdOpCallback stays as the caller passed
        /// it.
        /// </summary>
        public virtual void Fire_DocumentBeforePrint(Object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType cmdOpCallback)
        {
            if (DocumentBeforePrint != null)
            {
                // The constructor takes only the file and options, so the context items are
                // attached afterwards in the object initializer, before any handler runs.
                IWAddinInterfaces.WorkSiteDocumentCallback documentCallback = new IWAddinInterfaces.WorkSiteDocumentCallback(File, wsOptions)
                {
                    _wContextItems = wContext
                };
                DocumentBeforePrint(this, documentCallback);
                cmdOpCallback = documentCallback._commandOpCallback;
            }
        }

        /// <summary>
        /// Same round trip as Fire_DocumentBeforePrint: one shared WorkSiteDocumentCallback, with
        /// _commandOpCallback copied back afterwards.
        /// </summary>
        public virtual void Fire_DocumentBeforeClose(Object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType cmdOpCallback)
        {
            if (DocumentBeforeClose != null)
            {
                IWAddinInterfaces.WorkSiteDocumentCallback documentCallback = new IWAddinInterfaces.WorkSiteDocumentCallback(File, wsOptions)
                {
                    _wContextItems = wContext
                };
                DocumentBeforeClose(this, documentCallback);
                cmdOpCallback = documentCallback._commandOpCallback;
            }
        }

        /// <summary>
        /// newFileFullName goes both ways. The callback starts with the caller's name, and its
        /// FileName after the handlers run replaces it, so a handler can redirect the
        /// auto-versioned file as well as set Cancel.
        /// </summary>
        public virtual void Fire_DocumentBeforeAutoVersioning(Object File, IWOptions wsOptions, IWContextItems wContext, ref string newFileFullName, ref bool Cancel)
        {
            if (DocumentBeforeAutoVersioning != null)
            {
                IWAddinInterfaces.WorkSiteDocumentAutoVersioningCallback documentCallback = new IWAddinInterfaces.WorkSiteDocumentAutoVersioningCallback(File, newFileFullName, wsOptions)
                {
                    ContextItems = wContext
                };

                DocumentBeforeAutoVersioning(this, documentCallback);
                newFileFullName = documentCallback.FileName;
                Cancel = documentCallback.Cancel;
            }
            
        }
        /// <summary>
        /// Unlike the other document callbacks, this one carries only a file name, since there is
        /// no document object before opening.
        /// </summary>
        public virtual void Fire_DocumentBeforeOpen(String FileName, IWOptions wsOptions, IWContextItems wContext, ref bool Cancel)
        {
            if (DocumentBeforeOpen != null)
            {
                IWAddinInterfaces.WorkSiteDocumentOpenCallback documentCallback = new IWAddinInterfaces.WorkSiteDocumentOpenCallback(FileName, wsOptions)
                {
                    ContextItems = wContext
                };

                DocumentBeforeOpen(this, documentCallback);
                Cancel = documentCallback.Cancel;
            }

        }

        /// <summary>
        /// Uses the same WorkSiteDocumentCallback round trip as the print and close raisers,
        /// writing _commandOpCallback into commandStatusType.
        /// </summary>
        public virtual void Fire_DocumentBeforeSaveAsOptions(Object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType commandStatusType)
        {
            if (DocumentBeforeSaveAsOptions != null)
            {
                IWAddinInterfaces.WorkSiteDocumentCallback documentCallback = new IWAddinInterfaces.WorkSiteDocumentCallback(File, wsOptions)
                {
                    _wContextItems = wContext
                };
                DocumentBeforeSaveAsOptions(this, documentCallback);
                commandStatusType = documentCallback._commandOpCallback;
            }
        }

        public virtual void Fire_ApplicationMenuPreChange()
        {
            ApplicationMenuPreChange?.Invoke(this, new EventArgs());
        }

        public virtual void Fire_ApplicationMenuPostChange()
        {
            ApplicationMenuPostChange?.Invoke(this, new EventArgs());
        }
        
        /// <summary>
        /// Both UI and the callback status round-trip through WCommandCallbackEventArgs, so a
        /// pre-execute handler can replace the UI object as well as change the status.
        /// </summary>
        public virtual void Fire_CommandPreExecute(IWCommand wCmdInterface, ref Object UI, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (CommandPreExecute != null)
            {
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(wCmdInterface, UI, callbackStatus);
                CommandPreExecute(this, e);
                callbackStatus = e.CommandCallbackStatus;
                UI = e.UI;
            }
        }

        /// <summary>
        /// This overload reads back only the callback status. The other overloads differ only in
        /// the extra output they collect from the same event.
        /// </summary>
        public virtual void Fire_CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (CommandPostExecuteSucceeded != null)
            {
                Object UI = null;
                // UI argument will anyway be ignored by the event receivers because the Succeeded event handlers dont have this.
                // passing from here just to allow for the same UI invocation as other events. AND to comply with COM 
                // connectible object requirement. Event parameters that are to be passed back can't be optional.
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(wCmdInterface, UI, callbackStatus);
                CommandPostExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
            }
        }

        public virtual void Fire_CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus, out IWCommand baseObject)
        {
            // An out parameter must be assigned on every path, so it starts as null and stays null
            // when nobody is subscribed.
            baseObject = null;
            if (CommandPostExecuteSucceeded != null)
            {
                Object UI = null;
                // UI argument will anyway be ignored by the event receivers because the Succeeded event handlers dont have this.
                // passing from here just to allow for the same UI invocation as other events. AND to comply with COM 
                // connectible object requirement. Event parameters that are to be passed back can't be optional.
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(wCmdInterface, UI, callbackStatus, baseObject);
                CommandPostExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
                // A handler can hand back a follow-up command through TaskCommand, which becomes
                // the caller's baseObject.
                baseObject = e.TaskCommand;
            }
        }

        public virtual void Fire_CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus, out ArrayList cmdList)
        {
            // Starts as null for the out rule. The declared ArrayList type of cmdList, not its
            // null value, decides which constructor overload receives it.
            cmdList = null;
            if (CommandPostExecuteSucceeded != null)
            {
                Object UI = null;
                // UI argument will anyway be ignored by the event receivers because the Succeeded event handlers dont have this.
                // passing from here just to allow for the same UI invocation as other events. AND to comply with COM 
                // connectible object requirement. Event parameters that are to be passed back can't be optional.
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(wCmdInterface, UI, callbackStatus, cmdList);
                CommandPostExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
                // The list a handler placed in TaskList, possibly still null, is returned to the
                // caller.
                cmdList = e.TaskList;
            }
        }

        public virtual void Fire_CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus, out string taskConfigFile)
        {
            // Starts as an empty string, not null, so callers with no subscribers get "" back.
            taskConfigFile = string.Empty;
            if (CommandPostExecuteSucceeded != null)
            {
                // UI is passed as null here too, for the same reason given in the other Succeeded
                // overloads.
                Object UI = null;
                WCommandCallbackEventArgs e = new WCommandCallbackEventArgs(wCmdInterface, UI, callbackStatus, taskConfigFile);
                CommandPostExecuteSucceeded(this, e);
                callbackStatus = e.CommandCallbackStatus;
                taskConfigFile = e.TaskConfigFile;
            }
        }

        /// <summary>
        /// The caught exception is handed to handlers unchanged, and they can replace both the UI
        /// object and the status, which are then copied back.
        /// </summary>
        public virtual void Fire_CommandPostExecuteFailed(IWCommand wCmdInterface, Exception e, ref Object objUI, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (CommandPostExecuteFailed != null)
            {
                WCommandExceptionCallbackEventArgs failCallback = new WCommandExceptionCallbackEventArgs(wCmdInterface, e, objUI, callbackStatus);
                CommandPostExecuteFailed(this, failCallback);
                objUI = failCallback.UI;
                callbackStatus = failCallback.CommandCallbackStatus;
            }
        }

        public virtual void Fire_CommandPostOnCancel(IWCommand wCmdInterface)
        {
            CommandPostOnCancel?.Invoke(this, new IWAddinInterfaces.WorkSiteAddinCommandEventArgs(wCmdInterface));
        }

        /// <summary>
        /// The list reference is reassigned from the arguments, so a handler may return a different
        /// ArrayList instance, not only edit the one passed in.
        /// </summary>
        public virtual void Fire_CommandOnObjectsSelected(IWCommand wCmdInterface, ref Object UI, ref ArrayList selectedObjects, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (CommandOnObjectsSelected != null)
            {
                WCommandSelectionEventArgs selectionCallback = new WCommandSelectionEventArgs(wCmdInterface, UI, selectedObjects, callbackStatus);
                CommandOnObjectsSelected(this, selectionCallback);
                callbackStatus = selectionCallback.CommandCallbackStatus;
                UI = selectionCallback.UI;
                selectedObjects = selectionCallback.SelectedObjects;
            }
        }

        /// <summary>
        /// Raises the same CommandOnObjectsSelected event as the ArrayList variant, but carries and
        /// reads back an IWObjects selection through SelectedWObjects.
        /// </summary>
        public virtual void Fire_CommandOnObjectsSelected2(IWCommand wCmdInterface, ref Object UI, ref IWObjects selectedWObjects, ref IWEnumCallbackStatusType callbackStatus)
        {
            if (CommandOnObjectsSelected != null)
            {
                WCommandSelectionEventArgs selectionCallback = new WCommandSelectionEventArgs(wCmdInterface, UI, selectedWObjects, callbackStatus);
                CommandOnObjectsSelected(this, selectionCallback);
                callbackStatus = selectionCallback.CommandCallbackStatus;
                UI = selectionCallback.UI;
                selectedWObjects = selectionCallback.SelectedWObjects;
            }
        }

        /// <summary>
        /// This raiser and the two check-in path raisers after it are one-way notifications, and
        /// nothing is read back from their arguments.
        /// </summary>
        public virtual void Fire_CommandOnRefresh(IWCommand wCmdInterface)
        {
            CommandOnRefresh?.Invoke(this,  new IWAddinInterfaces.WorkSiteAddinCommandEventArgs(wCmdInterface));
        }

        public virtual void Fire_CommandPreGetFileCheckinPath(IWCommand wCmdInterface)
        {
            CommandPreGetFileCheckinPath?.Invoke(this, new IWAddinInterfaces.WorkSiteAddinCommandEventArgs(wCmdInterface));
        }

        public virtual void Fire_CommandPostGetFileCheckinPathOnOK(IWCommand wCmdInterface)
        {
            CommandPostGetFileCheckinPathOnOK?.Invoke(this, new IWAddinInterfaces.WorkSiteAddinCommandEventArgs(wCmdInterface));
        }

        public virtual void Fire_CommandPostGetFileCheckinPathOnCancel(IWCommand wCmdInterface)
        {
            CommandPostGetFileCheckinPathOnCancel?.Invoke(this, new IWAddinInterfaces.WorkSiteAddinCommandEventArgs(wCmdInterface));
        }

        /// <summary>
        /// Returns the WorkSite Document object associated with the given document file name.
        /// </summary>
        /// <param name="strDocFilename">Document Full File name</param>
        /// <returns>Worksite Document object, or null when no file name is given</returns>
        public virtual IWDocument GetDocumentFromPath(string strDocFilename)
        {
            // A null or empty name returns null without touching the document manager.
            if (string.IsNullOrEmpty(strDocFilename))
            {
                return null;
            }
            // The lookup is delegated entirely to iwCommandUtilities.WDocumentManager, and its
            // result is returned as is.
            return iwCommandUtilities.WDocumentManager.GetWObjectFromPath(strDocFilename);

        }

        public IWAddinInterfaces.IWAddinTestAutomation TestAutomation(string key)
        {
            IWAddinInterfaces.IWAddinTestAutomation rtnVal = null;
            // key must be non-null because Equals is called on it directly.
            if (key.Equals(TEST_AUTOMATION_KEY))
            {
                // The as-cast yields null when no CommandsManager is assigned or when it does not
                // implement IWAddinTestAutomation, so a correct key can still return null.
                rtnVal = _commandsManager as IWAddinInterfaces.IWAddinTestAutomation;
            }
            return rtnVal;
        }
        #endregion

        #region CommandsMgr Data Member and properties

        /// <summary>
        /// Marked NonSerialized, so after deserialization this field is null until the property is
        /// set again.
        /// </summary>
        [NonSerialized]
        private CommandsManager _commandsManager;

        /// <summary>
        /// Set-only injection point. The getters below read the manager at call time, so assigning
        /// a new manager changes what they return from then on.
        /// </summary>
        public CommandsManager CommandsManager
        {
            set { _commandsManager = value; }
        }

        public IWEnumConnectionMode ConnectionMode
        {
            get
            {
                if (_commandsManager != null)
                {
                    // The manager's ConnectionMode method is called with a null argument on every
                    // read.
                    return _commandsManager.ConnectionMode(null);
                }
                else
                {
                    // Unlike the other properties, which fall back to null or empty, this one
                    // throws when the manager is missing.
                    throw new InvalidOperationException(INVALIDOPERATIONEXCEPTION_COMMANDSMANAGERUNAVALIABLE);
                }
            }
        }

        public virtual string ApplicationName
        {
            get
            {
                if (_commandsManager == null)
                {
                    // Returns an empty string rather than null, so callers can use the name
                    // without a null check.
                    return string.Empty;
                }
                else
                {
                    return _commandsManager.ApplicationName;
                }
            }
        }

        public virtual Object ApplicationObject
        {
            get
            {
                // Null when no manager has been assigned.
                return _commandsManager?.Application;
            }
        }

        public IWContextItems ContextItems
        {
            get
            {
                // Null when no manager has been assigned, same as ApplicationObject and Options.
                if (_commandsManager == null)
                {
                    return null;
                }
                return _commandsManager.ContextItems;
            }
        }

        public virtual IWOptions Options 
        { 
            get {
                // Forwards the manager's WOptions, or returns null when no manager has been
                // assigned.
                return _commandsManager?.WOptions;
            } 
        }

        #endregion CommandsMgr Data Member and properties
    }
}

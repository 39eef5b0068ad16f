using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Net;

namespace daldaTia.IWInterfaces
{
    #region Delegate Type Definitions
    /// <summary>
    /// Kept out of COM because their event args are not exposed to COM; callers outside .NET reach
    /// these events through the Fire_* methods on IWCommand.
    /// </summary>
    [ComVisible(false)]
    public delegate void ExecuteSucceededCallbackHandler(object sender, WCommandCallbackEventArgs e);
    /// <summary>
    /// Also hidden from COM, for the same reason as the succeeded handler.
    /// </summary>
    [ComVisible(false)]
    public delegate void ExecuteFailedCallbackHandler(object sender, WCommandExceptionCallbackEventArgs e);
    #endregion

    #region Enumeration Definitions
    //Changes in IEnumConflictResolution that are not reflected in WorkSite C++ code must be reflected in enum EnumConflictResolution
    //on the daldaTia.app.dll. Otherwise, the new enum would cause TransferConfirmationDlg constructor to crash
    [System.Runtime.InteropServices.ComVisible(true), Guid("0C161ABD-29AB-4660-8CE0-C3920518B300")]
    public enum IEnumConflictResolution
    {
        /// <summary>
        /// These values are implicit and start at zero: NoConflict is 0 and DecideLater is 5. COM
        /// callers and the mirrored enum see only these numbers, so a new member goes at the end.
        /// Inserting one in the middle shifts every later value.
        /// </summary>
        NoConflict, CannotDetect, AsNewDocument, AsNewVersion, Discard, DecideLater,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        CheckInOriginalDocVirtualToSaveLocalAsNew = 6,
        DoNothing = DecideLater,
        IWEnumCancel = Discard,
        IWEnumEditingVersion = AsNewVersion,
        IWEnumLatestCheckedOutVersion = 7,
        IWEnumNoConflict = NoConflict,
        None = NoConflict,
        SaveLocalAsNewVersionAndCheckInOriginalDocVirtual = 8,
        Unknown = CannotDetect,
        enumNoConflict = NoConflict,
        enumUnknownConflict = CannotDetect,
    }

    //Changes in IEnumDBType that are not reflected in WorkSite C++ code must be reflected in enum WSDatabaseType
    //on the daldaTia.app.dll. Otherwise, the new enum would cause WDStringReplace constructor to crash
    [System.Runtime.InteropServices.ComVisible(true), Guid("441FDB37-F092-40DE-8951-7564B3FD8FC2")]
    public enum IEnumDBType
    {
        /// <summary>
        /// These values are implicit: WorkSite is 0, LinkSite is 1 and UnknownDB is 2. Add new
        /// members after UnknownDB so the existing numbers stay the same for COM callers and the
        /// mirrored enum.
        /// </summary>
        WorkSite, LinkSite, UnknownDB,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        enumDocumnetDB = WorkSite,
    }
    #endregion

    #region Interfaces

    /// <summary>
    /// COM clients bind to this interface by its Guid. Changing the Guid breaks every registered
    /// client, so a changed contract needs a new interface.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("883A89CC-9BAC-46CF-AC7B-0A42C7D4AE0B")]
    public interface IExportAsFixedFormatParams
    {
        /// <summary>
        /// Late-bound COM callers find each member by its DispId number, not by its name. Each
        /// number must stay unique and must not be reused after a member is renamed or removed.
        /// </summary>
        [DispId(1)]
        object OutputFileName { get; set; }
        [DispId(2)]
        bool OpenAfterExport { get; set; }
        [DispId(3)]
        bool KeepIRM { get; set; }
        [DispId(4)]
        bool BitmapMissingFonts { get; set; }
        [DispId(5)]
        bool UseISO19005_1 { get; set; }
        /// <summary>
        /// OptimizeFor and IWEnumSaveDisposition cross the COM boundary as their underlying integer
        /// values.
        /// </summary>
        [DispId(6)]
        OptimizeFor ExportOptimizeFor { get; set; }
        [DispId(7)]
        IWEnumSaveDisposition SaveDisposition { get; set; }
        [DispId(8)]
        bool RelateToFixedFormatDocument { get; set; }
    }

    /// <summary>
    /// This interface has no DispId attributes, so COM dispatch ids follow the order the members
    /// are declared in. Add new members at the end.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("DF7ED540-366A-4A6F-80E9-7EBDDC20E8AC")]
    public interface IExportOptionsControl
    {
        /// <summary>
        /// Read-only, so the control owns its parameters object. Callers change settings through
        /// that object, not by replacing it.
        /// </summary>
        IExportAsFixedFormatParams ExportFixedParams { get; }
        /// <summary>
        /// These setters have no getters. The host pushes layout in, and the control does not
        /// report it back.
        /// </summary>
        Point Location { set; }
        Int32 Height { set; }
        Int32 Width { set; }
        /// <summary>
        /// The type is object so any COM document can be passed in without tying this contract to
        /// one library.
        /// </summary>
        object ActiveDocument { set; }

        /// <summary>
        /// The parent is typed as object so both a .NET control and a COM window can be passed.
        /// </summary>
        void Show(object objParent);

        void OnOk();

    }

    /// <summary>
    /// This contract is .NET only and has no Guid. Only managed code can implement or call it.
    /// </summary>
    public interface IFIwCopyLink : IfiwForm
    {
        bool EnableAccessibility { get; set; }
        string LinkInfo { get; set; }
        int FormVisibleMinimumTime { get; set; }

        /// <summary>
        /// This overload takes an owner window and reports success through its result. The
        /// parameterless overload shows the form without an owner.
        /// </summary>
        bool ShowModelessForm(IWin32Window owner);
        void ShowModelessForm();
    }

    /// <summary>
    /// Implementers hold on to documents and the integrated application, so whoever creates one
    /// must dispose it.
    /// </summary>
    public interface IOleLinkFilesControl : IDisposable
    {
        IWIntegratedApplication IntegratedApplication { get; set; }
        IWDocument MainDocument { get; set; }
        string MainDocumentFullName { get; set; }
    }

    /// <summary>
    /// The Can* methods on the derived checks decide using the documents and options set here. Set
    /// these properties before calling them.
    /// </summary>
    public interface ISaveFileCheck
    {
        /// <summary>
        /// Set/Get IWDocument to be used for local doc test.
        /// </summary>
        IWDocument LocalDocument { get; set; }

        /// <summary>
        /// Set/Get IWDocument to be used for server doc test.
        /// </summary>
        IWDocument ServerDocument { get; set; }

        /// <summary>
        /// Set/Get the save disposition.
        /// </summary>
        IWEnumSaveDisposition SaveDisposition { get; set; }

        /// <summary>
        /// Set/Get ulockOption (the locking option to be used when saving the file back to the server).
        /// </summary>
        IWEnumFileLockOption LockOption { get; set; }

        /// <summary>
        /// Provides a reference to IWCommandStatus object to store the command execute status.
        /// </summary>
        IWCommandExecuteStatus CommandExecuteStatus { get; }

        /// <summary>
        /// Set/Get LocalFileModified property.
        /// </summary>
        bool? LocalFileModified { get; set; }

        /// <summary>
        /// Set/Get UIVisible property
        /// </summary>
        bool UIVisible { get; set; }
    }

    /// <summary>
    /// This adds the new-document rules on top of the shared local and server document inputs.
    /// </summary>
    public interface ISaveNewDocCheck : ISaveFileCheck
    {
        /// <summary>
        /// Get ShowBothVernNewDocButtons property
        /// </summary>
        bool ShowBothVernNewDocButtons { get; }

        /// <summary>
        /// Set/Get ShowSaveAsDialog property
        /// </summary>
        bool ShowSaveAsDialog { get; set; }

        /// <summary>
        /// Set LocalDocument, SaveDisposition and the other inputs first. The answer depends on
        /// them.
        /// </summary>
        bool CanSaveAsNewDoc();
    }

    /// <summary>
    /// This adds the new-version rules. Server, FileOperation and MailFileProperties are extra
    /// inputs.
    /// </summary>
    public interface ISaveNewVersionCheck : ISaveFileCheck
    {
        /// <summary>
        /// Set/Get IWDaldaTiaServer to be used for automatically providing server/database selection.
        /// If not set, the FIwSaveBackForm would select the server/database on its own. INV means "daldaTia Network Volumn"
        /// </summary>
        IWDaldaTiaServer Server { get; set; }

        /// <summary>
        /// Set/Get the file operation
        /// </summary>
        IWEnumAttemptFileOperation FileOperation { get; set; }

        /// <summary>
        /// Set/Get The WMailFileProperties object, to be set when doing save mail to INV.
        /// </summary>
        IWMailFileProperties MailFileProperties { get; set; }


        /// <summary>
        /// Get The NewVersionComment object. It may return empty string when no new version comment was supplied.
        /// </summary>
        string NewVersionComment { get; }

        /// <summary>
        /// Set/Get The ServerLatestVer property.
        /// </summary>
        IWDocument ServerLatestVer { get; set; }

        /// <summary>
        /// This reads the inputs above. Set ServerLatestVer when the server has a later version
        /// than LocalDocument.
        /// </summary>
        bool CanSaveAsNewVersion();
    }

    /// <summary>
    /// A ServerLatestVer property with the same name appears here and on ISaveNewVersionCheck. A
    /// class implementing both interfaces shares one implementation unless it uses explicit
    /// interface implementation.
    /// </summary>
    public interface ISaveReplaceOriginalCheck : ISaveFileCheck
    {
        /// <summary>
        /// Set/Get The ServerLatestVer property.
        /// </summary>
        IWDocument ServerLatestVer { get; set; }

        /// <summary>
        /// Check whether the save can be skipped before replacing the original; callers should not
        /// go on to replace it when skipping is allowed.
        /// </summary>
        bool CanSkipSave();

        bool CanReplaceOriginal();
    }

    public interface ISaveUnlockDocCheck : ISaveFileCheck
    {
        /// <summary>
        /// This decides only whether the lock may be released. It does not release it.
        /// </summary>
        bool CanUnlockDocument();
    }

    public interface IServerReachableRealStatus
    {
        /// <summary>
        /// The name says real status, which suggests a live check rather than a cached flag.
        /// Callers on the UI thread should allow for the time it takes.
        /// </summary>
        bool IsServerReachableRealStatus();
    }

    /// <summary>
    /// This drives the offline view. The Docs* dictionaries are data the view draws, and UpdateView
    /// redraws them.
    /// </summary>
    public interface ISyncOfflineControl
    {
        string ApplicationName { get; set; }

        IWOptions WOptions { get; set; }

        /// <summary>
        /// Documents are used as dictionary keys, so lookups depend on how implementers define
        /// Equals and GetHashCode. Two objects for the same server document may not match.
        /// </summary>
        Dictionary<IWDocument, IWDocument> DocsToday { get; set; }
        Dictionary<IWDocument, IWDocument> DocsThisWeek { get; set; }
        Dictionary<IWDocument, IWDocument> DocsLastWeek { get; set; }
        Dictionary<IWDocument, IWDocument> DocsOlder { get; set; }
        Dictionary<IWDocument, IWDocument> DocsInUse { get; set; }
        /// <summary>
        /// The conflict group maps each document to a string instead of a paired document.
        /// </summary>
        Dictionary<IWDocument, string> DocsHasConflict { get; set; }

        event SyncOfflineEventHandler SyncOfflineDocument;
        event SyncOfflineEventHandler DeleteOfflineDocument;
        event SyncOfflineEventHandler OpenOfflineDocument;
        event SyncOfflineEventHandler UnlockOfflineDocument;
        event EventHandler RefreshView;

        /// <summary>
        /// Reset clears the view state. UpdateView rebuilds it from the current dictionaries.
        /// </summary>
        void Reset();
        void UpdateView();

    }

    /// <summary>
    /// Items returns an array, so adding or removing children is done through AddItem and Remove,
    /// not through that array.
    /// </summary>
    public interface ITreeListViewItem
    {
        string Value { get; }
        string FullPath { get; }
        ITreeListViewItem Parent { get; }
        object Context { get; }
        ITreeListViewItem[] Items { get; }
        int Index { get; }

        /// <summary>
        /// Returns the new child, so the caller can nest further items under it. The context object
        /// goes back out through Context.
        /// </summary>
        ITreeListViewItem AddItem(string value, int imageindex, object context);
        void AddSubItem(string value);
        /// <summary>
        /// Sub-items are addressed by position. Removing one shifts the positions of those after
        /// it.
        /// </summary>
        void RemoveSubItem(int index);
        void Expand();
        void Clear();
        void Remove(ITreeListViewItem item);
        Font Font { get; set; }
    }

    /// <summary>
    /// The lower-case member names stay as they are because COM and serialized callers use these
    /// exact names.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("071EBD75-AC31-4564-A15B-3BFE46133DC6")]
    public interface IWACL
    {
        WSAccessRights access { get; set; }
        string access_level { get; set; }
        string id { get; set; }
        string name { get; set; }
        string sid { get; set; }
        string type { get; set; }

        /// <summary>
        /// This overload copies the given ACL into the current instance. The parameterless one
        /// returns a new copy.
        /// </summary>
        void Clone(IWACL acl);
        IWACL Clone();
    }

    /// <summary>
    /// IWACL entries are reachable by position and by id. Removing by index shifts the later
    /// entries.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("A0A785A5-2735-4F97-8177-F880ED8DE199")]
    public interface IWACLs : System.Collections.IEnumerable
    {
        void Clear();
        int Count { get; }
        /// <summary>
        /// COM exposes .NET overloads under decorated names. Distinct method names like ItemByIndex
        /// and ItemById keep both reachable by their own names.
        /// </summary>
        IWACL ItemByIndex(int index);
        IWACL ItemById(string id);
        void Add(IWACL acl);
        void AddRange(IWACLs acls);
        void RemoveById(string id);
        void RemoveByIndex(int index);
        /// <summary>
        /// Clone(IWACLs) fills this collection from another. Clone() returns a new collection.
        /// </summary>
        void Clone(IWACLs acls);
        IWACLs Clone();
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("A53287EC-4A28-405F-A73B-7DD3FAB64E7A")]
    public interface IWAdditionalProperties : System.Collections.IEnumerable
    {
        int Count { get; }
        IWAdditionalProperty ItemByName(string name);
        IWAdditionalProperty AddItem(string name, string value);
        void RemoveByName(string name);
        void Clear();

        /// <summary>
        /// This looks up a property by profile attribute id instead of by name. Both lookups read
        /// the same collection.
        /// </summary>
        IWAdditionalProperty ItemByAttributeID(WSProfileAttributeID attrID);
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("D5F31862-3707-438E-A635-D01113419AB7")]
    public interface IWAdditionalProperty
    {
        string Name { get; set; }
        string Value { get; set; }
    }

    /// <summary>
    /// RecurrenceInSeconds is in seconds. ShouldContinue is read-only, so a task ends its own
    /// recurrence.
    /// </summary>
    public interface IWAgentBackgroundRecurringTask : IWAgentBackgroundTask
    {
        int RecurrenceInSeconds { get; set; }
        bool ShouldContinue { get; }
    }

    /// <summary>
    /// The delay is in seconds before the single Execute call.
    /// </summary>
    public interface IWAgentBackgroundRunOnceTask : IWAgentBackgroundTask
    {
        int DelayInSeconds { get; set; }
    }

    /// <summary>
    /// Name identifies the task to the agent. Execute is the work done on each run.
    /// </summary>
    public interface IWAgentBackgroundTask
    {
        string Name { get; }

        void Execute();
    }

    public interface IWAppAuthInfo
    {
        /// <summary>
        /// The token is handed over as a plain string. Treat it as a credential and keep it out of
        /// logs.
        /// </summary>
        string Jwt { get; }
        IWAppAuthInfoSettings Settings { get; }
    }

    public interface IWAppAuthInfoSettings
    {
        string Domain { get; }
    }

    /// <summary>
    /// The date is a string here, not a DateTime. Callers must parse it themselves.
    /// </summary>
    public interface IWAppExtension
    {
        string Id { get; }
        string Name { get; }
        string LastFileUpdatedDate { get; }
        string PublisherOrganization { get; }
        string PublisherWebsite { get; }
        string LinksPackageHref { get; }
    }

    /// <summary>
    /// Every flag is read-only. These report what the server supports and are not toggled by the
    /// client.
    /// </summary>
    public interface IWAppFeature
    {
        bool AppStore { get; }
        bool EmailConversations { get; }
        bool EmailReply { get; }
        bool Forms { get; }
        bool GlobalUsers { get; }
        bool LinkSite { get; }
        bool Spm { get; }
        bool SubclassNormalization { get; }
        bool AppAuthInfo { get; }
        /// <summary>
        /// AppAuthInfo and AppAuthInfoV2 are separate flags. A server can report either one on its
        /// own.
        /// </summary>
        bool AppAuthInfoV2 { get; }
        bool MailboxSync { get; }
        bool DocumentBulkImportSupport { get; }
        bool CustomDomains { get; }
        bool IpAddressAuthorization { get; }
    }

    public interface IWAppSetting
    {
        /// <summary>
        /// EditDate is a DateTime with no time zone in the contract.
        /// </summary>
        DateTime EditDate { get; set; }
        string ID { get; set; }
        string Type { get; set; }
        string Value { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("CDC14BE9-F1B1-4703-8759-2AF6C620B7DF")]
    public interface IWAppType
    {
        string App_Extension { get; set; }
        bool Auto_Detect { get; set; }
        string Database { get; set; }
        string Description { get; set; }
        string DMS_Extension { get; set; }
        bool Hipaa { get; set; }
        string ID { get; set; }
        bool Indexable { get; set; }
    }

    /// <summary>
    /// Extension lookups and the helpers below all read the same set of app types.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("819AFA75-C843-4986-BAAC-22B128BCAFC9")]
    public interface IWAppTypes
    {
        IWAppType ItemByApp_Extension(string ext);
        IWAppType ItemByApp_ID(string ID);

        /// <summary>
        /// Returns the IWAppType(s) for multiple extension(s) that are separated by comma.
        /// If there are multiple extensions, each would be checked with case insensitive.
        /// E.g. For String "AAA,BBB" with its app_extension "AAA  BBB" , this function would return an IWAppType Array containing one element .
        /// </summary>
        /// <param name="commaSeparated">Can take following input: "AAA", "AAA,BBB", etc.</param>
        /// <returns></returns>
        IWAppType[] GetAppTypesByExtensions(string commaSeparated);

        /// <summary>
        /// Returns the IWAppType IDs for multiple extension(s) that are separated by comma.
        /// If there are multiple extensions, each would be checked with case insensitive.
        /// E.g. For String "AAA,BBB" with its app_extension "AAA  BBB" , this function would return a String "AAANB" .
        /// </summary>
        /// <param name="commaSeparated">Can take following input: "AAA", "AAA,BBB", etc.</param>
        /// <returns></returns>
        string GetCommaSeparatedTypeIDsByExtensions(string commaSeparated);

        /// <summary>
        /// This returns an array, so several app types can share one extension.
        /// GetAppTypesByExtensions takes a comma list instead.
        /// </summary>
        IWAppType[] FindAppTypesByExtension(string extension);
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("FC92D5B1-A749-4FFB-8062-FDA4D71A6750")]
    public interface IWApplication
    {
        /// <summary>
        /// Cancel is passed by ref, so the application can ask the caller to stop. Check it as well
        /// as the int result.
        /// </summary>
        int OpenDocument(string fileName, IWEnumAttemptFileOperation fileType, ref bool Cancel);
        bool RemoveFromFileMRU(string fileName);
    }

    public interface IWAutomationInspector
    {
        string InspectorName { get; }
        /// <summary>
        /// Call GetData only with a capability from this list.
        /// </summary>
        EnumAutomationInspectorCapability[] InspectorCapabilities { get; }
        string GetData(EnumAutomationInspectorCapability cap);
    }

    public interface IWBackstageCheckpointResult : IWFeatureCheckpointResult
    {
        /// <summary>
        /// This adds the objects returned by the backstage flow on top of the shared checkpoint
        /// result.
        /// </summary>
        IWObjects ReturnedObjects { get; }
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("B3808540-B549-4CA2-970A-150FA8468827")]
    public interface IWBaseFormProperties
    {
        /// <summary>
        /// Untyped ArrayList. Elements are cast when read, and a wrong element type fails only at
        /// that point.
        /// </summary>
        ArrayList Actions { get; set; }
        String Caption { get; set; }
        IWEnumObjectSelectionType SelectableWObjectType { get; set; }
        IWEnumSelectionType SelectionType { get; set; }
        bool ShowServerList { get; set; }
        string StartingLocation { get; set; }
        IWObject StartObject { get; set; }
        bool UIMode { get; set; }
    }

    public interface IWBaseSaveFormProperties : IWBaseFormProperties
    {
        String Comments { get; set; }
        ArrayList SaveTypeFilters { get; set; }
        int TypeFilterIndex { get; set; }

        /// <summary>
        /// Set/Get the document profile prior to applying any templates during the save process
        /// </summary>
        IWDocument PreSaveDocProfile { get; set; }

        /// <summary>
        /// Set/Get the Folder Type to be saved
        /// </summary>
        string FolderType { get; set; }
    }

    /// <summary>
    /// FormProperties gives the whole set. The write-only setters below change single values.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("A2F99B0C-5D35-423E-A5E9-AD03B00419D0")]
    public interface IWBrowseUI : IWRequestServer
    {
        IWBaseFormProperties FormProperties { get; set; }
        IWEnumObjectSelectionType SelectableWObjectType { set; }
        bool ShowServerList { set; }
        /// <summary>
        /// The owner window handle is passed as object so COM callers can hand in a raw handle.
        /// </summary>
        object ActiveWindowHWnd { set; }

        /// <summary>
        /// Read this after the form closes to get the user's selection.
        /// </summary>
        IWFormReturnResults FormReturnResults { get; }
    }

    /// <summary>
    /// This wraps a browser control, so dispose it to release the native browser.
    /// </summary>
    public interface IWBrowserControl : IDisposable
    {
        string DocumentHtml { get; set; }
        string InputParameters { get; set; }
        string OutputParameters { get; set; }
        /// <summary>
        /// Turning this on changes how keyboard focus reaches the page.
        /// </summary>
        bool PatchKeyboardFocus { get; set; }
        Uri Url { get; }
        bool Visible { get; set; }
        int ZoomFactor { get; set; }

        /// <summary>
        /// Health and auth events such as OnUnauthorized and OnSwitchServer tell the host to react.
        /// The control does not act on them itself.
        /// </summary>
        event EventHandler CloseRequestHandler;
        event WebBrowserDocumentCompletedEventHandler DocumentCompleted;
        event WebBrowserNavigatedEventHandler Navigated;
        event WebBrowserNavigatingEventHandler Navigating;
        event EventHandler OnFalseAlarm;
        event EventHandler<string> OnInternalError;
        event EventHandler OnRequestRefresh;
        event EventHandler OnSwitchServer;
        event EventHandler OnUnauthorized;
        event PreviewKeyDownEventHandler PreviewKeyDown;
        event EventHandler WorkWebLoadingCompleted;

        /// <summary>
        /// The control adds itself to a parent collection. Pair each call with RemoveFromControls
        /// before disposing so the parent keeps no reference to it.
        /// </summary>
        void AddToControls(Control.ControlCollection controls);

        void AllowBrowserDebugging();

        void CleanupWebPage();

        void ClearBrowserCache();

        /// <summary>
        /// The method name is spelled as shown. Renaming it breaks every implementer and caller.
        /// </summary>
        void EanbleHealthChecking(EBrowserHealthCheckingLevel level);

        /// <summary>
        /// Hook and Unhook come as a pair. Call Unhook before disposing.
        /// </summary>
        void Hook();

        void InvokeScript(string scriptName);

        void InvokeScript(string scriptName, string param);

        void Navigate(string url);

        /// <summary>
        /// Call this when the parent form closes, so the control can drop its references before the
        /// parent goes away.
        /// </summary>
        void OnParentClosed();

        void ReloadInputParameters();

        void RemoveContainingControlReference();

        void RemoveFromControls(Control.ControlCollection controls);

        void Refresh(string url);

        void ResetScripting();

        /// <summary>
        /// Returns whether the token was accepted for that base URL. Check it before navigating.
        /// </summary>
        bool SetAuthToken(string baseUrl, object token);

        void SetCookie(string baseUrl, string name, string value);

        /// <summary>
        /// This sets one input value by id. ReloadInputParameters pushes the values to the page.
        /// </summary>
        void SetInputParameters(string id, string value);

        void Stop();

        void Unhook();
    }

    /// <summary>
    /// Browsers are checked out and either returned or disposed. Each checkout must end in exactly
    /// one of ReturnBrowser or DisposeCheckedoutBrowser.
    /// </summary>
    public interface IWBrowserPreloader : IDisposable
    {
        IWPreloadedBrowserCheckout CheckoutBrowser(string url, object token);

        /// <summary>
        /// Returning passes back the final URL and token so the preloader can reuse the browser. A
        /// false result means it was not taken back.
        /// </summary>
        bool ReturnBrowser(IWPreloadedBrowserCheckout browserCheckout, string navigatedUrl, object updatedToken);

        void DisposeCheckedoutBrowser(IWPreloadedBrowserCheckout browserCheckout);

        /// <summary>
        /// Load must run for a server before CheckoutBrowser can hand out a preloaded browser.
        /// </summary>
        void Load(IWDaldaTiaServer server);

        void Reset();

        /// <summary>
        /// The string argument identifies which preload has finished.
        /// </summary>
        event EventHandler<string> PreloadingComplete;
    }

    public interface IWBrowserPreloaders : IDisposable
    {
        /// <summary>
        /// Each preloader type is switched on and off separately. GetPreloader takes the same type
        /// value.
        /// </summary>
        void EnablePreloading(EBrowserPreloaderTypes t);

        void DisablePreloading(EBrowserPreloaderTypes t);

        IWBrowserPreloader GetPreloader(EBrowserPreloaderTypes t);

        void Load(IWDaldaTiaServer server, EBrowserPreloaderTypes t);
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("2B2A0528-BF08-4F3D-A759-DAC32B2550CD")]
    public interface IWCaptionInfo
    {
        string database { get; set; }
        string id { get; set; }
        string label { get; set; }
        /// <summary>
        /// The locale is a numeric locale id and is kept as Int32 for COM.
        /// </summary>
        Int32 locale { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("AC3A66CF-9271-4DC3-B997-5692AFCB4204")]
    public interface IWCaptionInfos : System.Collections.IEnumerable
    {
        IWCaptionInfo ItemByID(string id);
        IWCaptionInfo ItemByID(IWEnumCaptionID id);
        IWCaptionInfo Item(int index);
        int Count { get; }
        void AddItem(IWCaptionInfo capInfo);
        /// <summary>
        /// COM exposes this overload and the IWEnumCaptionID one under decorated names. The default
        /// caption is used when the id has no label. Optional defaults are compiled into callers,
        /// so changing them needs callers to be rebuilt.
        /// </summary>
        string GetLabelByID(string id, string defaultCaption = null);
        string GetLabelByID(IWEnumCaptionID id, string defaultCaption = null);
        void Clear();
    }

    /// <summary>
    /// PortalActivated and PortalDeactivated mark state changes. IsPortalActivated gives the
    /// current state.
    /// </summary>
    public interface IWCaptivePortalProbe : IDisposable
    {
        event EventHandler PortalActivated;

        event EventHandler PortalDeactivated;

        /// <summary>
        /// This runs asynchronously, so the result arrives later through the events, not through
        /// the call.
        /// </summary>
        void CheckNowAsync();

        void StartDeactivationMonitor();

        bool IsPortalActivated { get; }

        IWOptions WOptions { set; }
    }

    /// <summary>
    /// The snake_case names stay as they are for COM and serialized callers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("D60C7C16-4072-49BB-8855-0DEAAA07A6BF")]
    public interface IWCheckoutInfo
    {
        string alias { get; set; }
        string id { get; set; }
        string app_name { get; set; }
        string author { get; set; }
        string checkout_comment { get; set; }
        /// <summary>
        /// The dates carry no time zone in the contract.
        /// </summary>
        DateTime checkout_date { get; set; }
        string checkout_description { get; set; }
        DateTime checkout_due_date { get; set; }
        string checkout_location { get; set; }
        string checkout_path { get; set; }
        string checkout_portable { get; set; }
        string database { get; set; }
        /// <summary>
        /// document_number and version are 64-bit.
        /// </summary>
        long document_number { get; set; }
        long version { get; set; }
        string in_use_by { get; set; }
        string in_use_by_description { get; set; }
    }

    public interface IWClientEnvironment
    {
        String ApplicationName { get; }
        String ApplicationVersion { get; }
        String ClientName { get; }
        String ClientVersion { get; }
        String WindowsVersion { get; }
        String WindowsUserName { get; }
        String WindowsUserDomainName { get; }
        String WindowsMachineName { get; }
        String DeviceName { get; }
        String ProductName { get; }
        String CustomerId { get; }
        String CustomerType { get; }
        String ServerVersion { get; }

        /// <summary>
        /// Obtain new IWClientEnvironment object, the original one doesn't change
        /// </summary>
        /// <param name="url"></param>
        /// <param name="jsonApiData"></param>
        /// <returns></returns>
        IWClientEnvironment AddServerDetails(String url, String jsonApiData);

        /// <summary>
        /// This follows AddServerDetails in returning an environment for the named process. Use the
        /// returned object.
        /// </summary>
        IWClientEnvironment ReplaceApplicationDetails(String procName);
    }

    public interface IWCmdException
    {
        void CheckWebException(WebException e);
        void CheckWebException(WebException e, string userMessage, bool showMessage = true);
        /// <summary>
        /// callbackStatus is passed by ref so the exception handling can change the status the
        /// command reports.
        /// </summary>
        void CheckWebException(WebException e, ref IWEnumCallbackStatusType callbackStatus, string userMessage = null, bool showMessage = true);
        void CheckCommonException(Exception e);
        void CheckCommonException(Exception e, string userMessage, bool showMessage = true);
        string GetErrorMessage(string json);
    }

    /// <summary>
    /// IWCommand inherits IWCmdException, so every command carries the web and common exception
    /// helpers. COM exposes their overloads under decorated names.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("EE3E5F1E-4847-46BB-B55F-F59B6D0D6431")]
    public interface IWCommand : IWCmdException
    {
        String Name { get; set; }

        String Description { get; set; }

        IWCommandType CommandType { get; set; }

        /// <summary>
        /// Status holds IWCommandStatus bits as ulong, the same underlying type as that enum, so
        /// casting loses nothing.
        /// </summary>
        ulong Status { get; set; }

        bool Visible { get; } // per VSCommandStatus

        bool Enabled { get; } // per VSCommandStatus

        string MenuText { get; set; }

        string KeyTip { get; set; }

        string Label { get; set; }

        string Screentip { get; set; }

        string Supertip { get; set; }

        /// <summary>
        /// This property type should really be Image, however for COM object OCX peoples, image is not supported
        /// </summary>
        Object Icon { get; set; }

        /// <summary>
        /// This property type should really be Image, however for COM object OCX peoples, image is not supported
        /// </summary>
        Object Picture { get; set; }

        IWEnumImageSize iMageSize { get; set; }

        String HelpFile { get; set; }

        string HelpID { get; set; }

        /// <summary>
        /// used by command management engine only. Enumerable collection of context items.
        /// </summary>
        IWContextItems ContextItems { get; set; }

        /// <summary>
        /// used to contain sub menu
        /// </summary>
        IWCommands SubCommands { get; set; }

        bool IsUIVisible { get; set; }

        IWEnumSelectionType SelectionType { get; set; } // Indicate single or multiple selection

        Object Tag { get; set; }

        IWOptions Options { get; set; }

        System.Collections.ArrayList AcceptedContextItems { get; } // A list of string object names of context items that are REQUIRED to do Update/Execute

        System.Collections.ArrayList ReturnedContextItems { get; } // A list of string object names of context items that are RETURNED from Update/Execute

        IWCommandExecuteStatus CommandExecuteStatus { get; set; } // Track whether commmand has been executed or cancelled by user.

        /// <summary>
        /// Initialize takes the context before Update and Execute. AcceptedContextItems lists what
        /// it must contain.
        /// </summary>
        long Initialize(IWContextItems context); // Initialize command

        /// <summary>
        /// Returns IWCommandStatus bits as ulong.
        /// </summary>
        ulong Update(); // Update this command's status

        long Execute(); // Execute the command

        void Clear();

        event OnInitUICallbackHandler OnInitializeUI;

        event PreExecuteCallbackHandler PreExecute;

        event ExecuteSucceededCallbackHandler ExecuteSucceeded;

        event ExecuteFailedCallbackHandler ExecuteFailed;

        event OnObjectsSelectedHandler OnObjectsSelected;

        event EventHandler OnCancel;

        event EventHandler OnRefresh;

        //Backward and forward compatilibility
        void Fire_OnInitilizeUI(ref object objUI, ref IWEnumCallbackStatusType callbackStatus);
        /// <summary>
        /// These Fire_* methods let COM callers, who cannot use the .NET events, raise the same
        /// notifications. callbackStatus is passed by ref so a handler can change the outcome.
        /// </summary>
        void Fire_PreExecute(ref object objUI, ref IWEnumCallbackStatusType callbackStatus);
        void Fire_ExecuteSucceeded(ref IWEnumCallbackStatusType callbackStatus);
        void Fire_ExecuteSucceeded(ref object objUI, ref IWEnumCallbackStatusType callbackStatus);
        /// <summary>
        /// These overloads differ only in their out parameter. COM sees them under decorated names,
        /// so add new ones at the end.
        /// </summary>
        void Fire_ExecuteSucceeded(ref object objUI, ref IWEnumCallbackStatusType callbackStatus, out IWCommand cmd);
        void Fire_ExecuteSucceeded(ref object objUI, ref IWEnumCallbackStatusType callbackStatus, out System.Collections.ArrayList cmdList);
        void Fire_ExecuteSucceeded(ref object objUI, ref IWEnumCallbackStatusType callbackStatus, out string taskConfigFile);
        void Fire_ExecuteFailed(Exception e, ref object objUI, ref IWEnumCallbackStatusType callbackStatus);
        void Fire_OnObjectsSelected(ref object objUI, ref System.Collections.ArrayList objSelections, ref IWEnumCallbackStatusType callbackStatus);
        /// <summary>
        /// The second form passes IWObjects instead of an untyped ArrayList. The two forms carry
        /// the same meaning.
        /// </summary>
        void Fire_OnObjectsSelected2(ref object objUI, ref IWObjects objSelections, ref IWEnumCallbackStatusType callbackStatus);
        void Fire_OnCancel();
        void Fire_OnRefresh();
    }

    /// <summary>
    /// This interface defines the properties/methods of a CommandMgr.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("BC208DBB-38B0-4389-BEE2-5FB4A16DE067")]
    public interface IWCommandMgr
    {
        /// <summary>
        /// Return a collection of toplevel commands
        /// </summary>
        IWCommands Commands { get; }

        /// <summary>
        /// The shared context that commands get through Initialize.
        /// </summary>
        IWContextItems Context { get; }

        /// <summary>
        /// Loads its Commands property by reading the specified COM dll (ex: DaldaTiaDMS.appEMail2.dll)
        /// </summary>
        void Load(Object Source);

        /// <summary>
        /// Update individual command items one at a time
        /// </summary>
        void Update();
    }

    /// <summary>
    /// This enum defines the bits that are set upon executing WCommand.Update() method.
    /// Inactive means EVERGREEN only.
    /// Disabled means NOT EVERGREEN. Similar to legacy "greyed out".
    /// Strictly following redmond guideline --- here is an excerpt from designguide.doc
    /// ***********************************************
    /// Such a (disabled) command provides direct feedback to the user about the current state of the program--it doesn't 
    /// give the capability to perform some operation. In contrast, an inactive command helps communicate how to use the 
    /// product but does not provide any direct program state feedback. If we set a command to inactive, the Redmond bots 
    /// automatically create a test bug because inactive is used only for commands that should always be on. 
    /// A command should be set to inactive only when that is the command's real intention.
    /// **********************************************************************************
    /// </summary>
    /// 
    [Flags]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum IWCommandStatus : ulong
    {
        /// <summary>
        /// iwActiveCommand is 0, so testing it with &amp; or HasFlag is always true. Check that no
        /// bits are set instead.
        /// </summary>
        iwActiveCommand = 0,
        /// <summary>
        /// Grayed and Disabled are separate bits. Either one makes the command not enabled, so test
        /// both.
        /// </summary>
        iwGrayedCommand = 0x00000001,               // NOT IWCommandStatus.Enabled
        iwDisabledCommand = 0x00000002,             // NOT IWCommandStatus.Enabled
        iwCheckedCommand = 0x00000004,
        iwUnCheckedCommand = 0x00000008,
        iwRadioCheckedCommand = 0x00000010,         // Similar to option (aka radio) button
        iwDefaultCommand = 0x00000020,              // Single READ ONLY flag
        /// <summary>
        /// Inactive and Hidden are separate bits. Either one hides the command.
        /// </summary>
        iwInactiveCommand = 0x00000040,             // NOT IWCommandStatus.Visible
        iwHiddenCommand = 0x00000080,               // NOT IWCommandStatus.Visible
        iwStatusUnknownCommand = 0x00000100,

        //Combined flags. Programmer should NOT use these flags when doing bit comparison.
        iwActiveCheckedCommand = iwCheckedCommand,
        /// <summary>
        /// iwActiveHiddenCommand has the same value as iwHiddenCommand, 0x80. The Active aliases
        /// add no bits because active is 0.
        /// </summary>
        iwActiveHiddenCommand = iwHiddenCommand,
        iwActiveRadioCheckedCommand = iwRadioCheckedCommand,
        /// <summary>
        /// This equals iwDefaultCommand, 0x20, because active is 0.
        /// </summary>
        iwDefaultActiveCommand = iwActiveCommand | iwDefaultCommand,
        iwDefaultActiveCheckedCommand = iwActiveCheckedCommand | iwDefaultCommand,
        iwDefaultActiveRadioCheckedCommand = iwActiveRadioCheckedCommand | iwDefaultCommand,
        iwInactiveCheckedCommand = iwInactiveCommand | iwCheckedCommand,
        /// <summary>
        /// This is iwInactiveCommand | iwGrayedCommand, 0x40 | 0x01 = 0x41.
        /// </summary>
        iwInactiveGrayedCommand = iwInactiveCommand | iwGrayedCommand,
        iwInactiveHiddenCommand = iwInactiveCommand | iwHiddenCommand,
        iwInactiveUnCheckedCommand = iwInactiveCommand | iwUnCheckedCommand
    };

    /// <summary>
    /// This executes status is used internally and/or externally. 
    /// Command.CommandExecuteStatus reflects the current status. CommandMgr.Update may update it to indicate what really happens.
    /// This should be reset to iwUnknown before calling CommandMgr.Update. The other DCommandMgr.Update creaates new status and 
    /// assign to Command.CommandExecuteStatus. This is internally called only.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum IWCommandExecuteStatus
    {
        /// <summary>
        /// These numbers are explicit and seen by COM. Keep the existing values and add new ones
        /// after 8.
        /// </summary>
        iwUnknown = 0, // UI did not call that command or set to have been called before Execute
        iwAccepted = 1,  // The command execution was accepted by the handling pocess
        iwMissingContent = 2,  // A required context item is missing
        iwNotConnected = 3,  // An internet connection or work server connection error occured.
        iwNotSupportedEnvironment = 4,  // The command does not support Explorer view or ID/VD environment
        iwProcessing = 5,  // The command is currently processing (e.g. FIwFileTransferForm)
        iwSucceeded = 6,
        iwFailed = 7,  // eventually failed after the command has finished
        iwCanceled = 8,  // The operation was cancled by user
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        Aborted = iwCanceled,
        COMMANDEXECUTESTATUS_SUCCESSFULLY_COMPLETED = iwSucceeded,
        COMMAND_RUN_CANCELED = iwCanceled,
        COMMAND_RUN_DISCONNECTED = iwNotConnected,
        COMMAND_RUN_ERROR = iwFailed,
        COMMAND_RUN_INTERNAL_ERROR = iwFailed,
        COMMAND_RUN_NORMAL = iwSucceeded,
        COMMAND_RUN_WORK_COMPLETED = iwSucceeded,
        COMMAND_RUN_WORK_STARTED = iwProcessing,
        Canceled = iwCanceled,
        Cancelled = iwCanceled,
        CancelledByUser = iwCanceled,
        CommandExecute_EXECUTE_CANCELED = iwCanceled,
        CommandExecute_SUCCESS = iwSucceeded,
        Completed = iwSucceeded,
        EXEC_COMPLETE = iwSucceeded,
        EXEC_DEFAULT = iwUnknown,
        EXEC_DISABLED = iwFailed,
        EXEC_ERROR = iwFailed,
        EXEC_NOT_COMPLETE = iwFailed,
        EXEC_NOT_SUPPORTED = iwNotSupportedEnvironment,
        EXEC_PRE_OPEN = iwAccepted,
        Error = iwFailed,
        ExecuteError = iwFailed,
        ExecuteFailed = iwFailed,
        ExecuteSucceeded = iwSucceeded,
        Failed = iwFailed,
        IWCBackToPreviousCommand = 9,
        IWCExecuteFailed = iwFailed,
        IWCExecuteIncomplete = iwFailed,
        IWCExecuteIncompleteSwitchModeAndRetry = iwFailed,
        IWCExecuteNotSupported = iwNotSupportedEnvironment,
        IWCExecuteSucceeded = iwSucceeded,
        IWCMD_STATUS_FAIL = iwFailed,
        IWCMD_STATUS_INVALID_SELECTION = iwMissingContent,
        IWCMD_STATUS_NOT_ENABLED = iwFailed,
        IWCMD_STATUS_SUCCESS = iwSucceeded,
        IWCOMMANDEXECUTESTATUS_SUCCEEDED = iwSucceeded,
        IWCmdFailureCancel = iwCanceled,
        IWCmdFailureExceptionOccurred = iwFailed,
        IWCmdFailurePluginCouldNotMatchToRecentCall = iwFailed,
        IWCmdSuccess = iwSucceeded,
        IWCommandExecuteCanceled = iwCanceled,
        IWCommandExecuteError = iwFailed,
        IWCommandExecuteNone = iwUnknown,
        IWCommandExecuteStatusCancelled = iwCanceled,
        IWCommandExecuteStatusCompletedWithUIRefresh = iwSucceeded,
        IWCommandExecuteStatusCompletedWithoutUIRefresh = iwSucceeded,
        IWCommandExecuteStatusFailed = iwFailed,
        IWCommandExecuteStatusNotSupported = iwNotSupportedEnvironment,
        IWCommandExecuteSuccessful = iwSucceeded,
        IWCommandStatus_CancelPressed = iwCanceled,
        IWCommandStatus_Failure = iwFailed,
        IWCommandStatus_NotStarted = iwUnknown,
        IWCommandStatus_PreConditionFailed = iwMissingContent,
        IWCommandStatus_ServerOffline = iwNotConnected,
        IWCommandStatus_Success = iwSucceeded,
        IWEnumStatusCanceled = iwCanceled,
        IWEnumStatusExecuting = iwProcessing,
        IWEnumStatusFailed = iwFailed,
        IWEnumStatusInvalidContext = iwMissingContent,
        IWEnumStatusPreExecute = iwAccepted,
        IWEnumStatusServerUnavailable = iwNotConnected,
        IWEnumStatusSuccessWithTask = iwSucceeded,
        IWEnumStatusUnableToExecute = iwFailed,
        IWExtensionCmdExecCancelled = iwCanceled,
        IWExtensionCmdExecFailed = iwFailed,
        IWExtensionCmdExecNotSupportedInHostApp = iwNotSupportedEnvironment,
        IWExtensionCmdExecSuccessful = iwSucceeded,
        IWExtensionCmdExecSuccessfulExtnedTasks = iwSucceeded,
        IWExtensionCmdExecWorkspacesNotRegistered = 10,
        IWExtensionCmdInit = iwUnknown,
        IWExtensionCmdUITiemout = iwFailed,
        IW_CMD_CANCEL = iwCanceled,
        IW_CMD_EXECUTE_ERROR = iwFailed,
        IW_CMD_SERVLIB_SUCCESS = iwSucceeded,
        IW_CMD_SRVRLHOOK_FEATURE_OFF = iwNotSupportedEnvironment,
        IW_CMD_SRVRLIB_UNKNOWN_ERROR = iwFailed,
        IW_CMD_SUCCEED = iwSucceeded,
        IW_CMD_SUCCESS = iwSucceeded,
        IW_COMMAND_EXECUTE_CANCEL = iwCanceled,
        IW_COMMAND_EXECUTE_ERROR = iwFailed,
        IW_COMMAND_EXECUTE_FAILED = iwFailed,
        IW_COMMAND_EXECUTE_NOOP_SUCCESS = iwSucceeded,
        IW_COMMAND_EXECUTE_PREEXECUTE = iwAccepted,
        IW_COMMAND_EXECUTE_PREUI = iwAccepted,
        IW_COMMAND_EXECUTE_STATUS_ABORTED = iwCanceled,
        IW_COMMAND_EXECUTE_STATUS_COMPLETED = iwSucceeded,
        IW_COMMAND_EXECUTE_STATUS_STARTED = iwProcessing,
        IW_COMMAND_EXECUTE_SUCCESS = iwSucceeded,
        IW_EN_CANCEL_EDIT = iwCanceled,
        IW_STATUS_COMMAND_EXECUTE_CANCEL = iwCanceled,
        IW_STATUS_COMMAND_EXECUTE_FAILED = iwFailed,
        IW_STATUS_COMMAND_EXECUTE_SUCCESSFUL = iwSucceeded,
        IW_STATUS_COMMAND_NOT_SUPPORTED = iwNotSupportedEnvironment,
        InitializeFailed = iwFailed,
        Normal = iwSucceeded,
        NotCompleted = iwFailed,
        NotConnected = iwNotConnected,
        NotMet = iwMissingContent,
        NotSupported = iwNotSupportedEnvironment,
        PreConditionNotMet = iwMissingContent,
        Success = iwSucceeded,
        ToBeExecuted = iwAccepted,
        Unknown = iwUnknown,
        WICommandExecuteStatusCommandCancel = iwCanceled,
        WICommandExecuteStatusCommandExecuteComplete = iwSucceeded,
        WICommandExecuteStatusCommandExecuteFailed = iwFailed,
        WICommandExecuteStatusUnknown = iwUnknown,
        eCanceled = iwCanceled,
        eErrorEntryLocked = iwFailed,
        eIWCommandExecuteStatusComplete = iwSucceeded,
        eIWCommandExecuteStatusDesignated = iwAccepted,
        eIWCommandExecuteStatusError = iwFailed,
        eIWCommandExecuteStatusInProcess = iwProcessing,
        eIWCommandExecuteStatusUndesignated = iwUnknown,
        eIWCommandExecuteStatusUserCanceled = iwCanceled,
        eOK = iwSucceeded,
        eOpenExistingFile = 11,
        eSessionExpired = iwNotConnected,
        ecmAbortAutoCheckin = iwCanceled,
        ecmAbortCommand = iwCanceled,
        ecmError = iwFailed,
        ecmFailed = iwFailed,
        ecmdRedrawMessages = 12,
        iWCommandStatusCancel = iwCanceled,
        iWCommandStatusFailed = iwFailed,
        iWCommandStatusFailedServerNA = iwNotConnected,
        iWCommandStatusSuccess = iwSucceeded,
        iwCmdExecuteStatusClosePaneOnSucceeded = iwSucceeded,
        iwCommandError = iwFailed,
        iwCommandExecAborted = iwCanceled,
        iwCommandExecCancelled = iwCanceled,
        iwCommandExecFail = iwFailed,
        iwCommandExecInProgress = iwProcessing,
        iwCommandExecNone = iwUnknown,
        iwCommandExecRunOtherCommand = 13,
        iwCommandExecSucceeded = iwSucceeded,
        iwCommandExecUIInitialized = iwUnknown,
        iwCommandNone = iwUnknown,
        iwError = iwFailed,
        iwNotActivated = iwNotSupportedEnvironment,
        iwPending = iwProcessing,
        iwesAborted = iwCanceled,
        iwesBusy = iwProcessing,
        iwesCancel = iwCanceled,
        iwesFailed = iwFailed,
        iwesFailedNoQuit = iwFailed,
        iwesSucceeded = iwSucceeded,
        kCmdExeStatusFail = iwFailed,
        kCmdExeStatusFailCanceled = iwCanceled,
        kCmdExeStatusFailExceptionOccurred = iwFailed,
        kCmdExeStatusFailNotApplicable = iwNotSupportedEnvironment,
        kCmdExeStatusFailSaveFirst = iwFailed,
        kCmdExeStatusSuccess = iwSucceeded,
        kExecutionStatusError = iwFailed,
        kExecutionStatusRetry = 14,
        wEnumCommandExecutionAborted = iwCanceled,
        wEnumCommandExecutionAlreadySaved = 15,
        wEnumCommandExecutionFailed = iwFailed,
        wEnumCommandExecutionInProgress = iwProcessing,
        wEnumCommandExecutionNotStarted = iwUnknown,
        wEnumCommandExecutionUserAborted = iwCanceled,
        imEXECUTECANCELLED = iwCanceled,
        EWCESUCCESS = iwSucceeded,
        EWCEFAILED = iwFailed,
        EWCESTOP = iwCanceled,
    }

    /// <summary>
    /// This enum defines the command type
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum IWCommandType : int
    {
        /// <summary>
        /// These numbers are explicit and seen by COM. Keep them fixed and add new types after 9.
        /// </summary>
        iwUnknownCommand = 0,       // Unknown command
        iwNullCommand = 1,          // Null Command  : a place holder?
        iwStandardCommand = 2,      // Standard Command. It is displayed same as iwButton in that it does not have any children
        iwSeparatorCommand = 3,     // Separator Command
        iwSubmenuCommand = 4,       // Submenu command
        iwGroupCommand = 5,         // collection of other commands - Currently it is not displayed.
        iwButtonCommand = 6,        // Similar to iwCommand except this type has additional Label property to display on screen
        iwRibbonGroupCommand = 7,   // This Group command is displayed on a Ribbon Tab
        iwRibbonTabCommand = 8,     // This Tab command shows up on Ribbon (or Tabbed Dialog Box)
        iwRibbonDropdownCommand = 9,     // This ia a Ribbon Drop Down command.
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        IWCOMMANDTYPE_ACTION = iwStandardCommand,
        IWClient = 10,
        IWCmdTypeApplication = 11,
        IWCommandTypeExtension = 12,
        IWCommandTypeSecondaryTask = 13,
        IWEnumProgIDCommand = 14,
        IWSecondLevel = iwSubmenuCommand,
        IW_CMD_DIALOG = 15,
        IW_CMD_TYPE_ADDIN = 16,
        IW_CMD_TYPE_INSTRDOC = 17,
        Trigger = 18,
        WIN32_COMMAND = 19,
        clientCmd = 20,
        eIWCommandTypeLocal = 21,
        ecmDocumentCommand = 22,
        ecmdService = 23,
        iwCmdTypeRibbonPrimary = iwRibbonTabCommand,
        iwContactSheet = 24,
        iwMenu = iwSubmenuCommand,
        iwSeparator = iwSeparatorCommand,
        iwctCustom = 25,
        kCommandTypeContextMenu = 26,
        iwPopup = iwSubmenuCommand,
        EWCT_DYNAMIC_MENU_COMMAND_PROVIDER = 27,
        zzPlugInCommand = 28,
    };

    [System.Runtime.InteropServices.ComVisible(true), Guid("8BDC3FD0-8EB2-4FB1-9EA9-8A17C788F1E5")]
    public interface IWCommands : System.Collections.IEnumerable
    {
        /// <summary>
        /// Count is long but ItemByIndex takes an int, so cast it when looping.
        /// </summary>
        long Count { get; }

        IWCommand ItemByIndex(int index);

        IWCommand ItemByName(string name);

        bool IsReadOnly { get; set; }

        /// <summary>
        /// addBefore names an existing command. The default null places the new one without naming
        /// a neighbour. The result reports whether it was added.
        /// </summary>
        bool Add(IWCommand command, string addBefore = null);

        bool Remove(object element);

        bool RemoveByName(string name);
    }

    public interface IWConfigDownload
    {
        void ExecuteDownload(IWConfigFileInfos fileInfos);
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("5590D93C-63CB-4292-8640-85BC3EECFD26")]
    public interface IWConfigFileInfo
    {
        string content { get; set; }
        string filename { get; set; }
        string type { get; set; }
        string uri { get; set; }
        string extension { get; set; }
        DateTime last_modified { get; set; }
        string category { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("11B41F1A-C581-4786-8B1E-F684616F590A")]
    public interface IWConfigFileInfos : System.Collections.IEnumerable
    {
        /// <summary>
        /// Lookup by id, though IWConfigFileInfo has no id property. The implementer decides what
        /// the id matches.
        /// </summary>
        IWConfigFileInfo ItemByID(string id);
        IWConfigFileInfo Item(int index);
        int Count { get; }
        void AddItem(IWConfigFileInfo doc);
        void AppendWObjects(IWConfigFileInfos colObjects);
        void Clear();
        /// <summary>
        /// This returns a new filtered collection.
        /// </summary>
        IWConfigFileInfos FilterByCategory(ConfigFileCategory type);
    }

    /// <summary>
    /// This interface defines the properties/methods of a ConfigMgr.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("E4014877-E900-4467-9648-951BA61782F5")]
    public interface IWConfigMgr
    {
        string ApplicationName { get; set; }
        /// <summary>
        /// There are two overloads, for an XmlDocument and for a file name. COM exposes the second
        /// under a decorated name.
        /// </summary>
        void RetrieveConfigInformation(XmlDocument configDocument);
        void RetrieveConfigInformation(string filename);
        IWProductInfo GetProductInfo();
        IWOptions GetWSOptions();
        IWEvents GetWSEvents();
    }

    /// <summary>
    /// This interface defines the properties/methods of a Connector.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true), Guid("DA46C214-8D9B-4DD0-A091-D74107A023D7")]
    public interface IWConnector
    {
        string Url { get; set; }
        string RestUrl { get; set; }
        string RestHostUrl { get; }
        string CustomerRestEndPoint { get; set; }
        /// <summary>
        /// The token is object so different token types can be carried. TokenExpiry and
        /// IsTokenExpired describe it.
        /// </summary>
        object Token { get; set; }
        DateTime TokenExpiry { get; set; }
        bool IsTokenExpired { get; }

        /// <summary>
        /// Raised when Url changes, so holders of derived URLs can refresh them.
        /// </summary>
        event EventHandler OnURLChanged;
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("8C8A9047-4B8D-42D0-8F41-942971D26838")]
    public interface IWContextItem
    {
        String Name { get; set; }

        Object Object { get; set; }

        IWEnumCacheOption EnumCachingOption { get; set; }

        /// <summary>
        /// The key groups protected items. The *Protected* methods on IWContextItems take the same
        /// key.
        /// </summary>
        string Key { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("78352D49-E5E0-408D-AF7A-3D3DED9B0B1B")]
    public interface IWContextItems : System.Collections.IEnumerable
    {
        /// <summary>
        /// Gets and returns the IWContextItem at the specified index. An ArgumentOutOfRange exception is thrown if the index is not valid.
        /// </summary>
        IWContextItem ItemByIndex(int index);

        /// <summary>
        /// Gets and returns the IWContextItem for the specified Key and index. An ArgumentOutOfRange exception is thrown if the index is not valid.
        /// </summary>
        IWContextItem ItemByIndex(string key, int index);

        /// <summary>
        /// Gets and returns the IWContextItem with the specified name. 
        /// If there are multiple items with this name an ArgumentOutOfRange is thrown. 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IWContextItem ItemByName(string name);

        /// <summary>
        /// Gets and returns the IWContextItem with the specified key and name. 
        /// If there are multiple items with this name an ArgumentOutOfRange is thrown. 
        /// </summary>
        IWContextItem ItemByName(string key, string name);

        /// <summary>
        /// Gets and returns the Object of the IWContextItem with the specified name. 
        /// If there are multiple items with this name an ArgumentOutOfRange is thrown. 
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Item with the specified name does not exist.
        /// </exception>
        Object ObjectByName(string name);

        /// <summary>
        /// Gets and returns the Object of the IWContextItem with the specified key and name. 
        /// If there are multiple items with this name an ArgumentOutOfRange is thrown. 
        /// </summary>
        Object ObjectByName(string key, string name);

        /// <summary>
        /// Gets and returns the Object of the IWContextItem at the specified index. An ArgumentOutOfRange exception is thrown if the index is not valid.
        /// </summary>
        Object ObjectByIndex(int index);

        /// <summary>
        /// Add an context item to the collection.
        /// </summary>
        void Add(string name, Object contextItemObject);
        /// <summary>
        /// A protected item is stored under a key. Only the calls that take the same key remove it.
        /// </summary>
        void AddProtectedObject(string key, string name, Object contextItemObject, IWEnumCacheOption enumCacheOption);

        /// <summary>
        /// Append context items from more than one collections 
        /// </summary>
        void Append(IWContextItems collection);

        /// <summary>
        /// Append and replace the context items with collection specified
        /// </summary>
        void Replace(IWContextItems collection);

        /// <summary>
        /// Removes an item with the specified name from the collection.
        /// </summary>
        bool RemoveByName(string name);
        /// <summary>
        /// The plain Remove* methods take no key. The protected variants need the key the item was
        /// added with.
        /// </summary>
        bool RemoveProtectedObjectByName(string key, string name);

        bool RemoveByObject(Object element);
        bool RemoveProtectedObjectByObject(string key, Object element);

        /// <summary>
        /// Removes an item at specified index.
        /// </summary>
        bool RemoveByIndex(int index);
        bool RemoveProtectedObjectByIndex(string key, int index);

        /// <summary>
        /// The string matches an owner type. It reports whether the collection belongs to that
        /// owner.
        /// </summary>
        bool IsIWContextOwner(string type);

        /// <summary>
        /// Write-only. The key is set once and not read back.
        /// </summary>
        string ProtectionKey { set; }

        int Count { get; }

        /// <summary>
        /// The before-remove event fires ahead of the removed event for the same item.
        /// </summary>
        event ContextItemBeforeRemoveCallbackHandler ContextItemBeforeRemove;
        event ContextItemRemovedCallbackHandler ContextItemRemoved;

        /// <summary>
        /// Clear takes an owner key, so it clears the items under that key.
        /// </summary>
        void Clear(string ownerKey = null);
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("A3ECABB7-DBAC-45E6-A805-461310B00E5A")]
    public interface IWCostRecovery
    {
        /// <summary>
        /// Returns whether cost tracking held the document before removal.
        /// </summary>
        bool Remove(Object document);

        Int64 GetCost(Object document); // Return unit of tick
        /// <summary>
        /// ticks is Int64. The result is the updated total in ticks.
        /// </summary>
        Int64 UpdateCost(Object document, Int64 ticks); // Return unit of tick

        /// <summary>
        /// Raised as cost accrues, so hosts can refresh any cost shown.
        /// </summary>
        event EventHandler CostTick;
    }

    [System.Runtime.InteropServices.ComVisible(true), Guid("6799434A-2675-4DB2-A5BF-0CF1DF1EE9A5")]
    public interface IWCustomAttribute
    {
        string Name { get; set; }

	    string Description { get; set; }

	    bool Enabled { get; set; }

	    /// <summary>
	    /// The type name WCustomAttributType is spelled as shown. Renaming it breaks COM callers.
	    /// </summary>
	    WCustomAttributType WSType { get; set; }

        /// <summary>
        /// Parent links to another attribute, so a chain of parents can be walked. Treat null as
        /// top level.
        /// </summary>
        IWCustomAttribute Parent { get; set; }
    };

    [System.Runtime.InteropServices.ComVisible(true), Guid("C8D852FB-3306-4FC1-AB8C-6E09B23A6041")]
    public interface IWCustomAttributes : System.Collections.IEnumerable
    {
        int Count { get; }

	    IWCustomAttribute ItemByName(string str);

	    /// <summary>
	    /// The parameter is named id but is used as an index.
	    /// </summary>
	    IWCustomAttribute ItemByIndex(int id);
    }

    public interface IWCustomDocumentProperty
    {
        /// <summary>
        /// This ties the property to a profile attribute id. PropertyValue is object, so readers
        /// must check its type.
        /// </summary>
        WSProfileAttributeID AttributeID { get; }
        string PropertyName { get; }
        object PropertyValue { get; }
    }

    #endregion
}

/*
 * Declares, with no implementations, the contract between an add-in and the components it loads.
 * It has integer enums for compare, merge, save, backstage and drive-conflict choices, an
 * IDispatch event sink, a dual interface of callable commands, and small interfaces through which
 * commands exchange the file they act on. Several handler interfaces hold that file as a
 * read-write ActiveFile of type IWAddinFile and pass groups of files as IWAddinFiles. Many enums
 * give one integer several names, so code written against different naming schemes shares one
 * type. Types marked ComVisible with a Guid are exported with a fixed interface id, which is why
 * their member order and DispIds matter to existing callers.
 */
namespace Com.daldaTia.IWAddinInterfaces{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    using global::daldaTia.IWInterfaces;

    /// <summary>
    /// The values are pinned explicitly at 0 to 2, so the integers that cross the COM boundary do
    /// not depend on member order. Renumbering would change what existing callers send and receive.
    /// </summary>
    [ComVisible(true)]
    public enum WordMergeFormatFrom
    {
        wdMergeFormatFromOriginal = 0,
        wdMergeFormatFromRevised = 1,
        wdMergeFormatFromPrompt = 2
    }
    /// <summary>
    /// There are four compare targets, numbered 0 to 3. A COM caller passes and receives the bare
    /// integer, so these numbers must stay as written.
    /// </summary>
    [ComVisible(true)]
    public enum WordCompareDestination
    {
        wdCompareDestinationOriginal = 0,
        wdCompareDestinationRevised = 1,
        wdCompareDestinationNew = 2,
        wdCompareDestinationBoth = 3
    }
    [ComVisible(true)]
    public enum WordGranularity
    {
        wdGranularityCharLevel = 0,
        wdGranularityWordLevel = 1,
        // Names other parts use: aliases of the members above.
        WdGranularityChar = wdGranularityCharLevel,
        /// <summary>
        /// The Wd-prefixed names are the same integers, so WdGranularityWord ==
        /// wdGranularityWordLevel is true. A switch can use either spelling but not both, because
        /// two case labels with equal values do not compile.
        /// </summary>
        WdGranularityWord = wdGranularityWordLevel
    }
    /// <summary>
    /// Implicit numbering continues from imCancel = -1, giving imNewVersion 0, imNewDocument 1,
    /// imReplaceOriginal 2 and imReplaceDocumentOnly 3; imLocal then jumps to 9.
    /// </summary>
    public enum SaveAsDispositionDialogSelection
    {
        imCancel = -1,
        /// <summary>
        /// Because imNewVersion is 0, an unset field or default(SaveAsDispositionDialogSelection)
        /// reads as a new-version choice, not as cancel. The values -1 and -2 must be assigned
        /// explicitly.
        /// </summary>
        imNewVersion,
        imNewDocument,
        imReplaceOriginal,
        imReplaceDocumentOnly,
        imLocal = 9,
        // Names other parts use: aliases of the members above, and the "no preset" value they need.
        Canceled = imCancel,
        NewVersion = imNewVersion,
        NewDocument = imNewDocument,
        saveasdispositiondialogselectionnewversion = imNewVersion,
        saveasdispositiondialogselectionnewdocument = imNewDocument,
        SaveAsDispositionDialogSelection_Cancel = imCancel,
        SaveAsDispositionDialogSelection_NewVersion = imNewVersion,
        SaveAsDispositionDialogSelection_NewDocument = imNewDocument,
        /// <summary>
        /// -2 is used by no other member. The aliases above add no new values, so the enum holds
        /// seven distinct integers: -2, -1, 0, 1, 2, 3 and 9.
        /// </summary>
        SaveAsDispositionDialogSelection_UseDefault = -2
    }
    /// <summary>
    /// Implicit counting from iwActiveMode numbers the three modes 0, 1 and 2.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumIntegrationMode
    {
        iwActiveMode = 0,
        iwPassiveMode,
        iwMixedMode,
    };

    /// <summary>
    /// Implicit values give iwOpen 1, iwWhereUsed 2 and iwSave 3. The explicit 4, 5 and 6 continue
    /// after them.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumBackstageViewActions
    {
        iwUnknown = 0,
        iwOpen,
        iwWhereUsed,
        iwSave,
        /// <summary>
        /// BACKSTAGE_ACTION_NONE reuses 0 and eBSVActionOpenFiles reuses 1. Because one value can
        /// have several names, Enum.ToString or Enum.GetName on 1 may return either iwOpen or
        /// eBSVActionOpenFiles, so compare values, not names.
        /// </summary>
        BACKSTAGE_ACTION_NONE = iwUnknown,
        ecmIMRestBackstageViewAction_Display = 4, ecmIMRestBackstageViewAction_ActOnObject = 5,
        eBSVActionOpenFiles = iwOpen, wsoActionExecute = 6,
    };

    /// <summary>
    /// Implicit counting numbers the views from iwViewUnknown 0 through iwViewMattersOffline 10;
    /// for example, iwViewMyMatters is 5 and iwViewFavorites is 8. The explicit members then run
    /// from 11 to 24 without gaps.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumBackStageViewFilter
    {
        iwViewUnknown = 0,
        iwViewDocumentPreviews,
        iwViewDocumentDetails,
        iwViewMyCheckedOutFiles,
        iwViewMatters,
        iwViewMyMatters,
        iwViewClients,
        iwViewFolders,
        iwViewFavorites,
        iwViewDocumentDetailsOffline,
        iwViewMattersOffline,
        // Names other parts use: aliases of the views above, then the filters and saved views they add.
        BSViewFilterInvalid = iwViewUnknown, unknown = iwViewUnknown, enumBSUndefined = iwViewUnknown,
        BSViewFilterFavorites = iwViewFavorites, enumBSSaveViewMyFavorities = iwViewFavorites,
        BSViewFilterMatterOffline = iwViewMattersOffline, enumBSFilterMyMatters = iwViewMyMatters,
        enumBSSaveViewRecentMatters = iwViewMatters, enumBSSaveViewRecentFolders = iwViewFolders,
        all = 11, bsfAll = all, BSViewFilterAll = all,
        bsfLimit = 12, BSViewFilterLimit = bsfLimit,
        /// <summary>
        /// The personal filters 13 to 15 and the workspace and saved-view members 16 to 24 have no
        /// counterpart among the views above.
        /// </summary>
        BSViewFilterPersonalAll = 13, BSViewFilterPersonalLimit = 14, BSViewFilterPersonalOffline = 15,
        BSViewFilterWorkFolder = 16, enumBSFilterMyWork = 17, enumBSFilterMyWorkspaces = 18,
        enumBSSaveViewRecentWorkspaces = 19, enumBSSaveViewMyWorksapces = 20,
        leftWorkSpaces = 21, leftWorkSpacesSaveView = 22, SaveView = 23, disableAll = 24,
        // The backstage view's filters (060): recent = limited list, all open, offline; the three
        // document views of its recent-documents menu are the three document filters.
        BACKSTAGE_FILTER_NONE = iwViewUnknown,
        /// <summary>
        /// Tracing the chain: RECENT_DOCUMENT is BSViewFilterPersonalLimit, 14; ALLOPEN_DOCUMENT is
        /// 13; OFFLINE_DOCUMENTS is 15. The three workspace filters map to 12, 11 and 10, the last
        /// through BSViewFilterMatterOffline to iwViewMattersOffline.
        /// </summary>
        BACKSTAGE_FILTER_OPEN_RECENT_DOCUMENT = BSViewFilterPersonalLimit,
        BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_DOCUMENT = BSViewFilterPersonalAll,
        BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_DOCUMENTS = BSViewFilterPersonalOffline,
        BACKSTAGE_FILTER_OPEN_RECENT_WORKSPACE = BSViewFilterLimit,
        BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_WORKSPACE = BSViewFilterAll,
        BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_WORKSPACE = BSViewFilterMatterOffline,
        /// <summary>
        /// OPEN_ALL_WORKSPACES resolves to 8 and OPEN_MYMATTERS to 5, so they equal iwViewFavorites
        /// and iwViewMyMatters. Any test for one value also matches the other.
        /// </summary>
        BACKSTAGE_FILTER_OPEN_ALL_WORKSPACES = BSViewFilterFavorites,
        BACKSTAGE_FILTER_OPEN_MYMATTERS = enumBSFilterMyMatters,
        /// <summary>
        /// These are aliases of aliases: eBSViewOpenRecentDocuments is 14, eBSViewSaveAs is 13 and
        /// eBSViewSaveAsOutlook is 15. At run time a save-as value cannot be told apart from the
        /// matching recent-document filter.
        /// </summary>
        eBSViewOpenRecentDocuments = BACKSTAGE_FILTER_OPEN_RECENT_DOCUMENT,
        eBSViewSaveAs = BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_DOCUMENT,
        eBSViewSaveAsOutlook = BACKSTAGE_FILTER_OPEN_RECENT_OFFLINE_DOCUMENTS,
    }

    /// <summary>
    /// The explicit values are 0 to 4, one integer per member, with no aliases.
    /// </summary>
    [ComVisible(true)]
    public enum IWEnumUpdateFromEx
    {
        iwUnknown = 0,
        iwOpen = 1,
        iwClose = 2,
        iwSave = 3,
        iwUpdate = 4
    }
    
    /// <summary>
    /// The explicit values 0 to 11 give each state its own integer, and the upper-case names below
    /// repeat them. Of 0 to 11, only 7 (iwRecentFileModified) has no upper-case alias.
    /// </summary>
    [ComVisible(true)]
    public enum IWDetectDriveConflict
    {
        iwNoConfict = 0,
        iwDriveFileOpened = 1,
        iwDriveFileModified = 2,
        iwDriveFileCheckedout = 3,
        iwDriveFileOutofSync = 4,
        iwDriveFileNewVersion = 5,
        iwRecentFileOpened = 6,
        iwRecentFileModified = 7,
        iwRecentCheckedout = 8,
        iwRecentFileStaled = 9,
        iwOtherCheckedout = 10,
        iwBothModified = 11,
        kNoConflict = iwNoConfict,
        // Names other parts use: aliases of the members above, and the one case they need that it lacked.
        NO_CONFLICT = iwNoConfict,
        FILE_OPENED = iwDriveFileOpened,
        FILE_UPDATED_IN_DRIVE_ONLY = iwDriveFileModified,
        FILE_CHECKOUT_NEED_OPEN = iwDriveFileCheckedout,
        FILE_STALED_NEED_RELOAD = iwDriveFileOutofSync,
        FILE_UPDATED_ONLINE = iwDriveFileNewVersion,
        RECENT_FILE_OPENED = iwRecentFileOpened,
        FILE_CHECKOUT_BY_ME_NEED_OPEN = iwRecentCheckedout,
        FILE_STALED_NEED_REDOWNLOAD = iwRecentFileStaled,
        FILE_CHECKOUT_BY_OTHERS_BUT_EXIST = iwOtherCheckedout,
        FILE_UPDATED_IN_DRIVE_AND_RECENT = iwBothModified,
        /// <summary>
        /// 12 is the first integer after iwBothModified, so this is the only member with no
        /// lower-case counterpart.
        /// </summary>
        FILE_CHECKOUT_BY_ME_NEED_DOWNLOAD = 12
    }

    /// <summary>
    /// This is a value type, so assigning or passing it copies all four fields; a callee that
    /// changes its copy leaves the caller's unchanged unless it was passed by ref. WObject is a
    /// reference, so both copies still point at the same object.
    /// </summary>
    [ComVisible(true)]
    public struct WAddinBackstageViewActionParams
    {
        /// <summary>
        /// default(WAddinBackstageViewActionParams) leaves this at 0, which is both iwUnknown and
        /// BACKSTAGE_ACTION_NONE, and leaves ActionId and WObject null.
        /// </summary>
        public IWEnumBackstageViewActions ActionType;
        public string ActionId;
        public IWObject WObject;
        public WSTypes WSType;
    }

    /// <summary>
    /// ComVisible(false) leaves this delegate and the ones below out of the exported type library,
    /// so only .NET code uses them. This one takes a merge callback object where the others take
    /// plain EventArgs.
    /// </summary>
    [ComVisible(false)]
    public delegate void MergeDocumentsHandler(object sender, MergeWorkSiteDocumentCallback e);

    [ComVisible(false)]
    public delegate void OnCreateNewProfileHandler(object sender, EventArgs e);

    [ComVisible(false)]
    public delegate void OnCreateNewVersionHandler(object sender, EventArgs e);

    [ComVisible(false)]
    public delegate void OnEditProfileHandler(object sender, EventArgs e);

    [ComVisible(false)]
    public delegate void OnFileOpenHandler(object sender, EventArgs e);

    [ComVisible(false)]
    public delegate void OnIManFileSaveHandler(object sender, EventArgs e);

    /// <summary>
    /// Sinks are called only through IDispatch Invoke, using the DispIds 1 to 29 written here. If
    /// an id changes or is reused, a sink bound to the old id gets a different call or none.
    /// </summary>
    [ComVisible(true)]
    [Guid("7F67755C-7B28-4F4B-939A-09C7FA3A55E9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWAddinExtensibility_Events
    {
        // Events raised by Work Share 
        [DispId(1)]
        void OnCreateNewProfile(object objImportCmd);

        [DispId(2)]
        void OnCreateNewVersion(object objNewVersionCmd);

        [DispId(3)]
        void OnEditProfile(object objEditProfileCmd);

        [DispId(4)]
        void OnFileOpen(object objDocOpenDlg);

        [DispId(5)]
        void BeforePrintDialog();

        [DispId(6)]
        void OnIManFileSave(object objIManFileSaveCmd);

        [DispId(7)]
        void DocumentCloseSources(object objDocumentToCloseSources);

        [DispId(8)]
        void BeforeLocalSaveAs(object objDocumentToSave);

        [DispId(9)]
        void AfterLocalSaveAs(object objDocument);

        /// <summary>
        /// The ref bool Cancel carries a handler's assignment back to the raising code after the
        /// call returns. intCompareMergeOption is a bare int, not typed as any enum above.
        /// </summary>
        [DispId(10)]
        void MergeDocuments(object objCurrentDocument, string strSelectedDocumentFileName,
            int intCompareMergeOption, ref bool Cancel);

        /// <summary>
        /// This event, DocumentBeforeClose and DocumentBeforeSaveAsOptions share one shape: the
        /// file as object, then options and context, then two ref outputs, a callback status and a
        /// cancel flag.
        /// </summary>
        [DispId(11)]
        void DocumentBeforePrint(object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType cmdOpCallback, ref bool cancelOfficeOp);

        [DispId(12)]
        void DocumentBeforeClose(object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType cmdOpCallback, ref bool cancelOfficeOp);

        /// <summary>
        /// newFileFullName is ref, so a handler can hand back a different name as well as set
        /// Cancel.
        /// </summary>
        [DispId(13)]
        void DocumentBeforeAutoVersioning(object File, IWOptions wsOptions, IWContextItems wContext, ref string newFileFullName, ref bool Cancel);

        /// <summary>
        /// This is the only Document* event that gets the file as a string name rather than as an
        /// object.
        /// </summary>
        [DispId(14)]
        void DocumentBeforeOpen(string FileName, IWOptions wsOptions, IWContextItems wContext, ref bool Cancel);

        [DispId(15)]
        void DocumentBeforeSaveAsOptions(object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType commandStatusType, ref bool CancelOfficeOp);
        
        [DispId(16)]
        void ApplicationMenuPreChange();

        [DispId(17)]
        void ApplicationMenuPostChange();

        [DispId(18)]
        void CommandPreExecute(IWCommand wCmdInterface, ref Object UI, ref IWEnumCallbackStatusType callbackStatus);

        /// <summary>
        /// The four CommandPostExecuteSucceeded overloads differ only in their trailing out
        /// parameter. IDispatch has no overloading, so COM sinks tell them apart only by DispIds 19
        /// to 22. An implementer must assign baseObject, cmdList or taskConfigFile on every return
        /// path.
        /// </summary>
        [DispId(19)]
        void CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus);

        [DispId(20)]
        void CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus,
            out IWCommand baseObject);

        [DispId(21)]
        void CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus,
            out ArrayList cmdList);

        [DispId(22)]
        void CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus,
            out string taskConfigFile);

        /// <summary>
        /// This is the only command event that receives an exception. objUI and callbackStatus are
        /// ref, so the handler can replace both.
        /// </summary>
        [DispId(23)]
        void CommandPostExecuteFailed(IWCommand wCmdInterface, System.Exception e, ref object objUI,
            ref IWEnumCallbackStatusType callbackStatus);

        /// <summary>
        /// selectedObjects is ref, so a handler may return a different IWObjects than it received.
        /// </summary>
        [DispId(24)]
        void CommandOnObjectsSelected(IWCommand wCmdInterface, ref Object UI, ref IWObjects selectedObjects,
            ref IWEnumCallbackStatusType callbackStatus);

        [DispId(25)]
        void CommandPostOnCancel(IWCommand wCmdInterface);

        [DispId(26)]
        void CommandOnRefresh(IWCommand wCmdInterface);

        /// <summary>
        /// The three check-in path events return nothing and take no ref arguments, so a handler
        /// can act only through the command object itself.
        /// </summary>
        [DispId(27)]
        void CommandPreGetFileCheckinPath(IWCommand wCmdInterface);

        [DispId(28)]
        void CommandPostGetFileCheckinPathOnOK(IWCommand wCmdInterface);

        [DispId(29)]
        void CommandPostGetFileCheckinPathOnCancel(IWCommand wCmdInterface);
    }

    /// <summary>
    /// This dual interface has no DispId attributes, so early-bound callers reach each method by
    /// its vtable position. Inserting or reordering members shifts every later slot and breaks
    /// clients built against the old order, so new members go at the end.
    /// </summary>
    [ComVisible(true)]
    [Guid("3EA603B5-1DCB-4805-8AEE-FE7D1A5D2DE5")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWWrapAddinCommon
    {
        void SavenSyncTodaldaTia();
        void InsertFooter();
        void OpenAboutDialog();
        void ConnectToServer();
        void DaldaTiaSave();
        void DaldaTiaBackstageSaveAs();
        void DaldaTiaSaveAsVersion();
        void DaldaTiaBackstageSaveAsVersion();
        void DaldaTiaSaveAsFixedFormat();
        void SelectDaldaTiaTab();
        void DaldaTiaOpen();
        void DaldaTiaBackstageOpen();

        void DaldaTiaSendLink();
        void DaldaTiaCopyLink();
        void DaldaTiaInsertLink();
        void DaldaTiaWorkSiteFile();
        void DaldaTiaInsertPicture();
        void DaldaTiaCompareDocuments();
        void DaldaTiaCompareAndCombineDocuments();

        void OnUpgradeDocument();
        void OnUpgradePresentation();
        void OnUpgradeWorkbook();

        void OpenHelp();
        void TimeLine();
        void Properties();
        void Versions();

        void HideDaldaTiaPanel();
        /// <summary>
        /// This has the same signature as IWOfficeTaskPane.GetDaldaTiaPaneHTML, but the two
        /// interfaces are not related by inheritance.
        /// </summary>
        string GetDaldaTiaPaneHTML();

        void ViewOffline();
        void HideOffline();

        string GetDefaultExt();

        /// <summary>
        /// Backstage buttons are identified by a string id and answer with a string.
        /// OpenBackstageItem takes its index as a string, not an int.
        /// </summary>
        string PressBackstageButton(string buttonId);

        string SelectBackstageFilterType(string buttonId);
        void OpenBackstageItem(string documentOrFolderIndex);
        void RefreshBackstageItems();

        string GetRibbonButtons();

        /// <summary>
        /// The task pane members pick a pane by EOfficeTaskPane. Requests and queries travel as
        /// JSON strings, and a snapshot comes back as a string.
        /// </summary>
        IWOfficeTaskPane GetTaskPane();
        void ShowTaskPane(EOfficeTaskPane ePane);
        void HideTaskPane(EOfficeTaskPane ePane);
        bool IsTaskPaneVisible(EOfficeTaskPane ePane);
        bool IsTaskPaneEnabled(EOfficeTaskPane ePane);
        bool RunActionInTaskPane(EOfficeTaskPane ePane, string jsonActionRequest);
        bool IsActionRunningInTaskPane(EOfficeTaskPane ePane, string jsonActionRequest);
        string TakeSnapshotInTaskPane(EOfficeTaskPane ePane);
        bool IsTaskPaneBusy(EOfficeTaskPane ePane, string jsonQueryRequest);

        void InsertField(string ribbonID);

        void SelectMailMergeStartingDocument();
        void SelectMailMergeDataSource();

        string          GetAvailableServers();
        /// <summary>
        /// serverIndexOrName is typed object, so a COM caller can pass a variant of any type. The
        /// interface does not narrow it to int or string.
        /// </summary>
        bool            SwitchServer(object serverIndexOrName);
    }

    /// <summary>
    /// This interface ties a pane to a document and a ribbon id, and exposes the IWWrapAddinCommon
    /// object that carries out its actions. Only DocumentFullName can be set.
    /// </summary>
    public interface IWAddinTaskPaneHost
    {
        string DocumentFullName { get; set; }
        string RibbonID { get; }
        IWWrapAddinCommon ActionHandler { get; }
    }

    [ComVisible(true)]
    [Guid("93D64464-A0B0-43FD-AD73-01826DACCF47")]
    public interface IWAddinGetServers: IWAddinBaseInterface3
    {
        /// <summary>
        /// AvailableServers can be read and replaced. IWAddinLogout below takes the same
        /// IWDaldaTiaServers type for the servers it logs out.
        /// </summary>
        IWDaldaTiaServers AvailableServers { get; set; }
    }

    public interface IWAddinLogout
    {
        void LogoutServers(IWDaldaTiaServers serversToLogout);
    }

    public interface IWAddinRelateDocuments
    {
        int RelateFixedFormatDocument(IWDocument sourceDocument, IWDocument fixedFormatDocument);
    }

    public interface IWAddinProfileUpdater
    {
        IWDocument UpdateProfile(String fileName, String profile, String checkout_info,
                String workspace_info);
    }

    public interface IWAddinJSONProfile
    {
        IWDocument GetIWDocumentFromJSON(string jsonProfile);
    }

    public interface IWAddinView
    {
        /// <summary>
        /// The two overloads take the document either as an IWDocument or as a profile string, each
        /// with an untyped service object and IWOptions.
        /// </summary>
        void View(object service, IWDocument document, IWOptions options);
        void View(object service, string documentProfileJSON, IWOptions options);
    }

    /// <summary>
    ///    IWAddinFileHandler  interface
    /// </summary>
    [ComVisible(true)]
    [Guid("C7715BC9-C781-463D-AACF-45A72EB84CB9")]
    public interface IWAddinFileHandler : IWAddinBaseInterface3, IWCommand, IWCmdException
    {
        /// <summary>
        /// Implementers must also supply every member of IWAddinBaseInterface3, IWCommand and
        /// IWCmdException. ActiveFile and AttemptFileOperation are both read-write, so either side
        /// can set them.
        /// </summary>
        IWAddinFile ActiveFile
        {
            get;
            set;
        }
        IWEnumAttemptFileOperation AttemptFileOperation
        {
            get;
            set;
        }
    }

    /// <summary>
    ///    IWAddinFileHandler2  interface
    /// </summary>
    [ComVisible(true)]
    [Guid("382F089F-ED56-4841-A5A8-0E4C0781E93E")]
    public interface IWAddinFileHandler2 : IWAddinFileHandler
    {
        /// <summary>
        /// WSItemList is a non-generic ArrayList, so its elements come back as object and must be
        /// cast. Being get-only stops callers from replacing the list, but not from changing its
        /// contents.
        /// </summary>
        ArrayList WSItemList
        {
            get;
        }
    }

    /// <summary>
    /// IWAddinFiles  interface ..
    /// </summary>
    [ComVisible(true)]
    [Guid("5565A66B-62C9-427D-8293-8C69FE26482E")]
    public interface IWAddinFiles : IEnumerable
    {
        /// <summary>
        /// Enumeration goes through the non-generic IEnumerable, so foreach yields object unless
        /// the loop variable is typed IWAddinFile, which casts each element. Items can be looked up
        /// or removed by index, by name or by object.
        /// </summary>
        IWAddinFile ItemByIndex(int index);

        IWAddinFile ItemByName(string name);

        void Add(IWAddinFile oWSOpenFile);

        void RemoveByName(string name);

        void RemoveByObject(object element);

        void RemoveByIndex(int index);

        void Clear();

        int Count
        {
            get;
        }
    }

    /// <summary>
    ///    IWAddinFile Interface  interface
    /// </summary>
    [ComVisible(true)]
    [Guid("EE49F09D-2A2B-411E-8ED4-70C85BAECC44")]
    public interface IWAddinFile
    {
        /// <summary>
        /// Name, Path, FullName and Extension are set independently. Nothing in this interface
        /// updates the others when one changes.
        /// </summary>
        string Name
        {
            get;
            set;
        }
        string Path
        {
            get;
            set;
        }
        string FullName
        {
            get;
            set;
        }
        string Extension
        {
            get;
            set;
        }

        EnumFileType FileType
        {
            get;
            set;
        }
        /// <summary>
        /// Object is untyped, so callers cast it to whatever the implementer stores. ObjectID is a
        /// separate string.
        /// </summary>
        object Object
        {
            get;
            set;
        }
        string ObjectID
        {
            get;
            set;
        }
        string LinkedTarget
        {
            get;
            set;
        }
        bool ReadOnly
        {
            get;
            set;
        }
        string DefaultDescription
        {
            get;
            set;
        }
        IWDocument WDocument
        {
            get;
            set;
        }
        string LinkDisplayText
        {
            get;
            set;
        }
        /// <summary>
        /// LastCachedUtcTime is get-only, so only the implementer can change it.
        /// </summary>
        DateTime LastCachedUtcTime
        {
            get;
        }
        /// <summary>
        /// This is the only method among the properties. It takes an IWDocument apart from the
        /// WDocument property.
        /// </summary>
        void WriteDocumentProfile(IWDocument wDocument);
        IWDriveDocument DriveDocument
        {
            get;
            set;
        }
        /// <summary>
        /// The co-authoring (cloud) copy of the file, when it is open for co-authoring; else null.
        /// </summary>
        IWNgcFile NgcFile
        {
            get;
            set;
        }
    }

    /// <summary>
    /// IWAddinFileCache  interface ..
    /// </summary>
    [ComVisible(true)]
    [Guid("2D74574A-7925-46B8-957C-33CDCC6361D0")]
    public interface IWAddinFileCache : IDisposable
    {
        /// <summary>
        /// Beyond IDisposable.Dispose, the interface has a second release method,
        /// DisposeCachedOfficeDocument, which returns a bool. CachedWDocument is get-only, while
        /// CachedOfficeDocument can be replaced.
        /// </summary>
        IWDocument CachedWDocument
        {
            get;
        }

        IWOfficeDocument CachedOfficeDocument
        {
            get;
            set;
        }

        bool CreatedFromCache
        {
            get;
            set;
        }

        bool DisposeCachedOfficeDocument();
    }

    /// <summary>
    ///    IWAddinGetAddinFile  interface ..
    /// </summary>
    [ComVisible(true)]
    [Guid("AF693630-8A00-4260-80ED-2DA8D9ACF928")]
    public interface IWAddinGetAddinFile: IWAddinBaseInterface3
    {
        /// <summary>
        /// All four members are read-write, so a caller can preset any of them and read them back.
        /// </summary>
        IWAddinFile ActiveFile
        {
            get;
            set;
        }

        string FileName
        {
            get;
            set;
        }

        bool ReadOnly
        {
            get;
            set;
        }

        IWIntegratedDocument IntegratedDocument
        {
            get;
            set;
        }
    }

    public interface IWAddinSaveAsFixedFormatDocument : IWAddinBaseInterface3
    {
        /// <summary>
        /// activeOfficeDocument is typed object, so any document object can be passed. The outcome
        /// comes back as a FixedFormatDialogResult, and FileExtension is read-only.
        /// </summary>
        FixedFormatDialogResult ShowFixedFormatDialog(IWAddinFile currentDocument, string defaultDescription, object activeOfficeDocument);

        string FileExtension
        {
            get;
        }
    }

    /// <summary>
    ///    IWAddinSaveDocument  interface
    /// </summary>
    [ComVisible(true)]
    [Guid("E927DCC3-0F1E-44AE-AAFC-97BDD2299663")]
    public interface IWAddinSaveDocument : IWAddinCloseFile
    {
        IWEnumFileLockOption FileLockOption
        {
            get;
            set;
        }

        /// <summary>
        /// This interface inherits IWAddinCloseFile. IsSaveAllowed is read-only, so callers can
        /// query it but cannot grant permission through it.
        /// </summary>
        bool IsSaveAllowed
        {
            get;
        }

        int NativeSaveAsTypeIndex
        {
            get;
            set;
        }

        string[] NativeSaveAsTypeExtensions
        {
            get;
            set;
        }

        string NativeFileType
        {
            get;
            set;
        }

        /// <summary>
        /// NativeSaveAsTypes is set-only, so a caller can hand in the list but cannot read it back
        /// here. NativeSaveAsTypeIndex, NativeSaveAsTypeExtensions and NativeFileType can be both
        /// set and read.
        /// </summary>
        ArrayList NativeSaveAsTypes
        {
            set;
        }

        IWDocument VirtualDocument
        {
            get;
            set;
        }

        bool EnableSaveAsTypeSelection
        {
            get;
            set;
        }

        bool UseFileNameAsDescription
        {
            get;
            set;
        }

    }

    [ComVisible(true)]
    [Guid("ABC5D2E2-240E-4FCD-9653-BDE518C74649")]
    public interface IWAddinSavenSync: IWAddinBaseInterface3
    {
        IWAddinFile ActiveFile
        {
            get;
            set;
        }

        bool IsSaveAllowed
        {
            get;
        }

        bool IsSyncToServerAllowed
        {
            get;
        }

        string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// ReturnWDocument is typed IWAddinFile, like ActiveFile, and is read-write.
        /// GetSaveDisposition is the only method, and IsSaveAllowed and IsSyncToServerAllowed are
        /// read-only flags.
        /// </summary>
        IWAddinFile ReturnWDocument
        {
            get;
            set;
        }

        IWEnumSaveDisposition GetSaveDisposition();
    }

    /// <summary>
    ///    IWAddinUpdateLinks  interface
    /// </summary>
    [ComVisible(true)]
    [Guid("CF30DAF5-3E4D-4DF8-8BB9-A9F4F2DBE8AB")]
    public interface IWAddinUpdateLinks : IWAddinFileHandler
    {
        bool UpdateInProgress
        {
            get;
        }

        /// <summary>
        /// CalledFrom is write-only, so a caller can set it but cannot read it back. It is typed
        /// IWEnumUpdateFrom, not IWEnumUpdateFromEx, and assigning the Ex enum here needs an
        /// explicit cast.
        /// </summary>
        IWEnumUpdateFrom CalledFrom
        {
            set;
        }
    }

    /// <summary>
    ///    IWAddinViewDocument  interface ..
    /// </summary>
    [ComVisible(true)]
    [Guid("AB385AE5-55D0-4100-BEDE-8E3AB5B41EB0")]
    public interface IWAddinViewDocument
    {
        IWAddinFile File
        {
            get;
            set;
        }
        string ApplicationPath
        {
            get;
            set;
        }
        /// <summary>
        /// OpenDocument takes the id as a string and returns a bool. File and ApplicationPath are
        /// set separately from the call.
        /// </summary>
        bool OpenDocument(string strDocId);
    }

    /// <summary>
    ///    IWAddinSelectMailMergeSource  interface ..
    /// </summary>
    [ComVisible(true)]
    [Guid("94BED1FA-B76B-4E95-A568-38DEAE1EA7F3")]
    public interface IWAddinSelectMailMergeSource : IWAddinBaseInterface3
    {
        /// <summary>
        /// SelectedFile is read-only and FormCaption is write-only: the caller supplies the caption
        /// and reads back the file.
        /// </summary>
        IWAddinFile SelectedFile
        {
            get;
        }
        string FormCaption
        {
            set;
        }
    }

    /// <summary>
    ///    IWAddinFooter  interface
    /// </summary>
    [ComVisible(true)]
    [Guid("B1CAE3D0-26F3-471B-81E1-CB0B283C3372")]
    public interface IWAddinFooter : IWAddinBaseInterface3
    {
        IWAddinFile ActiveFile
        {
            get;
            set;
        }

        /// <summary>
        /// FooterString sits beside the same read-write ActiveFile and AttemptFileOperation pair
        /// that IWAddinFileHandler has.
        /// </summary>
        String FooterString
        {
            get;
            set;
        }

        IWEnumAttemptFileOperation AttemptFileOperation
        {
            get;
            set;
        }
    }
    
    /// <summary>
    ///    IWAddinOpenFiles  interface ..
    /// </summary>
    [ComVisible(true)]
    [Guid("15394489-CB75-48FF-BF46-420523577464")]
    public interface IWAddinOpenFiles: IWAddinBaseInterface3
    {
        /// <summary>
        /// FilesToOpen is get-only, but IWAddinFiles has Add, Remove and Clear, so callers can
        /// still change its contents. FilesToReopen is a separate IWObjects.
        /// </summary>
        IWAddinFiles FilesToOpen
        {
            get;
        }
        IWEnumAttemptFileOperation FileOpenType
        {
            get;
            set;
        }
        string OpenCommandID
        {
            get;
        }
        IWObjects FilesToReopen
        {
            get;
        }
    }

    /// <summary>
    ///    IWAddinFilesHandler  interface
    /// </summary>
    [ComVisible(true)]
    [Guid("75B56155-D257-4086-ADB3-88FA6B72294F")]
    public interface IWAddinFilesHandler : IWAddinBaseInterface3
    {
        IWAddinFile ActiveFile
        {
            get;
            set;
        }
        /// <summary>
        /// SelectedFiles and SelectedCommandIndex are read-only, so the implementer fixes the
        /// selection while ActiveFile and AttemptFileOperation stay settable.
        /// </summary>
        IWAddinFiles SelectedFiles
        {
            get;
        }
        IWEnumAttemptFileOperation AttemptFileOperation
        {
            get;
            set;
        }
        int SelectedCommandIndex
        {
            get;
        }
    }

    [ComVisible(true)]
    [Guid("CF7A1A00-A3B0-4AE5-8238-4F67C5F2D2FB")]
    public interface IWAddinOleLink : IWAddinBaseInterface3
    {
        /// <summary>
        /// This interface handles one link: OleLink, LinkId and NewOleLinkPath are read-write, and
        /// Refresh and RequestSyncOnDrive are read-only.
        /// </summary>
        IWAddinFile ActiveFile
        {
            get;
            set;
        }
        IWOleLink OleLink
        {
            get;
            set;
        }
        String LinkId
        {
            get;
            set;
        }
        IWEnumAttemptFileOperation AttemptFileOperation
        {
            get;
            set;
        }
        String NewOleLinkPath
        {
            get;
            set;
        }
        bool Refresh
        {
            get;
        }
        bool RequestSyncOnDrive
        {
            get;
        }
    }

    [ComVisible(true)]
    [Guid("942402C8-E91E-42EC-BD87-D43AB58F0D39")]
    public interface IWAddinOleLinks : IWAddinBaseInterface3
    {
        IWAddinFile ActiveFile
        {
            get;
            set;
        }
        IWEnumAttemptFileOperation AttemptFileOperation
        {
            get;
            set;
        }
        /// <summary>
        /// The plural form replaces OleLink and LinkId with two arrays that are set independently.
        /// The interface itself does not tie one array's length or order to the other.
        /// </summary>
        IWOleLink[] LinkSources
        {
            get;
            set;
        }
        String[] LinkIds
        {
            get;
            set;
        }
        bool RequestSyncOnDrive
        {
            get;
        }
        bool Refresh
        {
            get;
        }
    }

    [ComVisible(true)]
    [Guid("80F64DCC-F483-41F9-BD7A-126C1A338559")]
    public interface IWScriptHost
    {
        /// <summary>
        /// C# callers get one overload or the other by the static type of the argument.
        /// </summary>
        void ListenTo(IWAddinCommandEventsExtension iwExt);
        void ListenTo(IWCommand iwCommand);
    }

    // Test Automation
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWAddinTestAutomation
    {
        /// <summary>
        /// Without a Guid attribute, this interface's COM id is generated by the runtime rather
        /// than fixed in code. op and cancelDefault are ref, and wFiles4Op and tag4Op are out, so
        /// an implementer must assign both out values on every path.
        /// </summary>
        void OnMSOfficeAction(String id, bool uiVisible, 
            ref IWEnumAttemptFileOperation op, out IWAddinFiles wFiles4Op, out object tag4Op, ref bool cancelDefault);

        /// <summary>
        /// This method follows the same pattern without a cancel flag: ops comes back through ref,
        /// and wFiles and tag4Op must be assigned.
        /// </summary>
        void OnWorkSiteAction(String rId, bool uiVisible, ref IWEnumAttemptFileOperation ops, out IWAddinFiles wFiles, out object tag4Op);
    }

}

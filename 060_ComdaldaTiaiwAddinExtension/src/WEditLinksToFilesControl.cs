using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Com.daldaTia.iwAddinObjects;
using daldaTia.iwObjects;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Common.Properties;
using daldaTia.Work.Integration.Objects;

using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// daldaTia work edit links to files control
    /// </summary>
    public partial class WEditLinksToFilesControl : LocalizableEditLinksToFilesControl, IEditLinksToFilesControl
        , IWTaskPaneInspector
        , IWAutomationInspector
        , IEditLinksToFilesView
    {
        /// <summary>
        /// disposed flag
        /// </summary>
        bool disposedValue;

        /// <summary>
        /// Gets or sets presenter
        /// </summary>
        WEditLinksToFilesPresenter Presenter { get; set; }

        /// <summary>
        /// Gets or sets work pane
        /// </summary>
        IUserControlCategorizedLinksToFiles WorkLinksPane { get; set; }

        /// <summary>
        /// Gets or sets classic pane
        /// </summary>
        IUserControlCategorizedLinksToFiles ClassicLinksPane { get; set; }

        /// <summary>
        /// Gets or sets native pane
        /// </summary>
        IUserControlCategorizedLinksToFiles NativeLinksPane { get; set; }

        /// <summary>
        /// Gets or sets owner draw menu
        /// </summary>
        OwnerDrawOleLinkContextMenu OwnerDrawInsertLinkMenu { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public WEditLinksToFilesControl()
            : base()
        {
            // instantiate presenter instance
            Presenter = new WEditLinksToFilesPresenter(this);
            
            // hook mvp event handlers
            Hook();
        }

        /// <summary>
        /// create an instance
        /// </summary>
        /// <returns>IEditLinksToFilesControl instance</returns>
        public static IEditLinksToFilesControl CreateInstance()
        {
            return new WEditLinksToFilesControl();
        }

        #region dispose pattern code

        /// <summary>
        /// Dispose(bool disposing)
        /// </summary>
        /// <param name="disposing">disposing flag to indicate disposal.</param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeat Dispose calls harmless. The base Dispose still runs on every
            // call.
            if (!disposedValue)
            {
                // The owned menu is disposed only on an explicit Dispose, not from a finalizer.
                // Any exception from it is swallowed so base.Dispose still runs.
                if (disposing)
                {
                    // old-style bug solution, just adding try-catch blocks to the finalizer
                    try
                    {

                        // clean up managed code
                        OwnerDrawInsertLinkMenu?.Dispose();
                    }
                    catch
                    {

                    }
                }

                disposedValue = true;
            }

            // call the parent Dispose(bool) method
            base.Dispose(disposing);
        }

        #endregion dispose pattern code

        #region IEditLinksToFilesControl interface

        /// <summary>
        /// add edit links to files pane control to a parent control
        /// </summary>
        /// <param name="controls">parent control's Controls</param>
        public void AddToControls(Control.ControlCollection controls)
        {
            Log.Debug($"add EditLinksToFiles pane to parent control");

            // always add to parent control
            controls.Add(this);
        }

        /// <summary>
        /// order pane refresh
        /// </summary>
        /// <param name="activeFile">file being edited</param>
        /// <param name="links">document OLE links</param>
        public void ShowLinks(Com.daldaTia.IWAddinInterfaces.IWAddinFile activeFile, IWOleLink[] links)
        {
            Log.Debug($"fire ViewReset event");

            // clear the view
            ViewReset?.Invoke(this, new WLinksToFilesViewResetEventArgs()
            {
                ActiveFile = activeFile,
                Links = links
            });
        }
        #endregion IEditLinksToFilesControl interface

        #region IWTaskPaneInspector

        /// <summary>
        /// Window Inspector UI handle
        /// </summary>
        public IntPtr WindowHandle
        {
            // Reading Handle forces the window handle to be created if it does not exist yet.
            get { return this.Handle; }
        }

        /// <summary>
        /// task pane inspector capabilities
        /// </summary>
        public EnumAutomationInspectorCapability[] InspectorCapabilities
        {
            get { return Presenter.InspectorCapabilities; }
        }

        /// <summary>
        /// task pane inspector actions
        /// </summary>
        public EnumAutomationTaskPaneAction[] InspectorActions
        {
            get { return Presenter.InspectorActions; }
        }

        /// <summary>
        /// task pane name in automation api
        /// </summary>
        public string InspectorName
        {
            get { return Presenter.InspectorName; }
        }
        #endregion IWTaskPaneInspector

        #region IWAutomationInspector

        /// <summary>
        /// Runs the specified proposed action
        /// </summary>
        /// <param name="jsonActionRequest">a json request to run an option in automation api</param>
        /// <returns>true if op is successfully initiated, otherwise, false</returns>
        public bool RunAction(string jsonActionRequest)
        {
            return Presenter.RunAction(jsonActionRequest);
        }

        /// <summary>
        /// Determines whether the specified proposed action is running.
        /// </summary>
        /// <param name="jsonActionRequest">a json request to run an option in automation api</param>
        /// <returns>true if option is running in automation api, otherwise, false</returns>
        public bool IsActionRunning(string jsonActionRequest)
        {
            return Presenter.IsActionRunning(jsonActionRequest);
        }

        /// <summary>
        /// Gets the windows inspector data for the specified capability
        /// </summary>
        /// <param name="cap">The capability</param>
        /// <returns>values inspected if any, otherwise, empty string</returns>
        public string GetData(EnumAutomationInspectorCapability cap)
        {
            return Presenter.GetData(cap);
        }

        /// <summary>
        /// Takes the window inspector snapshot.
        /// </summary>
        /// <returns>The inspector snapshot string in json format, or empty string</returns>
        public string TakeSnapshot()
        {
            return Presenter.TakeSnapshot();
        }

        /// <summary>
        /// determines whether the target app is idle and if it is completely done with its work.
        /// the target app can delay it from shutting down after its work is done (but the window
        /// is removed) until idle.
        /// </summary>
        /// <param name="jsonQueryRequest">any parameters in json format needed to determine idle state</param>
        /// <returns>true if the app is idle, otherwise, false</returns>
        public bool IsBusy(string jsonQueryRequest)
        {
            return Presenter.IsBusy(jsonQueryRequest);
        }

        #endregion IWAutomationInspector

        #region IEditLinksToFilesView

        /// <summary>
        /// main view handle
        /// </summary>
        public IntPtr ViewHandle
        {
            get { return this.Handle; }
        }

        /// <summary>
        /// main view destroyed
        /// </summary>
        public event EventHandler ViewDestroyed;

        /// <summary>
        /// ole link action event
        /// </summary>
        public event EventHandler<WLinksToFilesViewLinkActionEventArgs> ViewLinkAction;

        /// <summary>
        /// ole link instance action event
        /// </summary>
        public event EventHandler<WLinksToFilesViewLinkInstanceActionEventArgs> ViewLinkInstanceAction;

        /// <summary>
        /// ole links action event
        /// </summary>
        public event EventHandler<WLinksToFilesViewLinksActionEventArgs> ViewLinksAction;

        /// <summary>
        /// main view constructed
        /// </summary>
        public event EventHandler ViewLoad;

        /// <summary>
        /// main view refresh requested
        /// </summary>
        public event EventHandler<WLinksToFilesViewRefreshEventArgs> ViewRefresh;

        /// <summary>
        /// main view forced refresh
        /// </summary>
        public event EventHandler<WLinksToFilesViewResetEventArgs> ViewReset;
        
        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinksActionEventArgs> BreakLink;

        /// <summary>
        /// outgoing ole link instance action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkInstanceActionEventArgs> BreakLinkInstance;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkChangeSourceEventArgs> ChangeLinkSource;

        /// <summary>
        /// outgoing ole link instance action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkInstanceChangeSourceEventArgs> ChangeLinkInstanceSource;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<IWOleLink> CheckLinkStatus;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<IWOleLink> ConvertLink;

        /// <summary>
        /// outgoing ole links action event to the callers
        /// </summary>
        public event EventHandler<IWOleLink[]> ConvertLinks;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkActionEventArgs> EditLinkSource;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkInstanceActionEventArgs> GotoLinkInstance;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinksActionEventArgs> ImportLinks;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkActionEventArgs> InsertLink;
        
        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkActionEventArgs> InsertLinkAsIcon;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkActionEventArgs> InsertLinkFromLocal;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkActionEventArgs> InsertLinkFromLocalAsIcon;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<IWOleLink> PreviewLinkSource;

        /// <summary>
        /// force refresh the view
        /// </summary>
        public event EventHandler RefreshView;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<IWOleLink> ShowLinkSourceProperties;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<IWOleLink> ShowLinkSourceTimeline;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkSyncOnDriveEventArgs> SyncLinkSourceOnDrive;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkSyncOnDriveQueryEventArgs> SyncLinkSourceOnDriveQuery;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinksActionEventArgs> UpdateLinks;

        /// <summary>
        /// outgoing ole link action event to the callers
        /// </summary>
        public event EventHandler<WOleLinkActionEventArgs> ViewLinkSource;

        /// <summary>
        /// active file
        /// </summary>
        public Com.daldaTia.IWAddinInterfaces.IWAddinFile ActiveFile
        {
            get { return Presenter.ActiveFile; }
        }

        /// <summary>
        /// populate lists with categorized links
        /// </summary>
        /// <param name="cat">links category</param>
        /// <param name="links">links</param>
        public void OnListCategorizedLinks(EnumLinksToFilesLinkCategory cat, IWOleLink[] links)
        {
            // Every public On* entry point checks InvokeRequired and re-enters itself on the UI
            // thread through synchronous Invoke. After that the body runs only on the thread that
            // owns the handle.
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnListCategorizedLinks(cat, links);
                });

                return;
            }

            // save memory
            if(links == null || !links.Any())
            {
                return;
            }

            // hide the message first
            if (panelBlank.Visible)
            { 
                panelBlank.Visible = false;
            }

            switch(cat)
            {
                case EnumLinksToFilesLinkCategory.Work:

                    ListCategorizedLinks(WorkLinksPane, links);

                    break;

                case EnumLinksToFilesLinkCategory.Classic:

                    ListCategorizedLinks(ClassicLinksPane, links);

                    break;

                case EnumLinksToFilesLinkCategory.Native:

                    ListCategorizedLinks(NativeLinksPane, links);

                    break;

                // An unknown category is ignored without logging.
                default:
                    return;
            }
        }

        /// <summary>
        /// handle list categorized links
        /// </summary>
        /// <param name="pane">panel</param>
        /// <param name="links">links</param>
        void ListCategorizedLinks(IUserControlCategorizedLinksToFiles pane, IWOleLink[] links)
        {
            Log.Debug($"list {links.Length} {pane.PaneTitle}");

            pane.SetAndShow(links);
        }

        /// <summary>
        /// update categorized link state, for example, local available, this version, latest version
        /// </summary>
        /// <param name="cat">links category</param>
        /// <param name="link">ole link</param>
        public void OnUpdateLinkState(EnumLinksToFilesLinkCategory cat, IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnUpdateLinkState(cat, link);
                });

                return;
            }

            switch (cat)
            {
                case EnumLinksToFilesLinkCategory.Work:

                    UpdateCategorizedLinkState(WorkLinksPane, link);

                    break;

                case EnumLinksToFilesLinkCategory.Classic:

                    UpdateCategorizedLinkState(ClassicLinksPane, link);

                    break;

                case EnumLinksToFilesLinkCategory.Native:

                    UpdateCategorizedLinkState(NativeLinksPane, link);

                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// handle update categorized link state
        /// </summary>
        /// <param name="pane">panel</param>
        /// <param name="link">ole link</param>
        void UpdateCategorizedLinkState(IUserControlCategorizedLinksToFiles pane, IWOleLink link)
        {
            // This uses link.LinkState.Value without a guard, so LinkState must be set before the
            // call.
            Log.Debug($"update {pane.PaneTitle}, link: {link.SourceFullName}, state: {link.LinkState.Value}");

            pane.UpdateLinkState(link);
        }

        /// <summary>
        /// force show blank view message
        /// </summary>
        public void OnShowBlankViewMessage()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnShowBlankViewMessage();
                });

                return;
            }

            Log.Debug("show blank view");

            panelBlank.Visible = true;
        }

        /// <summary>
        /// check link source status by comparing latest version information 
        /// and download local available check status.
        /// </summary>
        /// <param name="link">the link</param>
        public void OnCheckLinkSourceStatus(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnCheckLinkSourceStatus(link);
                });

                return;
            }

            Log.Debug("fire CheckLinkStatus event");

            // Check link status
            CheckLinkStatus?.Invoke(this, link);
        }

        /// <summary>
        /// show OLE link source properties by launching appropriate DMS UI
        /// </summary>
        /// <param name="link">the link</param>
        public void OnShowLinkSourceProperties(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnShowLinkSourceProperties(link);
                });

                return;
            }

            Log.Debug("fire ShowLinkSourceProperties event");

            ShowLinkSourceProperties?.Invoke(this, link);
        }

        /// <summary>
        /// show OLE link source timeline by launching appropriate KC UI
        /// </summary>
        /// <param name="link">the link</param>
        public void OnShowLinkSourceTimeline(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnShowLinkSourceTimeline(link);
                });

                return;
            }

            Log.Debug("fire ShowLinkSourceTimeline event");

            ShowLinkSourceTimeline?.Invoke(this, link);
        }

        /// <summary>
        /// show OLE link source preview
        /// </summary>
        /// <param name="link">the link</param>
        public void OnPreviewLinkSource(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnPreviewLinkSource(link);
                });

                return;
            }

            Log.Debug("fire PreviewLinkSource event");

            PreviewLinkSource?.Invoke(this, link);
        }

        /// <summary>
        /// insert an OLE object link (just the pointer; no creation of a file to hold the OLE object)
        /// </summary>
        public void OnInsertLinkFromWork()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnInsertLinkFromWork();
                });

                return;
            }

            // The post-action refresh is raised only when someone handles InsertLink. The handler
            // fills OleLink and the refresh flags on the same args object, which ViewRefresh then
            // carries.
            if (InsertLink != null)
            {
                Log.Debug($"fire InsertLink event");

                var eventArgs = new WOleLinkActionEventArgs();
                InsertLink(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// Each overload copies the handler's RequestRefresh and RequestSyncOnDrive flags into
        /// ViewRefresh. This must run after the action event returns, because the handler sets
        /// those flags.
        /// </summary>
        void OnPostOleLinkAction(WOleLinkActionEventArgs e)
        {
            ViewRefresh?.Invoke(this, new WLinksToFilesViewRefreshEventArgs()
            {
                RequestRefresh = e.RequestRefresh,
                RequestSyncOnDrive = e.RequestSyncOnDrive,
                Links = new IWOleLink[] { e.OleLink }
            });
        }

        /// <summary>
        /// This overload also carries LinkId, so a refresh can target a single link instance.
        /// </summary>
        void OnPostOleLinkAction(WOleLinkInstanceActionEventArgs e)
        {
            ViewRefresh?.Invoke(this, new WLinksToFilesViewRefreshEventArgs()
            {
                RequestRefresh = e.RequestRefresh,
                RequestSyncOnDrive = e.RequestSyncOnDrive,
                Links = new IWOleLink[] { e.OleLink },
                LinkId = e.LinkId
            });
        }

        void OnPostOleLinkAction(WOleLinksActionEventArgs e)
        {
            ViewRefresh?.Invoke(this, new WLinksToFilesViewRefreshEventArgs()
            {
                RequestRefresh = e.RequestRefresh,
                RequestSyncOnDrive = e.RequestSyncOnDrive,
                Links = e.OleLinks
            });
        }

        /// <summary>
        /// insert an ole object link from work as an icon
        /// </summary>
        public void OnInsertLinkAsIconFromWork()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnInsertLinkAsIconFromWork();
                });

                return;
            }

            if (InsertLinkAsIcon != null)
            {
                Log.Debug($"fire InsertLinkAsIcon event");

                var eventArgs = new WOleLinkActionEventArgs();
                InsertLinkAsIcon(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// insert an file link (just the pointer; no creation of a file to hold the OLE object)
        /// </summary>
        public void OnInsertLinkFromLocal()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnInsertLinkFromLocal();
                });

                return;
            }

            if (InsertLinkFromLocal != null)
            {
                Log.Debug($"fire InsertLinkFromLocal event");

                var eventArgs = new WOleLinkActionEventArgs();
                InsertLinkFromLocal(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// insert an ole object link from local as an icon
        /// </summary>
        public void OnInsertLinkAsIconFromLocal()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnInsertLinkAsIconFromLocal();
                });

                return;
            }

            if (InsertLinkFromLocalAsIcon != null)
            {
                Log.Debug($"fire InsertLinkFromLocalAsIcon event");

                var eventArgs = new WOleLinkActionEventArgs();
                InsertLinkFromLocalAsIcon(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// update file (update link version)
        /// </summary>
        /// <param name="link">link</param>
        public void OnUpdateLink(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnUpdateLink(link);
                });

                return;
            }

            if (UpdateLinks != null)
            {
                Log.Debug($"fire UpdateLinks event");

                var eventArgs = new WOleLinksActionEventArgs()
                {
                    OleLinks = new IWOleLink[] { link }
                };

                UpdateLinks(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// break ole link (break link to file in user folder)
        /// </summary>
        /// <param name="link">link</param>
        public void OnBreakLink(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnBreakLink(link);
                });

                return;
            }

            if (BreakLink != null)
            {
                Log.Debug($"fire BreakLink event");

                var eventArgs = new WOleLinksActionEventArgs()
                {
                    OleLinks = new IWOleLink[]{link}
                };
                BreakLink(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// break ole link instance (break ole link instance in file)
        /// </summary>
        /// <param name="link">link</param>
        /// <param name="linkId">link id</param>
        public void OnBreakLinkInstance(IWOleLink link, string linkId)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnBreakLinkInstance(link, linkId);
                });

                return;
            }

            if (BreakLinkInstance != null)
            {
                Log.Debug($"fire BreakLinkInstance event");

                var eventArgs = new WOleLinkInstanceActionEventArgs()
                {
                    OleLink = link,
                    LinkId = linkId
                };
                BreakLinkInstance(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// change ole link source
        /// </summary>
        /// <param name="link">link</param>
        public void OnChangeSource(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnChangeSource(link);
                });

                return;
            }

            if (ChangeLinkSource != null)
            {
                Log.Debug($"fire ChangeLinkSource event");

                var eventArgs = new WOleLinkChangeSourceEventArgs()
                {
                    OleLink = link
                };
                ChangeLinkSource(this, eventArgs);

                // The args are cast to WOleLinkActionEventArgs to pick the single-link overload,
                // so a NewDriveFilePath is not passed into the refresh.
                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// change ole link source to another known link
        /// </summary>
        /// <param name="link">the ole link</param>
        /// <param name="newDriveFilePath">the new drive file path to change link to</param>
        public void OnChangeSource(IWOleLink link, string newDriveFilePath)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnChangeSource(link, newDriveFilePath);
                });

                return;
            }

            if (ChangeLinkSource != null)
            {
                Log.Debug($"fire ChangeLinkSource event, new_drive_file_path: {newDriveFilePath}");

                var eventArgs = new WOleLinkChangeSourceEventArgs()
                {
                    OleLink = link,
                    NewDriveFilePath = newDriveFilePath
                };
                ChangeLinkSource(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// change ole link instance source
        /// </summary>
        /// <param name="link">link</param>
        /// <param name="linkId">link id</param>
        public void OnLinkInstanceChangeSource(IWOleLink link, string linkId)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnLinkInstanceChangeSource(link, linkId);
                });

                return;
            }

            if (ChangeLinkInstanceSource != null)
            {
                Log.Debug($"fire ChangeLinkInstanceSource event");

                var eventArgs = new WOleLinkInstanceChangeSourceEventArgs()
                {
                    OleLink = link,
                    LinkId = linkId
                };
                ChangeLinkInstanceSource(this, eventArgs);

                // The cast chooses the single-link overload, so LinkId is not forwarded to
                // ViewRefresh here. The instance overload of OnPostOleLinkAction does forward it.
                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// change one link instance to another with a new drive file path
        /// </summary>
        /// <param name="link">ole link</param>
        /// <param name="linkId">link id</param>
        /// <param name="newDriveFilePath">new drive file path</param>
        public void OnLinkInstanceChangeSource(IWOleLink link, string linkId, string newDriveFilePath)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnLinkInstanceChangeSource(link, linkId, newDriveFilePath);
                });

                return;
            }

            if (ChangeLinkInstanceSource != null)
            {
                Log.Debug($"fire ChangeLinkSource event, new_drive_file_path: {newDriveFilePath}");

                var eventArgs = new WOleLinkInstanceChangeSourceEventArgs()
                {
                    OleLink = link,
                    LinkId = linkId,
                    NewDriveFilePath = newDriveFilePath
                };
                ChangeLinkInstanceSource(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// edit link source
        /// </summary>
        /// <param name="link">link</param>
        public void OnEditLinkSource(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnEditLinkSource(link);
                });

                return;
            }

            if (EditLinkSource != null)
            {
                Log.Debug($"fire EditLinkSource event");

                var eventArgs = new WOleLinkActionEventArgs()
                {
                    OleLink = link
                };
                EditLinkSource(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// view the source (it could either go to user folder or worksite explorer)
        /// </summary>
        /// <param name="link">link</param>
        public void OnViewLinkSource(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnViewLinkSource(link);
                });

                return;
            }

            if (ViewLinkSource != null)
            {
                Log.Debug($"fire ViewLinkSource event");

                var eventArgs = new WOleLinkActionEventArgs()
                {
                    OleLink = link
                };
                ViewLinkSource(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// convert classic OLE link to native OLE link
        /// </summary>
        /// <param name="link">link</param>
        public void OnConvertLink(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnConvertLink(link);
                });

                return;
            }

            Log.Debug("fire ConvertLink event");

            // Convert, check-status, preview, properties and timeline raise their event directly,
            // with no args object and no follow-up refresh.
            ConvertLink?.Invoke(this, link);
        }

        /// <summary>
        /// import a single link
        /// </summary>
        /// <param name="link">link</param>
        public void OnImportLink(IWOleLink link)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnImportLink(link);
                });

                return;
            }

            if (ImportLinks != null)
            {
                Log.Debug($"fire ImportLinks event");

                var eventArgs = new WOleLinksActionEventArgs()
                {
                    OleLinks = new IWOleLink[] { link }
                };
                ImportLinks(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// goto link instance
        /// </summary>
        /// <param name="link">link</param>
        /// <param name="linkId">link id</param>
        public void OnGotoLinkInstance(IWOleLink link, string linkId)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnGotoLinkInstance(link, linkId);
                });

                return;
            }

            if (GotoLinkInstance != null)
            {
                Log.Debug($"fire GotoLinkInstance event");

                var eventArgs = new WOleLinkInstanceActionEventArgs()
                {
                    OleLink = link,
                    LinkId = linkId
                };
                // GotoLinkInstance raises no ViewRefresh afterwards; navigation alone does not
                // change the list.
                GotoLinkInstance(this, eventArgs);

            }
        }

        /// <summary>
        /// if we want to have a button for all links for each category
        /// </summary>
        /// <param name="links">links</param>
        public void OnUpdateLinks(IWOleLink[] links)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnUpdateLinks(links);
                });

                return;
            }

            if (UpdateLinks != null)
            {
                Log.Debug($"fire UpdateLinks event");

                var eventArgs = new WOleLinksActionEventArgs()
                {
                    OleLinks = links
                };

                UpdateLinks(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// if we want to have a button for all links for each category
        /// </summary>
        /// <param name="links">links</param>
        public void OnConvertLinks(IWOleLink[] links)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnConvertLinks(links);
                });

                return;
            }

            Log.Debug("fire ConvertLinks event");

            ConvertLinks?.Invoke(this, links);
        }

        /// <summary>
        /// if we want to have a button for all links for each category
        /// </summary>
        /// <param name="links">links</param>
        public void OnImportLinks(IWOleLink[] links)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnImportLinks(links);
                });

                return;
            }

            if (ImportLinks != null)
            {
                Log.Debug($"fire ImportLinks event");

                var eventArgs = new WOleLinksActionEventArgs()
                {
                    OleLinks = links
                };
                ImportLinks(this, eventArgs);

                OnPostOleLinkAction(eventArgs);
            }
        }

        /// <summary>
        /// force refresh
        /// </summary>
        public void OnForceRefresh()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    OnForceRefresh();
                });

                return;
            }

            Log.Debug("fire RefreshView event");

            RefreshView?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// sync a link source on drive
        /// </summary>
        /// <param name="link">link</param>
        /// <returns>sync id</returns>
        public string OnSyncLinkSourceOnDrive(IWOleLink link)
        {
            string ret = string.Empty;

            // Invoke is synchronous, so the value set inside the lambda is ready before ret is
            // returned. This is unlike the void handlers, which return straight after Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    ret = OnSyncLinkSourceOnDrive(link);
                });
            }
            else if (SyncLinkSourceOnDrive != null)
            {
                Log.Debug("fire SyncLinkSourceOnDrive event");

                var eventArgs = new WOleLinkSyncOnDriveEventArgs()
                {
                    OleLink = link
                };
                SyncLinkSourceOnDrive(this, eventArgs);

                // A SyncId is returned only when a handler sets Result. Otherwise, or when there
                // is no subscriber, the caller gets an empty string.
                if(eventArgs.Result)
                {
                    ret = eventArgs.SyncId;
                }
            }

            return ret;
        }

        /// <summary>
        /// query a sync on drive link source
        /// </summary>
        /// <param name="link">original link</param>
        /// <param name="syncId">sync id</param>
        /// <returns>result and synced path</returns>
        public Tuple<bool, string> OnSyncLinkSourceOnDriveQuery(IWOleLink link, string syncId)
        {
            // The default is (false, empty) when nobody handles the query.
            Tuple<bool, string> ret = new Tuple<bool, string>(false, string.Empty);

            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    ret = OnSyncLinkSourceOnDriveQuery(link, syncId);
                });
            }
            else if (SyncLinkSourceOnDriveQuery != null)
            {
                Log.Debug($"fire SyncLinkSourceOnDriveQuery event, sync_id: {syncId}");

                var eventArgs = new WOleLinkSyncOnDriveQueryEventArgs()
                {
                    OleLink = link,
                    SyncId = syncId
                };
                SyncLinkSourceOnDriveQuery(this, eventArgs);

                // The handler's Result and DriveFilePath are passed back unchanged, with no check
                // on the path.
                ret = new Tuple<bool, string>(eventArgs.Result, eventArgs.DriveFilePath);
            }

            return ret;
        }

        /// <summary>
        /// take a snapshot of our automation control
        /// </summary>
        /// <returns>snapshot formatted in json</returns>
        public string OnTakeSnapshot()
        {
            string ret = string.Empty;

            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    ret = OnTakeSnapshot();
                });
            }
            else
            {
                try
                {
                    var spy = WAutomationControlSpy.CreateInstance(this.Handle);
                    // If CreateInstance returns null, ret becomes null, not empty. If it throws,
                    // ret stays empty after the error is logged.
                    ret = spy?.TakeSnapshot();
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.Unhandled, e);
                }
            }

            return ret;
        }

        #endregion IEditLinksToFilesView

        #region event handlers

        void Hook()
        {
            // default events
            this.Load += WEditLinksToFilesControl_Load;
            // ViewDestroyed is tied to handle destruction, not to Dispose. A handle that is
            // re-created may therefore raise it more than once.
            this.HandleDestroyed += WEditLinksToFilesControl_HandleDestroyed;

            // insert links pane events
            buttonRefresh.Click += ButtonRefresh_Click;
            buttonInsertLink.Click += ButtonInsertLink_Click;
            buttonInsertLink.GotFocus += ButtonInsertLink_GotFocus;
            buttonInsertLinkDropdown.Click += ButtonInsertLinkDropdown_Click;
            insertIconLinkToolStripMenuItem.Click += InsertIconLinkToolStripMenuItem_Click;
            insertLocalLinkToolStripMenuItem.Click += InsertLocalLinkToolStripMenuItem_Click;
            insertLocalIconLinkToolStripMenuItem.Click += InsertLocalIconLinkToolStripMenuItem_Click;

            // hook owner draw menu events
            OwnerDrawInsertLinkMenu = new OwnerDrawOleLinkContextMenu();
            // The scale factor is AutoScaleDimensions divided by 6 and 13. At 6x13 font units the
            // factor is 1x1; at 12x26 it is 2x2.
            OwnerDrawInsertLinkMenu.Hook(contextMenuStripInsertLink, new SizeF(AutoScaleDimensions.Width / 6f, AutoScaleDimensions.Height / 13f), false);

            // The enhanced accessibility option is read once, when the handlers are hooked.
            // Toggling it later does not change labelMessage's tabbing until a new control is
            // built.
            if (WOptionsSettings.Accessibility.Enhanced)
            {
                labelMessage.AutoTabbing = true;
                labelMessage.TabbingOut += LabelMessage_TabbingOut;
            }
            else
            {
                labelMessage.DisableEnhancedAccessibility();
            }
        }

        /// <summary>
        /// Object Handler for the insert link as native
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        void InsertLocalIconLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Debug("fire ViewLinkAction (InsertNativeLinkAsIcon) event");

                ViewLinkAction?.Invoke(this, new WLinksToFilesViewLinkActionEventArgs()
                {
                    Action = EnumOleLinkAction.NativeIconLinkInsert
                });
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        /// <summary>
        /// Object Handler for the insert link as native
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        void InsertLocalLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Debug("fire ViewLinkAction (InsertNativeLink) event");

                ViewLinkAction?.Invoke(this, new WLinksToFilesViewLinkActionEventArgs()
                {
                    Action = EnumOleLinkAction.NativeLinkInsert
                });
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        /// <summary>
        /// Object Handler for the insert link as icon
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        void InsertIconLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Debug("fire ViewLinkAction (InsertLinkAsIcon) event");

                ViewLinkAction?.Invoke(this, new WLinksToFilesViewLinkActionEventArgs()
                {
                    Action = EnumOleLinkAction.IconLinkInsert
                });
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        /// <summary>
        /// Object handler for the drop down click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        void ButtonInsertLinkDropdown_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Debug("show insert link dropdown menu");

                // where to pop the menu
                Point point = PointToScreen(buttonInsertLink.Location);
                // The menu opens 1 pixel below the insert button's bottom edge.
                point.Y += buttonInsertLink.Height + 1;

                // check boundary
                if (point.Y + contextMenuStripInsertLink.Height > Screen.PrimaryScreen.WorkingArea.Bottom)
                {
                    // move up to fit
                    point.Y = Screen.PrimaryScreen.WorkingArea.Bottom - contextMenuStripInsertLink.Height;
                }

                contextMenuStripInsertLink.Show(point);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        void ButtonInsertLink_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Debug("fire ViewLinkAction (InsertLink) event");

                ViewLinkAction?.Invoke(this, new WLinksToFilesViewLinkActionEventArgs()
                {
                    Action = EnumOleLinkAction.LinkInsert
                });
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        /// <summary>
        /// Starts true so the first focus arrival on the insert button is treated as a tab-in that
        /// must be bounced. After the bounce it is false, so the focus that lands back here from
        /// the shift-tab is kept and the flag resets to true.
        /// </summary>
        bool _tabOut = true; // onClick by default

        void ButtonInsertLink_GotFocus(object sender, EventArgs e)
        {
            // Unlike the label tabbing, this is read on each focus, so the focus bounce follows
            // the current setting.
            if(!WOptionsSettings.Accessibility.Enhanced)
            {
                return;
            }

            // Moving focus to the dropdown and then sending shift-tab makes focus step back onto
            // this button. That second GotFocus sees the flag cleared and stops there, so the
            // bounce runs once per entry and does not loop.
            if (_tabOut)
            {
                // move focus to the drop down button
                buttonInsertLinkDropdown.Focus();
                _tabOut = false;

                // shift tab
                SendKeys.Send("+{TAB}");
            }
            else
            {
                // stop, user has safely tab in, next time tab out
                _tabOut = true;
            }
        }

        /// <summary>
        /// handle control handle destroyed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void WEditLinksToFilesControl_HandleDestroyed(object sender, EventArgs e)
        {
            try
            {
                Log.Debug($"link pane control handle is destroyed");

                this.ViewDestroyed?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        /// <summary>
        /// handle user clicking the refresh button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // A click goes through the same public path as external callers, so RefreshView is
                // raised on the UI thread.
                this.OnForceRefresh();
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        /// <summary>
        /// handle the control load event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void WEditLinksToFilesControl_Load(object sender, EventArgs e)
        {
            // only gets called once even if the dialog opens and closes multiple times
            Log.Debug($"load link pane control");

            // perform initialization tasks
            try
            {
                // Layout is suspended while the panes are built and added, so docking is computed
                // once at ResumeLayout. ViewLoad is raised after that, so the presenter sees fully
                // built panes. If an earlier step throws, ResumeLayout and ViewLoad are skipped.
                this.SuspendLayout();

                LoadInsertPane();

                LoadBlankMessagePane();

                AddCategorizedLinkPanes();

                // hiding insert menu items for excel
                HideInsertIconMenuItems();

                this.ResumeLayout();

                ViewLoad?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        private void HideInsertIconMenuItems()
        { 
            // The icon insert items are hidden only in Excel. The option
            // "HideInsertIconLinkCommands" defaults to true when it is not set.
            if(WIntegratedAppFactory.MatchCurrentProcess("excel") 
                && WOptionsManager.GetOptionValueAsBoolean(WGlobals.WOptions, "integration", "HideInsertIconLinkCommands", true))
            { 
                insertIconLinkToolStripMenuItem.Visible = false;
                insertLocalIconLinkToolStripMenuItem.Visible = false;
                // The menu height is reduced by both hidden items' heights, so the boundary check
                // in the dropdown click uses the smaller menu. This runs once at load; nothing
                // shown makes the items visible again or restores the height.
                contextMenuStripInsertLink.Height -= insertIconLinkToolStripMenuItem.Height + insertLocalIconLinkToolStripMenuItem.Height;
            }
        }

        /// <summary>
        /// load insert pane
        /// </summary>
        private void LoadInsertPane()
        {

            // dropdown arrow
            buttonInsertLinkDropdown.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.MenuDropdown);

            // refresh button
            buttonRefresh.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Refresh);
        }

        /// <summary>
        /// load blank view panel
        /// </summary>
        private void LoadBlankMessagePane()
        {
            // The blank message starts hidden. It is shown only by OnShowBlankViewMessage and
            // hidden again by the first non-empty list.
            panelBlank.Visible = false;

            // user info icon
            pictureBoxInfo.Image = WLinksToFilesLoadedImages.GetImage(WLinksToFilesLoadedImages.EWorkImages.Properties);
        }

        /// <summary>
        /// add categorized links panes starting from the bottom so that users see 'Work' category first
        /// </summary>
        private void AddCategorizedLinkPanes()
        {
            // positions
            int tabIndex = panelLinks.Controls.Count;

            CreateWorkLinksPane(tabIndex++);

            CreateClassicLinksPane(tabIndex++);

            CreateNativeLinksPane(tabIndex);

            // z order
            panelLinks.Controls.Add(NativeLinksPane as Control);
            panelLinks.Controls.Add(ClassicLinksPane as Control);
            panelLinks.Controls.Add(WorkLinksPane as Control);
        }

        /// <summary>
        /// create work link pane
        /// </summary>
        /// <param name="tabIndex">tab index</param>
        void CreateWorkLinksPane(int tabIndex)
        {
            // work pane
            WorkLinksPane = UserControlCategorizedLinksToFiles.CreateInstance("workLinksPane1", tabIndex);
            // Each pane starts hidden; SetAndShow reveals it when links arrive.
            WorkLinksPane.PaneVisible = false;
            WorkLinksPane.LinkCategory = EnumLinksToFilesLinkCategory.Work;
            WorkLinksPane.PaneTitle = LocalizableResources.CAPTION_DALDATIA_LINKS;
            WorkLinksPane.PaneActionTitle = LocalizableResources.IDS_LABEL_UPDATE;
            WorkLinksPane.PaneBannerColor = Color.FromArgb(0xe6, 0xf2, 0xfa);

            WorkLinksPane.PaneAction = EnumOleLinkAction.LinkUpdate;
            WorkLinksPane.PaneActionTooltipText = LocalizableResources.TOOLTIP_UPDATE_WORK_LINKS;

            // hook event handlers
            WorkLinksPane.LinkInstanceAction += CategorizedLinksPane_LinkInstanceAction;
            WorkLinksPane.LinksAction += CategorizedLinksPane_LinksAction;
        }

        /// <summary>
        /// handle links action
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event argument</param>
        private void CategorizedLinksPane_LinksAction(object sender, WLinksToFilesViewLinksActionEventArgs e)
        {
            try
            {
                Log.Debug($"fire ViewLinksAction event");

                ViewLinksAction?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        /// <summary>
        /// handle link instance action
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event argument</param>
        private void CategorizedLinksPane_LinkInstanceAction(object sender, WLinksToFilesViewLinkInstanceActionEventArgs e)
        {
            try
            {
                Log.Debug($"fire ViewLinkInstanceAction event");

                ViewLinkInstanceAction?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, ex);
            }
        }

        /// <summary>
        /// create classic link pane
        /// </summary>
        /// <param name="tabIndex">tab index</param>
        void CreateClassicLinksPane(int tabIndex)
        {
            ClassicLinksPane = UserControlCategorizedLinksToFiles.CreateInstance("classicLinksPane1", tabIndex);
            ClassicLinksPane.PaneVisible = false;
            ClassicLinksPane.LinkCategory = EnumLinksToFilesLinkCategory.Classic;
            ClassicLinksPane.PaneTitle = LocalizableResources.CAPTION_CLASSIC_DALDATIA_LINKS;
            ClassicLinksPane.PaneActionTitle = LocalizableResources.IDS_UPGRADE_LABEL;
            ClassicLinksPane.PaneBannerColor = Color.FromArgb(0xfd, 0xf7, 0xdd);

            ClassicLinksPane.PaneAction = EnumOleLinkAction.LinkClassicConvert;
            ClassicLinksPane.PaneActionTooltipText = LocalizableResources.TOOLTIP_CONVERT_CLASS_LINKS;

            // hook event handlers
            ClassicLinksPane.LinkInstanceAction += CategorizedLinksPane_LinkInstanceAction;
            ClassicLinksPane.LinksAction += CategorizedLinksPane_LinksAction;
        }

        /// <summary>
        /// create native link pane
        /// </summary>
        /// <param name="tabIndex">tab index</param>
        void CreateNativeLinksPane(int tabIndex)
        {
            NativeLinksPane = UserControlCategorizedLinksToFiles.CreateInstance("nativeLinksPane1", tabIndex);
            NativeLinksPane.PaneVisible = false;
            NativeLinksPane.LinkCategory = EnumLinksToFilesLinkCategory.Native;
            NativeLinksPane.PaneTitle = LocalizableResources.CAPTION_NATIVE_LINKS;
            NativeLinksPane.PaneActionTitle = LocalizableResources.Jaldenex_WSSave;
            NativeLinksPane.PaneBannerColor = Color.FromArgb(0xfd, 0xf7, 0xdd);

            NativeLinksPane.PaneAction = EnumOleLinkAction.LinkNativeConvert;
            NativeLinksPane.PaneActionTooltipText = LocalizableResources.TOOLTIP_SAVE_NATIVE_LINKS_TO_DALDATIA;

            // hook event handlers
            NativeLinksPane.LinkInstanceAction += CategorizedLinksPane_LinkInstanceAction;
            NativeLinksPane.LinksAction += CategorizedLinksPane_LinksAction;
        }

        /// <summary>
        /// clear view
        /// </summary>
        public void OnClearView()
        {
            Log.Debug($"clear the view");

            // clear categorized links panes
            WorkLinksPane.ClearAndHide();
            ClassicLinksPane.ClearAndHide();
            NativeLinksPane.ClearAndHide();
        }

        /// <summary>
        /// handle control tabbing out
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        void LabelMessage_TabbingOut(object sender, EventArgs e)
        {
            // Waits 1000 ms on a background task before trying to tab out. The UI thread is not
            // blocked, and TryTabOut marshals back to it.
            IWorkTask.Run_Async(() =>
            {
                IWorkThread.Sleep(1000);

                TryTabOut(labelMessage);
            });
        }

        /// <summary>
        /// try tab out
        /// </summary>
        /// <param name="label">custom label control</param>
        void TryTabOut(CustomLabel label)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    // route to ui thread
                    TryTabOut(label);
                });

                return;
            }

            try
            {
                // The focus is checked again after the delay, so a user who has moved on in the
                // meantime is not tabbed away.
                if (label.Focused && label.AutoTabbing)
                {
                    TabToNextControl(label);
                }
            }
            catch(Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.Unhandled, e);
            }
        }

        /// <summary>
        /// tab to next control
        /// </summary>
        /// <param name="ctrl">control with focus</param>
        /// <returns>true if successfully tabbed to next control, otherwise, false</returns>
        bool TabToNextControl(Control ctrl)
        {
            if(ctrl == null)
            {
                return false;
            }
            
            Control userControl = GetUserControl(ctrl);
            
            // Moves forward from the currently active control, wrapping and including nested
            // controls, inside the nearest WEditLinksToFilesControl ancestor. It returns false
            // when there is no such ancestor.
            return userControl?.SelectNextControl(this.ActiveControl, true, true, true, true) ?? false;
        }

        /// <summary>
        /// get the parent user control of the child
        /// </summary>
        /// <param name="child">control</param>
        /// <returns>parent user control</returns>
        Control GetUserControl(Control child)
        {
            // Climbs parents recursively until it reaches an instance of this control type; a
            // detached control yields null.
            if (child.Parent is WEditLinksToFilesControl)
            {
                return child.Parent as WEditLinksToFilesControl;
            }

            if (child.Parent == null)
            {
                return null;
            }

            return GetUserControl(child.Parent);
        }
        #endregion event handlers
    }
}

/*
 * Hosts a Chromium-based DotNetBrowser page inside a WinForms UserControl and connects page
 * script, network requests, zoom keys and drag-and-drop to the host. The constructor sets
 * process-wide Chromium options and logging first. InitializeDotNetBrowser then gets a
 * BrowserContext from the virtual CreateBrowserContext, builds the Browser, registers protocol
 * handlers, hooks events and docks the view. The extended subclass hands every instance one shared
 * context under a lock, while the base class gives each instance its own numbered profile
 * directory. After that, events do the work: script-context creation injects the host object into
 * window, main-frame cache failures clear the cache and reload the last ShowPage URL, and
 * ResetDotNetBrowserControl tears down the browser and rebuilds it through
 * InitializeDotNetBrowser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using DotNetBrowser;
using DotNetBrowser.Events;
using DotNetBrowser.WinForms;
using DotNetBrowser.Protocols;
using daldaTia.Utilities;
using DotNetBrowser.Script;
using Microsoft.Office.Tools;
using System.Runtime.InteropServices;

namespace daldaTia.iwBrowser
{
    /// <summary>
    /// Read-only set of protocol names, loaded once at construction from the value names under a
    /// LocalMachine registry key. A public GetEnumerator is enough for foreach to iterate it, which
    /// is how RegisterProtocols walks it without IEnumerable being implemented.
    /// </summary>
    public class CustomProtocols
    {
        const string REG_PATH = "SOFTWARE\\daldaTia\\Work\\10.0\\EMM\\WorkPane\\AllowedCustomProtocols";
        List<string> m_protocols = new List<string>();

        public CustomProtocols()
        {
            // Replaces the empty list from the field initializer, so Count and Contains reflect
            // the registry as it was when the object was built.
            m_protocols = RegistryHandler.GetValueNames(Microsoft.Win32.RegistryHive.LocalMachine, REG_PATH);
        }

        public int Count
        {
            get
            {
                return m_protocols.Count;
            }
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_protocols.GetEnumerator();
        }

        /// <summary>
        /// List&lt;string&gt;.Contains uses the default string equality, so the match is exact and
        /// case-sensitive.
        /// </summary>
        public bool Contains(string value)
        {
            return m_protocols.Contains(value);
        }
    }
    /// <summary>
    /// Control variant that returns one BrowserContext for all instances, so cookies, cache and
    /// disk storage under the shared "Tracker" directory are common to every control of this type.
    /// </summary>
    public class WDotNetBrowserControlEx : WDotNetBrowserControl
    {
        /// <summary>
        /// Common BrowserContext
        /// </summary>
        private static BrowserContext CommonBrowserContext { get; set; } = null;

        /// <summary>
        /// Common BrowserContext Parameters
        /// </summary>
        private static BrowserContextParams CommonBrowserContextParams { get; set; } = null;

        /// <summary>
        /// Locker object for creating Browser Context
        /// </summary>
        private static readonly object s_oLock = new object();

        public WDotNetBrowserControlEx() : base() { }

        public WDotNetBrowserControlEx(string sToken, int nWidth, int nHeight, IntPtr hExplorerHandle, string sLocale, string sChromiumDirectory, bool bSetChromiumDir)
            : base(sToken, nWidth, nHeight, hExplorerHandle, sLocale, sChromiumDirectory, bSetChromiumDir) { }

        /// <summary>
        /// Creates DotNet browser navigator control, used by WI
        /// Created this factory method to override and create browser context for MT
        /// </summary>
        public static Func<string, int, int, IntPtr, string, string, bool, WDotNetBrowserControlEx> Create { get; set; }
               = (sToken, nWidth, nHeight, hExplorerHandle, sLocale, sChromiumDirectory, bSetChromiumDir) => { return new WDotNetBrowserControlEx(sToken, nWidth, nHeight, hExplorerHandle, sLocale, sChromiumDirectory, bSetChromiumDir); };

        /// <summary>
        /// Overriding to create single common browser context object
        /// </summary>
        /// <returns></returns>
        protected override BrowserContext CreateBrowserContext()
        {
            // The lock stops two controls built at the same time from each creating a context. The
            // first caller creates the params and the context, and every later caller reuses them.
            lock (s_oLock)
            {
                Log.TraceEnter();

                if (CommonBrowserContextParams == null)
                {
                    // The params are fixed on first use, so AcceptLanguage keeps the UI language
                    // seen by the first instance, even if the locale changes later.
                    CommonBrowserContextParams = new BrowserContextParams(Path.Combine(BrowserPreferences.GetDefaultDataDir(), "Tracker"))
                    {
                        StorageType = StorageType.DISK,
                        AcceptLanguage = Locale.GetUserDefaultUILanguageName()
                    };
                }

                if (CommonBrowserContext == null)
                {
                    CommonBrowserContext = new BrowserContext(CommonBrowserContextParams);
                }

            }

            // Returned outside the lock. This is safe to read because the static value is only
            // ever assigned inside the lock, and it is never reset to null here.
            Log.TraceExit();
            return CommonBrowserContext;
        }
    }

    /// <summary>
    /// Base browser control. It sets process-wide Chromium options, owns one Browser and its
    /// WinForms view, and wires page, key, wheel and drag events to the host.
    /// </summary>
    public class WDotNetBrowserControl : UserControl
    {
        public String Token { get; set; }

        /// <summary>
        /// Holds the file names gathered during one drag operation. It is cleared on drag-enter and
        /// appended to on enter and drop. The capacity of 10 is only an initial size, not a limit.
        /// </summary>
        public List<String> m_sAttachments { get; set; } = new List<string>(10);

        /// <summary>
        /// Added as a Chromium switch only when debug logging is enabled.
        /// </summary>
        const int DEBUGGING_PORT = 9222;
        DotNetBrowserControl m_license = new DotNetBrowserControl();

        protected Browser                  m_oBrowser = null;
        private DotNetBrowser.WinForms.WinFormsBrowserView m_oView = null;
        private BrowserView                m_oBrowserView = null;
        private DotNetBrowserCrashHandler  m_oCrashHandler = null;
        private DotNetBrowserkDelegate     dotnetbrowserDelegate = null;
        
        /// <summary>
        /// Task Pane object
        /// </summary>
        public CustomTaskPane TaskPane = null;

        /// <summary>
        /// Default pane size. The constructor replaces these values only when it is given positive
        /// dimensions.
        /// </summary>
        private int m_nTaskPaneHeight = 500;
        private int m_nTaskPaneWidth = 450;
        /// <summary>
        /// Window handle for the primary window.
        /// </summary>
        private IntPtr ExplorerHandle = IntPtr.Zero;

        /// <summary>
        /// Handlers for script events triggered by the host object.
        /// </summary>
        private ScriptHandler m_oScriptHandler = null;

        /// <summary>
        /// Set by the main-frame loaded event and combined with Browser.Loading in DocumentLoaded.
        /// </summary>
        private bool LoadedEventFired = false;
        /// <summary>
        /// Counts cache-recovery reloads after failed main-frame loads. It is capped at 3, and it
        /// returns to 0 on browser init and after each successful main-frame load.
        /// </summary>
        protected int m_iNavigateErrCount = 0;
        #region Unmanaged function call
        /// <summary>
        /// Win32 key-to-character translation used by GetCharsFromKeys to read the character a key
        /// produces in the active layout.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int ToUnicode(uint wVirtKey, uint wScanCode, byte[] lpKeyState, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff, int cchBuff, uint wFlags);
        #endregion

        // Scrollbar height to be subracted when calculating the task pane height
        int SCROLLBAR_HEIGHT = 40;

        /// <summary>
        /// Last URL passed to ShowPage, reloaded by the failure handler. ShowHtml does not change
        /// it.
        /// </summary>
        protected String m_strURL = string.Empty;

        protected WDotNetBrowserControl()
        {

        }

        /// <summary>
        /// Chromium directory, switches and logging are process-wide BrowserPreferences. They are
        /// set here, before InitializeDotNetBrowser at the end creates the Browser.
        /// </summary>
        public WDotNetBrowserControl(String sToken, int nWidth, int nHeight, IntPtr hExplorerHandle, string sLocale = null, string sChromiumDirectory = null, bool bSetChromiumDir = true)
        {
            // When bSetChromiumDir is false, the directory is left as already configured. An empty
            // or whitespace argument falls back to the directory read from the registry settings.
            if (bSetChromiumDir)
            {
                if (string.IsNullOrWhiteSpace(sChromiumDirectory))
                {
                    BrowserPreferences.SetChromiumDir(new ReadRegCustom().EMMChromiumDirectory);
                }
                else
                {
                    BrowserPreferences.SetChromiumDir(sChromiumDirectory);
                }
            }

            // Valid Chromium locales can be found here:
            // https://source.chromium.org/chromium/chromium/src/+/main:ui/base/l10n/l10n_util.cc;l=51
            string sChromiumLocale = "--lang=" + (string.IsNullOrEmpty(sLocale) ? Locale.GetUserDefaultUILanguageName() : sLocale);

            // In debug mode, library logging goes to a file under LocalApplicationData, and the
            // folder is created if missing. The name joins the process name, ".WorkPane.", the
            // product version, a fixed middle part and the day as yyyy-MM-dd. The remote debugging
            // port switch is also added in this mode only.
            if (Log.IsDebugEnabled)
            {
                // Turn on DotNetBrowser Logging
                LoggerProvider.Instance.LoggingEnabled = true;
                LoggerProvider.Instance.FileLoggingEnabled = true;

                String sLogFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\daldaTia\Work\Logs\";
                System.IO.Directory.CreateDirectory(sLogFolder);
                LoggerProvider.Instance.OutputFile = sLogFolder + GetProcName() +  ".WorkPane." + GetProductVersion() + ".daldaTia.Work." + DateTime.Now.ToString("yyyy-MM-dd") + ".log";

                BrowserPreferences.SetChromiumSwitches("--disable-gpu", "--enable-com-in-drag-drop", "--remote-debugging-port=" + DEBUGGING_PORT,
                    sChromiumLocale);
            }
            else
            {
                BrowserPreferences.SetChromiumSwitches("--disable-gpu", "--enable-com-in-drag-drop", sChromiumLocale);
            }

            InitializeComponent();

            this.Token = sToken;

            // Reserves room for a scrollbar: a height of 600 gives 560. A height of 0 or less
            // keeps the default 500, and the same rule keeps width 450.
            if (nHeight > 0)
                m_nTaskPaneHeight = nHeight - SCROLLBAR_HEIGHT;

            if (nWidth > 0)
                m_nTaskPaneWidth = nWidth;


            ExplorerHandle = hExplorerHandle;
            // Created before InitializeDotNetBrowser so the object exists when the first script
            // context injects it into the page.
            m_oScriptHandler = new ScriptHandler(ExplorerHandle, this);
            InitializeDotNetBrowser();
        }

        private String GetProcName()
        {
            return System.Diagnostics.Process.GetCurrentProcess().ProcessName;
        }

        /// <summary>
        /// Get Work Share Dotnetbrowser process version
        /// </summary>
        /// <returns></returns>
        private static string GetProductVersion()
        {
            // Stays empty when the assembly file is missing or the version lookup throws, leaving
            // an empty version segment in the log file name.
            string productVersion = "";
            try
            {
                var versionAssembly = typeof(Log).Assembly;
                if (File.Exists(versionAssembly.Location))
                {
                    var fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(versionAssembly.Location);
                    productVersion = fileInfo.FileVersion;
                }
            }
            catch (Exception)
            { } // we can ignore as this is just getting the log file name

            return productVersion;
        }

        #region Browser Operations

        /// <summary>
        /// True only after a main-frame load event and while the browser is not loading. It needs
        /// m_oBrowser to be non-null.
        /// </summary>
        public virtual bool DocumentLoaded
        {
            get { return LoadedEventFired && !m_oBrowser.Loading; }
        }

        /// <summary>
        /// Resetting the counter gives later load failures a fresh budget of three cache-recovery
        /// retries.
        /// </summary>
        protected void Browser_DocumentLoaded(object sender, EventArgs args)
        {
            LoadedEventFired = true;
            m_iNavigateErrCount = 0;
        }

        /// <summary>
        /// Create the BrowserContext with new Profile
        /// </summary>
        /// <returns>New BrowserContext</returns>
        protected virtual BrowserContext CreateBrowserContext()
        {
            Log.TraceEnter();
            // The post-increment gives each base-class instance its own profile directory, "EMM1"
            // then "EMM2" and so on, so these instances do not share cookies or storage.
            BrowserContextParams browseContextParams = new BrowserContextParams(Path.Combine(BrowserPreferences.GetDefaultDataDir(), "EMM" + s_numBrowsers++))
            {
                StorageType = StorageType.DISK,
                AcceptLanguage = Locale.GetUserDefaultUILanguageName()
            };
            var value = new BrowserContext(browseContextParams);
            Log.TraceExit();
            return value;
        }

        /// Initializes the DotNet Browser and initializes all DotNet Browser Control properties
        protected void InitializeDotNetBrowser()
        {
            // A virtual call. The extended subclass returns the shared context here, so each of
            // its instances assigns its own delegate to the same NetworkService, and UnInitialize
            // clears the delegate only for the base class.
            BrowserContext context = CreateBrowserContext();
            dotnetbrowserDelegate = new DotNetBrowserkDelegate(null);
            context.NetworkService.NetworkDelegate = dotnetbrowserDelegate;
            this.m_oBrowser = BrowserFactory.Create(context);
            m_oBrowser.ScriptContextCreated += new DotNetBrowser.Events.ScriptContextCreatedHandler(Browser_ScriptContextCreatedEvent);
            m_oBrowser.DragEnterEvent += Browser_DragEnterEvent;
            m_oBrowser.DropEvent += Browser_DropEvent;
            m_oBrowser.FailLoadingFrameEvent += new FailLoadingFrameHandler(Browser_FailLoadingFrameEvent);
            // Any registration exception is swallowed so that initialization continues and the
            // view is still created.
            try
            {
                // Register protocol to handle download
                m_oBrowser.Context.ProtocolService.Register("iwl", new ProtocolHandler());
            }
            catch { }
            // Registers the additional protocol names listed in the registry, each with its own
            // handler.
            RegisterProtocols();

            m_oBrowser.DocumentLoadedInMainFrameEvent += Browser_DocumentLoaded;
            // Creates the WinForms view that hosts the browser rendering.
            m_oView = new WinFormsBrowserView(this.m_oBrowser);
            m_oView.Dock = DockStyle.Fill;
            // The inner view is the object SetFocus uses to move keyboard focus into the page.
            m_oBrowserView = m_oView.GetInnerView();

            this.Controls.Add(m_oView);

            m_oView.PreviewKeyDown += Browser_onKeyDownHandler;
            m_oView.MouseWheel += Browser_onMouseWheel;

            // Lets abnormal Chromium process exits be logged at fatal level.
            m_oCrashHandler = new DotNetBrowserCrashHandler();
            m_oBrowser.NativeCrashHandler = m_oCrashHandler;

            // Setting to disable spell check
            m_oBrowser.Context.SpellCheckerService.Enabled = false;

            m_iNavigateErrCount = 0;
        }

        protected void Browser_FailLoadingFrameEvent(object sender, FailLoadingEventArgs e)
        {
            try
            {
                Log.Info("Browser_FailLoadingFrameEvent Error Code - " + e.ErrorCode + "  Desc - " + e.ErrorDescription);
                // Retries only cache-related main-frame failures, at most three times: counts 0, 1
                // and 2 pass, and a third consecutive failure stops retries until a successful
                // load resets the counter. The reload runs in the ClearCache callback, after the
                // cache is cleared.
                if (m_iNavigateErrCount < 3 && CanHandleError(e))
                {
                    m_iNavigateErrCount++;
                    Log.Info("clearing cache");
                    m_oBrowser.CacheStorage.ClearCache(() =>
                    {
                        Log.Info("Reloading page");
                        m_oBrowser.LoadURL(m_strURL);
                    });
                }
            }
            catch (Exception exc)
            {
                Log.PublishException(ExceptionType.gGeneric, exc, "Browser_FailLoadingFrameEvent");
            }
        }

        private bool CanHandleError(FailLoadingEventArgs e)
        {
            bool bReturn = false;
            // A null argument or a sub-frame failure returns false. Only the listed cache error
            // codes are treated as recoverable, and every other code is logged and ignored.
            if(e != null && e.IsMainFrame)
            {
                switch (e.ErrorCode)
                {
                    case NetError.CACHE_MISS:
                    case NetError.CACHE_READ_FAILURE:
                    case NetError.CACHE_WRITE_FAILURE:
                    case NetError.CACHE_OPERATION_NOT_SUPPORTED:
                    case NetError.CACHE_OPEN_FAILURE:
                    case NetError.CACHE_CREATE_FAILURE:
                    case NetError.CACHE_RACE:
                    case NetError.CACHE_CHECKSUM_READ_FAILURE:
                    case NetError.CACHE_CHECKSUM_MISMATCH:
                        bReturn = true;
                        break;
                    default:// Ignore rest
                        Log.Info("error ignored");
                        break;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Builds a 256-byte keyboard state with the high bit set on Shift (0x10) and, for AltGr,
        /// on Ctrl and Alt (0x11, 0x12). ToUnicode then returns the characters the key yields in
        /// the current layout, with scan code 0 and flags 0. For example, Shift with D0 on a US
        /// layout gives ")". The return count is ignored and the buffer is returned as it was
        /// filled.
        /// </summary>
        public static string GetCharsFromKeys(Keys keys, bool shift, bool altGr)
        {
            var buf = new StringBuilder(256);
            var keyboardState = new byte[256];
            if (shift)
                keyboardState[0x10] = 0xff;
            if (altGr)
            {
                keyboardState[0x11] = 0xff;
                keyboardState[0x12] = 0xff;
            }
            ToUnicode((uint)keys, 0, keyboardState, buf, 256, 0);
            return buf.ToString();
        }

        /// <summary>
        /// Zooms only while Ctrl is held, in or out by the sign of the wheel delta, and does
        /// nothing for a delta of 0. BeginInvoke posts the zoom to the control's message queue, so
        /// it runs after this event returns.
        /// </summary>
        protected void Browser_onMouseWheel(object sender, MouseEventArgs e)
        {
            if (ModifierKeys.HasFlag(Keys.Control))
            {
                if (e.Delta > 0)
                {
                    this.BeginInvoke(new Action(() =>
                    {
                        ZoomIn();
                    }));
                }
                else if (e.Delta < 0)
                {
                    this.BeginInvoke(new Action(() =>
                    {
                        ZoomOut();
                    }));
                }
            }
        }

        /// <summary>
        /// Saves the new level so that Browser_ScriptContextCreatedEvent restores it when the next
        /// page's script context is created.
        /// </summary>
        private void ZoomIn()
        {
            m_oBrowser.ZoomIn();
            Preferences.SetZoomLevel(m_oBrowser.ZoomLevel);
        }

        private void ZoomOut()
        {
            m_oBrowser.ZoomOut();
            Preferences.SetZoomLevel(m_oBrowser.ZoomLevel);
        }

        /// <summary>
        /// Handle special key combinations
        /// </summary>
        protected void Browser_onKeyDownHandler(object sender, PreviewKeyDownEventArgs e)
        {
            // The character lookup passes false for AltGr, so the Ctrl state is not set. keyChar
            // is therefore the plain character, which lets Ctrl+Shift+= on a US layout match "+"
            // and zoom in. Branches are tested in order, and the first match wins.
            if (e.Control)
            {
                string keyChar = GetCharsFromKeys(e.KeyCode, e.Shift, false);
                if (Keys.Oemplus == e.KeyCode || Keys.Add == e.KeyCode || "+" == keyChar) // Ctrl +
                {
                    ZoomIn();
                }
                else if (Keys.OemMinus == e.KeyCode || Keys.Subtract == e.KeyCode || "-" == keyChar) // Ctrl -
                {
                    ZoomOut();
                }
                else if (e.Shift && Keys.Delete == e.KeyCode) // Ctrl + Shift + Del
                {
                    // Clears the cache without a callback, so no reload follows.
                    m_oBrowser.CacheStorage.ClearCache();
                }
                else if (Keys.F5 == e.KeyCode) // Ctrl + F5
                {
                    // reload page without cache
                    m_oBrowser.Reload();
                }
                else if (Keys.D0 == e.KeyCode || "0" == keyChar) // Ctrl + 0
                {
                    m_oBrowser.ZoomReset();
                }
            }
        }

        /// <summary>
        /// Runs the same collection as drag-enter without clearing first. A file gathered on enter
        /// as "a.txt" is seen again on drop and added as "a_1.txt".
        /// </summary>
        private void Browser_DropEvent(object sender, DragDropEventArgs e)
        {
            try
            {
                Log.Info("Browser_DropEvent - ");
                HandleDragAndDrop(sender, e);
            }
            catch (Exception exc)
            {
                Log.PublishException(ExceptionType.gGeneric, exc, "Browser_DropEvent");
            }
        }

        /// <summary>
        /// Wraps the drag data and reads the shell file-group descriptor, trying the Unicode format
        /// first and then the ANSI one, to get the names of the dragged items. Nothing is added
        /// when neither format is present, and any exception is logged.
        /// </summary>
        private void HandleDragAndDrop(object sender, DragDropEventArgs e)
        {
            try
            {
                if (e.DataObject != null)
                {
                    Object oObj = new OutlookDataObject(new System.Windows.Forms.DataObject(e.DataObject));

                    String[] saFiles = (String[])((OutlookDataObject)oObj).GetData("FileGroupDescriptorW");

                    if (null == saFiles)
                        saFiles = (String[])((OutlookDataObject)oObj).GetData("FileGroupDescriptor");

                    if (null != saFiles)
                    {
                        //saFiles has double entries of attachment files in it, because of GetDataPresent being called twice
                        int nCtr = 1;
                        // A name already in the list gets "_n" inserted before its extension,
                        // where n counts renames within this call and restarts at 1 on each call.
                        // For example, "report.pdf" becomes "report_1.pdf", and the next duplicate
                        // "notes.txt" becomes "notes_2.txt". A renamed name is not checked against
                        // the list again.
                        for (int i = 0; i < saFiles.Length; i++)
                        {
                            string sFileName = saFiles[i];
                            if (m_sAttachments.Contains(sFileName))
                            {
                                String extTarget = "";
                                int ndx = sFileName.LastIndexOf(".");
                                // A dot at index 0 or no dot (-1) leaves the name unchanged, so
                                // that duplicate is added as it is.
                                if (0 < ndx)
                                {
                                    extTarget = sFileName.Substring(0, ndx);
                                    sFileName = extTarget + "_" + (nCtr++) + sFileName.Substring(ndx);
                                }
                            }
                            Log.Info("HandleDragAndDrop - " + sFileName);
                            m_sAttachments.Add(sFileName);
                        }
                    }
                    else
                    {
                        Log.Info("HandleDragAndDrop - unable to get FileGroupDescriptor");
                    }
                }
            }
            catch (Exception exc)
            {
                Log.PublishException(ExceptionType.gGeneric, exc, "HandleDragAndDrop");
            }
        }

        /// <summary>
        /// Clearing here makes each drag start with an empty list before the names are gathered.
        /// </summary>
        private void Browser_DragEnterEvent(object sender, DragDropEventArgs e)
        {
            try
            {
                Log.Info("Browser_DragEnterEvent - ");
                m_sAttachments.Clear();
                HandleDragAndDrop(sender, e);
            }
            catch (Exception exc)
            {
                Log.PublishException(ExceptionType.gGeneric, exc, "Browser_DragEnterEvent");
            }
        }

        #endregion


        /// <summary>
        /// Detaches the browser: it removes the script hook, stops loading and drops the reference,
        /// then removes the view and its key and wheel handlers. If m_oView is null, the exception
        /// is caught and logged.
        /// </summary>
        public void UnInitialize()
        {
            try
            {
                if (null != m_oBrowser)
                {
                    m_oBrowser.ScriptContextCreated -= Browser_ScriptContextCreatedEvent;
                    if (!(this is WDotNetBrowserControlEx))
                        m_oView.Browser.Context.NetworkService.NetworkDelegate = null;
                    m_oBrowser.Stop();
                    m_oBrowser = null;
                }

                this.Controls.Remove(m_oView);

                m_oView.PreviewKeyDown -= Browser_onKeyDownHandler;
                m_oView.MouseWheel -= Browser_onMouseWheel;               
            }
            catch (Exception exc)
            {
                Log.PublishException(ExceptionType.gGeneric, exc, "UnInitialize");
            }
        }

        /// <summary>
        /// Only drops the browser and view references before the designer cleanup. Exceptions are
        /// logged rather than rethrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    m_oView = null;
                    m_oBrowser = null;
                }
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception exc)
            {
                Log.PublishException(ExceptionType.gGeneric, exc, "Dispose");
            }
        }

        #region AM Protocol
        /// <summary>
        /// Each registry protocol gets its own handler. A registration failure is swallowed per
        /// name, so one bad entry does not stop the rest.
        /// </summary>
        private void RegisterProtocols()
        {
            CustomProtocols supportedProtocols = Preferences.AllowedCustomProtocols;
            foreach (string protocol in supportedProtocols)
            {
                try
                {
                    m_oBrowser.Context.ProtocolService.Register(protocol, new ProtocolHandler());
                }
                catch { }
            }
        }
        #endregion

        // The number of the emmbrowser
        private static int s_numBrowsers { get; set; } = 1;

        #region Page script routines 

        // Event handlers for the browser
        private void Browser_ScriptContextCreatedEvent(object sender, ScriptContextEventArgs e)
        {
            // Runs each time the page gets a new script context. It restores the saved zoom,
            // installs the popup handler and exposes the host object.
            try
            {
                //setting the correct zoom percentage for html view 
                m_oBrowser.ZoomLevel = Preferences.GetZoomLevel();
                //custom popup handler for EMM
                m_oBrowser.PopupHandler = new DotNetBrowserPopupHandler(this);
                // Obtain daldaTia extended object
                var oWindow = m_oBrowser.ExecuteJavaScriptAndReturnValue("window").AsObject();
                // AsObject can give null here, in which case no host object is injected and the
                // case is only logged.
                if (oWindow != null)
                {
                    var oProperty = oWindow.GetProperty("imExternal");
                    // Injects only when window.imExternal is missing or undefined, so an existing
                    // value on the page is not overwritten.
                    if (oProperty == null || typeof(JSUndefined) == oProperty.GetType())
                    {
                        // Inject the daldaTia external object into the script context of the web page so it can be accessed from JavaScript.
                        oWindow.SetProperty("imExternal", m_oScriptHandler);
                    }
                }
                else
                {
                    Log.Info("Unable to get JScript object from script");
                }

                string sRemoteDebuggingURL = m_oBrowser.GetRemoteDebuggingURL();
                Log.Info("Remote Debugging URL - " + sRemoteDebuggingURL);
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.gGeneric, exp, "FinishLoadingFrameEvent");
            }
        }

        /// <summary>
        /// Loads markup directly without touching m_strURL, so a later cache-failure retry reloads
        /// the last ShowPage URL, not this HTML.
        /// </summary>
        public virtual void ShowHtml(string sHTMLText)
        {
            Log.TraceEnter();
            try
            {
                m_oBrowser.LoadHTML(sHTMLText);                
            }
            catch (Exception oExp)
            {
                Log.PublishException(ExceptionType.gGeneric, oExp, oExp.ToString());
            }
            Log.TraceExit();
        }

        // Navigate to the page using the auth token as a session cookie
        public virtual void ShowPage(string sURL, string strToken, string sDomain)
        {
            // The token goes into the browser's cookie storage as "X-Auth-Token" and is saved
            // before LoadURL, so the cookie exists before the navigation request is made. In the
            // shared-context subclass, every control sharing that context sees the same cookie.
            Log.TraceEnter();
            try
            {
                this.Token = strToken;
                CookieStorage oCookieStorage = m_oBrowser.CookieStorage;

                // Build a session cookie that emulates what we get from an SSO interaction. 
                oCookieStorage.SetSessionCookie(sDomain, "X-Auth-Token", this.Token, "", "/", false, false);

                // Persist our cookie to disk.
                oCookieStorage.Save();
                Log.Debug("Navigating to:" + sURL, 0);
                m_strURL = sURL;
                m_oBrowser.LoadURL(sURL);
            }
            catch (Exception oExp)
            {
                Log.PublishException(ExceptionType.gGeneric, oExp, "ShowPage");
            }
            Log.TraceExit();
        }

        /// <summary>
        /// Does nothing when the inner view does not exist yet. Passing false removes focus.
        /// </summary>
        public void SetFocus(bool bFocus = true)
        {
            try
            {
                if (null != m_oBrowserView)
                {
                    Log.Info("Set BrowserView Focus");
                    m_oBrowserView.Focused = bFocus;
                }
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.gGeneric, exp, "Browser_SetFocus");
            }
        }
        #endregion

        public virtual ScriptHandler GetScriptObject()
        {
            return m_oScriptHandler;
        }

        /// <summary>
        /// Probes the browser with a harmless call. Any exception, including one from a null
        /// browser, reports the browser as not alive.
        /// </summary>
        public bool IsDotNetBrowserAlive()
        { 
            bool bAlive = true;
            try
            {
                m_oBrowser.CanGoBack();
            }
            catch(Exception)
            { 
                return false;
            }                   
            return bAlive;
        }

        /// <summary>
        /// Runs only when a browser exists. It unhooks the browser and view events, clears the
        /// crash handler and disposes both objects, then InitializeDotNetBrowser builds a new
        /// browser and view. The base class gets a new numbered profile, while the subclass reuses
        /// the shared context. Any exception is swallowed, so a failure partway returns without a
        /// rebuild.
        /// </summary>
        public void ResetDotNetBrowserControl()
        {
            if (null != m_oBrowser)
            {
                try
                {
                    // Remove the event handlers and destroy the control dependencies
                    this.Controls.Remove(m_oView);
                   
                    m_oBrowser.ScriptContextCreated -= Browser_ScriptContextCreatedEvent;
                    m_oBrowser.DragEnterEvent -= Browser_DragEnterEvent;
                    m_oBrowser.DropEvent -= Browser_DropEvent;
                    m_oBrowser.FailLoadingFrameEvent -= Browser_FailLoadingFrameEvent;

                    m_oBrowser.NativeCrashHandler = null;

                    m_oView.PreviewKeyDown -= Browser_onKeyDownHandler;
                    m_oView.MouseWheel -= Browser_onMouseWheel;                    
                    m_oView.Dispose();
                    m_oBrowser.Dispose();
                    m_oView = null;
                    m_oBrowser = null;

                    // Recreate the browser object with initialization
                    InitializeDotNetBrowser();
                }
                catch {}//ignore for now                 
            }
        }

        /// <summary>
        /// Evaluates object_name as a script expression, reads the named member and calls it with
        /// that object as "this" and one string argument. A missing browser, a non-object value or
        /// a non-function member all do nothing.
        /// </summary>
        public virtual void CallJavascriptFunction(string object_name, string method, string param)
        {
            IJSValue value = ExecuteJavaScriptAndReturnValue(object_name);
            if ((value != null) && value.IsObject())
            {
                IJSValue property = value.GetProperty(method);
                if ((property != null) && property.IsFunction() && (property != null))
                {
                    property.Invoke(value, param);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no browser or the evaluation yields null, and otherwise wraps
        /// the result for IJSValue callers.
        /// </summary>
        protected virtual IJSValue ExecuteJavaScriptAndReturnValue(string value)
        {
            var oVal = m_oBrowser?.ExecuteJavaScriptAndReturnValue(value);
            
            if (null != oVal)
                return new WJSValue(oVal);
            else
                return null;
        }

        /// <summary>
        /// Null when no browser exists.
        /// </summary>
        public virtual string GetURL()
        {
            return m_oBrowser?.URL;
        }        

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets font autoscaling and a 376x430 default size. The browser view added later is docked
        /// to fill this area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DotNetBrowserControl";
            this.Size = new System.Drawing.Size(376, 430);
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// IJSValue adapter over a DotNetBrowser JSValue. The wrapped value can be null, and every
    /// member allows for that.
    /// </summary>
    public class WJSValue : IJSValue
    {
        private readonly JSValue _jsValue;

        public WJSValue(JSValue jsValue)
        {
            _jsValue = jsValue;
        }

        public bool IsObject()
        {
            // Requires both the value's own flag and the runtime type JSObject, so the casts in
            // GetProperty and ToJSObject cannot yield null for a value that reports true.
            return _jsValue != null && _jsValue.IsObject() && _jsValue is JSObject;
        }

        public bool IsFunction()
        {
            return _jsValue != null && _jsValue.IsFunction() && _jsValue is JSFunction;
        }

        public IJSValue GetProperty(string name)
        {
            IJSValue result = null;
            if (_jsValue != null && _jsValue.IsObject())
            {
                // For an object, this always returns a wrapper, even when the member is absent.
                // Callers then rely on IsFunction, not a null check, to decide whether the member
                // can be called. A non-object returns null.
                result = new WJSValue((_jsValue as JSObject).GetProperty(name));
            }
            return result;
        }

        public JSObject ToJSObject()
        {
            // Null when the wrapped value is not a JSObject.
            return _jsValue as JSObject;
        }

        /// <summary>
        /// Does nothing unless the wrapped value is a JSFunction. When it is, obj must be non-null,
        /// and the string is passed as a single JavaScript string argument.
        /// </summary>
        public void Invoke(IJSValue obj, string param)
        {
            (_jsValue as JSFunction)?.Invoke(obj.ToJSObject(), JSValue.Create(param));
        }
    }

    /// <summary>
    /// Network delegate built with no control. It inspects each URL request and can rewrite
    /// matching ones before they are sent.
    /// </summary>
    public class DotNetBrowserkDelegate : WinFormsDefaultNetworkDelegate
    {
        public DotNetBrowserkDelegate(Control value) : base(value) { }

        public override void OnBeforeURLRequest(BeforeURLRequestParams parameters)
        {
            string newUrl = string.Empty;
            Log.Info("OnBeforeURLRequest: " + parameters.Url);
            // A lower-cased substring match: only requests containing the authorize path are
            // handed to the COM component, and all others pass unchanged. The component receives
            // the request URL, a stored value and the process id. A non-empty result redirects the
            // request. Any failure, including a failed cast, is logged and leaves the URL as it
            // was.
            if (parameters.Url.ToLower().Contains("login/oauth2/authorize?"))
            {
                Log.Info("WebExtension auth redirect to: " + parameters.Url);
                try
                {
                    Type lib = IWorkType.GetTypeFromCLSID(new Guid("3A7594F9-B632-4F89-9F5F-0307CD8307F9"));
                    Com.daldaTia.iwSingleton.IWebExtensionAuth obj = IWorkActivator.CreateInstance(lib) as Com.daldaTia.iwSingleton.IWebExtensionAuth;
                    obj.RequestUrl = parameters.Url;
                    obj.AppCookie = MiscUtility.RestoreString("CAC805DAF7F41F09D2A4FC4AEDB088B8");
                    int processId = System.Diagnostics.Process.GetCurrentProcess().Id;
                    newUrl = obj.Execute(processId);

                    if (!string.IsNullOrEmpty(newUrl))
                    {
                        parameters.SetUrl(newUrl);
                    }
                }
                catch (Exception)
                {
                    Log.Info("Failed to create WebExtensionAuth class");
                }
            }
        }
    }

    /// <summary>
    /// Logs an abnormal Chromium process exit code at fatal level. Any failure while logging is
    /// published as an exception.
    /// </summary>
    internal class DotNetBrowserCrashHandler : NativeCrashHandler
    {
        public DotNetBrowserCrashHandler() : base()
        { }

        public void OnChromiumProcessExitNotOk(long errorCode)
        {
            try
            {
                Log.Fatal("Chromium Browser Exit with Error code - " + errorCode);
            }
            catch (Exception exp)
            {
                Log.PublishException(ExceptionType.gGeneric, exp, "OnChromiumProcessExitNotOk");
            }
        }
    }
}

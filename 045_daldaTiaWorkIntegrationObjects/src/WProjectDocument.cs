/*
 * Wraps one open Microsoft Project project as an Office document for the shared integration layer.
 * CreateInstance builds a wrapper that does not own the COM object, and CreateComReleaseInstance
 * builds one that releases it on Dispose; both return null for a null project. Most properties
 * read straight through to the COM Project. Others give fixed answers: empty mail properties, no
 * compatibility mode, always visible, and a Close that returns false. The application wrapper is
 * built lazily from the Application reference and then reused.
 */
using System;

using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using Microsoft.Office.Interop.MSProject;

namespace daldaTia.Work.Integration.Objects
{
    public class WProjectDocument : WOfficeDocument, IWProjectDocument
    {
        #region Definition

        /// <summary>
        /// Cached application wrapper, built on the first OfficeApplication access.
        /// </summary>
        private IWOfficeApplication _wOfficeApplication;

        protected Project NativeDocument { get; set; }
        protected Application NativeApplication { get; set; }

        #endregion Definition

        #region Constructor

        /// <summary>
        /// When app is null, the project's own Application is used, so callers may pass only the
        /// project. With both null, NativeApplication stays null.
        /// </summary>
        protected WProjectDocument(Project o, Application app)
        {
            NativeDocument = o;
            NativeApplication = app;

            if (NativeApplication == null)
            {
                NativeApplication = o?.Application;
            }
        }

        #endregion Constructor

        #region Public method

        public static IWProjectDocument CreateInstance(Project o, Application app)
        {
            if (o == null)
            {
                return null;
            }
            return new WProjectDocument(o, app);
        }

        public static IWProjectDocument CreateComReleaseInstance(Project o, Application app)
        {
            if (o == null)
            {
                Log.Warn(@"abort, reason: null native document object");
                return null;
            }
            // ReleaseComObjectOnDispose is set before OnCreateComInstance, so the instance is
            // marked as owner from creation on.
            WProjectDocument inst = new WProjectDocument(o, app) { ReleaseComObjectOnDispose = true };

            inst.OnCreateComInstance();

            return inst;
        }
        /// <summary>
        /// Returns the Project object typed as object. A failure reading it is logged as a warning
        /// and null is returned.
        /// </summary>
        public override object NativeObject
        {
            get
            {
                object native = null;

                try
                {
                    native = NativeDocument;
                }
                catch (Exception ex)
                {
                    Log.Warn(@"cannot access native Office object", ex);
                }

                return native;
            }
        }
        public override IWOfficeApplication OfficeApplication
        {
            get
            {
                if (_wOfficeApplication == null)
                {
                    // Built through WIntegratedAppFactory from the same Application reference;
                    // created once per document and then reused.
                    _wOfficeApplication = WIntegratedAppFactory.CreateOfficeApplication(NativeApplication);
                }

                return _wOfficeApplication;
            }
        }
        /// <summary>
        /// Empty string when there is no project or the application wrapper reports no open
        /// projects; otherwise the project's FullName.
        /// </summary>
        public override string GetFullName(bool nativeName)
        {
            if (NativeDocument == null || OfficeApplication.GetFileCount(false) == 0)
            {
                return string.Empty;
            }
            return NativeDocument.FullName;
        }
        public override Int32 ActiveWindowHwnd
        {
            get
            {
                return GetActiveWnd();
            }
        }
        public override object ActiveWindow
        {
            get
            {
                return GetActiveWindow();
            }
        }
        public override string GetWMailFileProperties(string matchingEmail)
        {
            return string.Empty;
        }
        public override string RemoveWMailFileProperties(string matchingEmail)
        {
            return String.Empty;
        }
        /// <summary>
        /// True when the project reports a host container. Any exception while reading Container
        /// counts as not embedded.
        /// </summary>
        public override bool IsOperatingInsideOtherContainer()
        {
            try
            {
                object container = NativeDocument.Container;

                if (container != null)
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        public override bool Saved
        {
            get
            {
                return NativeDocument.Saved;
            }
            // The saved flag is never written here. A request to change it is only logged, so
            // Saved keeps the value Project reports.
            set
            {
                if (NativeDocument.Saved != value)
                {
                    Log.Debug(@"Project does not support set saved flag. ");
                }
            }
        }
        public override bool IsReadOnly
        {
            get
            {
                return NativeDocument.ReadOnly;
            }
        }
        public override bool IsCompatibilityMode
        {
            get
            {
                return false;
            }
        }

        public override bool IsVisible
        {
            get
            {
                return true;
            }
        }

        public override void Activate()
        {
            NativeDocument.Activate();
        }

        #endregion Public method

        #region Private method

        /// <summary>
        /// Looks up a window by a fixed window-class name through the native helper, not by this
        /// project. It returns the handle as Int32, or 0 when none is found or the lookup throws.
        /// </summary>
        private Int32 GetActiveWnd()
        {
            try
            {
                IntPtr intPtr = IWorkNativeMethods.FindWindow(@"JWinproj-WhimperMainClass", null);

                if (intPtr != IntPtr.Zero)
                {
                    return intPtr.ToInt32();
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iTraceWarn, ex, @"GetActiveWnd");
            }

            return 0;
        }

        private Microsoft.Office.Interop.MSProject.Window GetActiveWindow()
        {
            try
            {
                // The null-conditional gives null when the project has no Windows collection. COM
                // errors are logged as warnings and also give null.
                return NativeDocument.Windows?.ActiveWindow;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.iTraceWarn, ex, @"GetActiveWindow");
            }

            return null;
        }

        #endregion Private method

        #region IWDocument

        /// <summary>
        /// Returns false with no action. WProjectApplication.CloseFile is the member that closes a
        /// project by path.
        /// </summary>
        public override bool Close(bool closeHiddenFile)
        {
            return false;
        }

        #endregion IWDocument

        #region Dispose

        /// <summary>
        /// Ensures the COM project is released at most once. The release reads NativeObject, which
        /// returns NativeDocument.
        /// </summary>
        private bool disposedValue;
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.ReleaseComObjectOnDispose)
                {
                    this.DisposeComInstance(NativeObject);
                    NativeDocument = null;
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion Dispose
    }
}

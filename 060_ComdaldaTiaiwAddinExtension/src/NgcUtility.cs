// The co-authoring (Ngc) helpers of the co-authoring toggle: which documents can be opened for
// co-authoring, the warnings when one can't, the scope in which an open is a co-authoring open,
// and the analytics event of the toggle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace Com.daldaTia.iwAddinExtension
{
    public static class NgcUtility
    {
        /// <summary>The administrator's option that turns co-authoring in the desktop apps off.</summary>
        public const string OptionDisableM365ForDesktop = "daldaTia.DisableM365ForDesktop";

        /// <summary>The largest file the co-authoring service takes.</summary>
        public const long MaximumNgcFileSize = 100L * 1024 * 1024;

        private static readonly string[] SupportedExtensions = { "docx", "docm", "xlsx", "xlsm", "xlsb", "pptx", "pptm" };

        /// <summary>The ribbon tab the add-in shows first when the document opens again.</summary>
        public static string DefaultRibbonTab { get; private set; }

        public static bool IsM365ForDesktopDisabled() =>
            WOptionsManager.GetOptionValueAsBoolean(WServerMgr.Instance.Options, OptionNames.g_strCommon, OptionDisableM365ForDesktop, false);

        public static bool IsSupportedNgcFile(string extension) =>
            SupportedExtensions.Contains((extension ?? string.Empty).TrimStart('.').ToLowerInvariant());

        /// <summary>A supported type of no more than the largest size; operation and silent are the caller's context.</summary>
        public static bool CanOpenInNgc(IWDocument document, IWEnumAttemptFileOperation operation, bool silent) =>
            document != null && IsSupportedNgcFile(document.DocExtension) && document.Size <= MaximumNgcFileSize;

        /// <summary>
        /// Turning co-authoring on (lock false) needs a document nobody else has checked out;
        /// turning it off gives the document back and is always allowed.
        /// </summary>
        public static bool CanLockDocument(IWDocument document, bool lockDocument) =>
            lockDocument || document == null || !document.IsCheckedOut || document.IsDocumentCheckedOutByMe;

        public static void SetDefaultRibbonTab(string tabId) => DefaultRibbonTab = tabId;

        public static void ShowPasswordProtectedWarningMessage(IWin32Window owner) => Warn(owner, LocalizableResources.NGC_IDS_PASSWORD_PROTECTED);

        public static void ShowTypeWarningMessage(IWin32Window owner) => Warn(owner, LocalizableResources.NGC_IDS_TYPE_NOT_SUPPORTED);

        public static void ShowSizeWarningMessage(IWin32Window owner) => Warn(owner, LocalizableResources.NGC_IDS_SIZE_NOT_SUPPORTED);

        public static void ShowLockWarningMessage(IWin32Window owner) => Warn(owner, LocalizableResources.NGC_IDS_DOCUMENT_LOCKED);

        private static void Warn(IWin32Window owner, string message) =>
            iwMessageBox.Show(owner, message, LocalizableResources._WORKSITE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// The scope of an open that is (or is not) a co-authoring open: Current tells the open
    /// commands running inside it on this thread.
    /// </summary>
    public sealed class NgCoAuthoringContext : IDisposable
    {
        [ThreadStatic]
        private static NgCoAuthoringContext _current;

        private readonly NgCoAuthoringContext _outer;

        private NgCoAuthoringContext(bool coauthoring)
        {
            Coauthoring = coauthoring;
            _outer = _current;
            _current = this;
        }

        public static NgCoAuthoringContext Current => _current;

        public bool Coauthoring { get; }

        public static NgCoAuthoringContext Create(bool coauthoring) => new NgCoAuthoringContext(coauthoring);

        public void Dispose()
        {
            if (_current == this)
                _current = _outer;
        }
    }

    /// <summary>The analytics events of the add-in commands, sent through the server's analytics agent.</summary>
    public static class AnalyticsUtil
    {
        public static bool SendToSegment(string eventId, IWDaldaTiaServer server, IDictionary<string, object> properties) =>
            server?.RestAgency?.AnalyticsAgent?.Track(eventId, properties) ?? false;
    }

    public static class CommandAnalytics
    {
        /// <summary>The properties every co-authoring event carries.</summary>
        public static IDictionary<string, object> DefaultNgcProperties() =>
            new Dictionary<string, object> { { "feature", "co-authoring" }, { "client", "desktop" } };
    }
}

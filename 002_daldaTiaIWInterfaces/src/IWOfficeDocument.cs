/*
 * Declares a COM-visible, disposable document extending IWIntegratedDocument. It covers footer
 * insertion and editing, mail file property reads and removal, window and native object access,
 * and closing. It links back to its IWOfficeApplication, and ActiveWindow and NativeObject are
 * typed only as object, so callers must cast.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("B24C2B4E-AF6E-44ED-87C2-4754E76F243C")]
    public interface IWOfficeDocument : IWIntegratedDocument, IDisposable
    {
        IWOfficeApplication OfficeApplication { get; }
        bool AutoFooter(string sFooter);
        bool UpdateFooter(string sFooter);
        /// <summary>
        /// updateOnly and the optional byUser, which defaults to false at each call site, select
        /// among footer behaviours that AutoFooter and UpdateFooter also cover by name.
        /// </summary>
        bool InsertOrUpdateFooter(string sFooter, bool updateOnly, bool byUser = false);
        bool IsOperatingInsideOtherContainer();
        void EditFooter();
        string GetFullName(bool nativeName);
        /// <summary>
        /// Both calls take the same matchingEmail string that
        /// IWMailFileProperties.IsEmailDomainMatched tests against, and both return a string.
        /// </summary>
        string GetWMailFileProperties(string matchingEmail);
        string RemoveWMailFileProperties(string matchingEmail);
        /// <summary>
        /// Get document application's active window handle.
        /// </summary>
        int ActiveWindowHwnd { get; }

        object ActiveWindow { get; }
        bool ShouldHandleAfterClose();
        bool Close(bool closeHiddenFile);
        bool IsVisible { get; }
        object NativeObject { get; }
        bool IsCompatibilityMode { get; }
    }
}

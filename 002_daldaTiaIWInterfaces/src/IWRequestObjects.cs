/*
 * Declares a COM-visible object browse request on top of IWRequestServer, with results read back
 * through ReturnedObjects.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("2458543A-0881-4817-ADF3-30E051996381")]
    public interface IWRequestObjects : IWRequestServer
    {
        /// <summary>
        /// These inputs are set-only, so callers cannot read back what they assigned and must keep
        /// their own copy if needed.
        /// </summary>
        IWEnumBrowseObjectType BrowseObjectType { set; }
        ArrayList BrowseFilterTypes { set; }
        WSRecentDocumentTypes DocumentFileterTypes { set; }
        int NumberOfItems { set; }
        int NumberOfDays { set; }
        int Offset { set; }
        IWObject SelectedDoc { set; }
        IWObjects ReturnedObjects { get; }
    }
}

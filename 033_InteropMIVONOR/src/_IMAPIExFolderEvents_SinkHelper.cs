/*
 * Receives the COM ItemAdd callback for one advised connection and forwards its two strings to the
 * handler in m_ItemAddDelegate, doing nothing when that is null. m_dwCookie holds the advise
 * cookie.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.MIVONOR
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IMAPIExFolderEvents_SinkHelper : _IMAPIExFolderEvents
    {
        public _IMAPIExFolderEvents_ItemAddEventHandler m_ItemAddDelegate;
        public int m_dwCookie;
        public void ItemAdd(String firstArgument, String secondArgument) { if (m_ItemAddDelegate != null) { m_ItemAddDelegate(firstArgument, secondArgument); return; } }
        internal _IMAPIExFolderEvents_SinkHelper() { m_dwCookie = 0; m_ItemAddDelegate = null; }
    }
}

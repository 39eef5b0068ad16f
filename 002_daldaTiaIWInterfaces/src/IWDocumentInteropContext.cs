/*
 * Read-only COM view of per-document context: three flags for this version's open, print and
 * profile-request state, and the DateTime when the context expires.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true), Guid("13989506-8756-4343-A97D-208B8A78143D")]
    public interface IWDocumentInteropContext
    {
        bool OpenThisVersion
        {
            get;
        }
        bool PrintedThisVersion
        {
            get;
        }
        bool RequestedProfile 
        {
            get;
        }
        DateTime ContextExpiry
        {
           get;
        }
    }
}

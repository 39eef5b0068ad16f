/*
 * Disposable view of a Windows identity: its group SIDs, its wrapped user SID, and whether it is
 * the system account.
 */
using System;
using System.Security.Principal;

namespace daldaTia.Utilities
{
    public interface IfIWorkWindowsIdentity : IDisposable
    {
        IdentityReferenceCollection Groups { get; }
        IfIWorkSecurityIdentifier User { get; }
        bool IsSystem { get; }
    }
}

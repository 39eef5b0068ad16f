/*
 * Wraps a WindowsIdentity behind IfIWorkWindowsIdentity and exposes its groups, whether it is the
 * system account, and its user SID as a WorkSecurityIdentifier. GetCurrent is a replaceable
 * factory for the calling thread's identity. The wrapper owns the identity: Dispose disposes it
 * and clears the field, after which Groups gives null and User returns only a value cached
 * earlier.
 */
using System;
using System.Security.Principal;

namespace daldaTia.Utilities
{
    public class WorkWindowsIdentity : IfIWorkWindowsIdentity, IDisposable
    {
        private WindowsIdentity _identity;
        private WorkSecurityIdentifier _userIdentifer;
        public static Func<IfIWorkWindowsIdentity> GetCurrent { get; set; } = () => { return new WorkWindowsIdentity(WindowsIdentity.GetCurrent()); };

        public WorkWindowsIdentity(WindowsIdentity windowsIdentity)
        {
            _identity = windowsIdentity;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_identity != null)
                {
                    _identity.Dispose();
                }
                // Cleared so that a second Dispose does nothing and Groups and User see no
                // identity.
                _identity = null;
            }
        }

        public IdentityReferenceCollection Groups => _identity?.Groups;
        public IfIWorkSecurityIdentifier User
        {
            get
            {
                // Cached after the first read. Before Dispose the first read builds it from
                // _identity.User; after Dispose an uncached read gives null.
                if (_userIdentifer != null || _identity == null)
                {
                    return _userIdentifer;
                }

                _userIdentifer = new WorkSecurityIdentifier(_identity.User);
                return _userIdentifer;
            }
        }

        public bool IsSystem
        {
            // Reads _identity directly, which Dispose sets to null.
            get { return _identity.IsSystem; }
        }
    }
}

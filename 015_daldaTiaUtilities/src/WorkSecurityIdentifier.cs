/*
 * Wraps a SecurityIdentifier behind IfIWorkSecurityIdentifier and exposes it and its string form,
 * which is null when the wrapper holds no identifier.
 */
using System.Security.Principal;

namespace daldaTia.Utilities
{
    public class WorkSecurityIdentifier : IfIWorkSecurityIdentifier
    {
        private readonly SecurityIdentifier _securityIdentifier;

        public WorkSecurityIdentifier(SecurityIdentifier securityIdentifier)
        {
            _securityIdentifier = securityIdentifier;
        }

        public SecurityIdentifier Identifier => _securityIdentifier;

        public string Value => _securityIdentifier?.Value;
    }
}

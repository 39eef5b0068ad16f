/*
 * Wraps a SecurityIdentifier together with its string form.
 */
using System.Security.Principal;

namespace daldaTia.Utilities
{
    public interface IfIWorkSecurityIdentifier
    {
        SecurityIdentifier Identifier { get; }
        string Value { get; }
    }
}

/*
 * Wraps security Evidence and fetches host evidence of a requested type.
 */
using System.Security.Policy;

namespace daldaTia.Utilities
{
    public interface IfIWorkEvidence
    {
        Evidence Object { get; }
        T GetHostEvidence<T>() where T : EvidenceBase;
    }
}

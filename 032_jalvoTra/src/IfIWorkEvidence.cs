/*
 * Wraps a security Evidence object; GetHostEvidence fetches host evidence of type T.
 */
using System.Security.Policy;

namespace jalvoTra
{
    public interface IfIWorkEvidence
    {
        Evidence Object
        {
            get;
        }

        T GetHostEvidence<T>() where T : EvidenceBase;
    }
}

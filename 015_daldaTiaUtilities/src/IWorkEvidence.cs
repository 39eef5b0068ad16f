/*
 * Wraps a code access security Evidence object so host evidence of a given type can be read
 * through IfIWorkEvidence; IWorkAssembly.Evidence uses the settable CreateInstance delegate to
 * build the wrapper.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Policy;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkEvidence : IfIWorkEvidence
    {
        private Evidence Evidence { get; set; }

        public IWorkEvidence( Evidence o )
        {
            this.Evidence = o;
        }

        public Evidence Object
        {
            get
            {
                return this.Evidence;
            }
        }

        public T GetHostEvidence<T>() where T: EvidenceBase
        {
            return Evidence.GetHostEvidence<T>();
        }

        public static System.Func<Evidence, IfIWorkEvidence> CreateInstance { get; set; } = ( e ) => new IWorkEvidence( e );
    }
}

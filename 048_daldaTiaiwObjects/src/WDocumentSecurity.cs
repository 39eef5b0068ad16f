/*
 * Plain holder for a document's default security type and its ACL array.
 */
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public class WDocumentSecurity : IWDocumentSecurity
    {
        public WSecurityType DefaultSecurity { get; set; }

        public IWACL[] ACLs { get; set; }
    }
}

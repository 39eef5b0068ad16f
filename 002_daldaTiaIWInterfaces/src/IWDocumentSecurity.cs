/*
 * Pairs a document's default security type with its array of ACL entries.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWDocumentSecurity
    {
        WSecurityType DefaultSecurity { get; set;}
        IWACL[] ACLs { get; set;}
    }
}

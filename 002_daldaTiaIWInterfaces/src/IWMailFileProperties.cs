/*
 * Declares COM-visible mail file properties: document ID, sender ID and email, last-modified time
 * and database. ToXml returns a string, and IsEmailDomainMatched tests the properties against one
 * given address.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("DC2501D9-CB69-4F22-B39F-8F20D3D71288")]
    public interface IWMailFileProperties
    {
        string DocumentId { get; set; }
        string SenderId { get; set; }
        string SenderEmail { get; set; }
        DateTime LastModified { get; set; }
        string Database { get; set; }
        string ToXml();

        bool IsEmailDomainMatched(string matchingEmail);
    }
}

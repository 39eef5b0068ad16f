/*
 * Wraps an AccountManagement UserPrincipal behind an interface that exposes the principal and its
 * email address.
 */
using System.DirectoryServices.AccountManagement;

namespace daldaTia.Work.ADFS
{
    public interface IfIWorkUserPrincipal
    {
         UserPrincipal Object
        {
            get;
        }

        string EmailAddress
        {
            get;
        }

    }
}

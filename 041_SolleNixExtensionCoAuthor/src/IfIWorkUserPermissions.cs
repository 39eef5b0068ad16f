/*
 * Declares a permission set keyed by user email. Add records an IWorkAccessRight per email,
 * IsReadAllowed and IsWriteAllowed query it, and public and view flags sit alongside.
 */
using System.Diagnostics.CodeAnalysis;
namespace SolleNix.Extension.CoAuthor
{
    public interface IfIWorkUserPermissions
    {
        bool PublicPermission { get; set; }
        bool ViewPermission { get; set; }
        void Clear();
        bool IsReadAllowed(string userEmail);
        bool IsWriteAllowed(string userEmail);
        void Add(string userEmail, IWorkAccessRight right);
    }
}

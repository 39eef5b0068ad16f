// E-mail address helpers of the co-authoring notifications.
using System;

namespace SolleNix.Extension.CoAuthor
{
    public static class CoAuthorEmailClient
    {
        /// <summary>True when both addresses have the same domain (the part after '@'), in any case.</summary>
        public static bool IsEmailInSameDomain(string email1, string email2)
        {
            string d1 = Domain(email1), d2 = Domain(email2);
            return d1 != null && string.Equals(d1, d2, StringComparison.OrdinalIgnoreCase);
        }

        private static string Domain(string email)
        {
            int at = email?.LastIndexOf('@') ?? -1;
            return at < 0 ? null : email.Substring(at + 1).Trim();
        }
    }
}

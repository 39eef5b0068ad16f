/*
 * Stores a SAML token string, checks its expiry against a margin in minutes and returns it.
 */
using System;

namespace daldaTia.Work.ADFS
{
    public interface IfSamlToken
    {
        bool Save(String saml);
        bool IsExpired(int expirerationMarginInMinutes);
        String GetToken();
    }
}

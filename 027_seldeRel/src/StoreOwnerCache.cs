/*
 * Resolves the owner of a MAPI store in two steps, each memoized in a static dictionary keyed by
 * store entry ID. GetUser gets the owner's SMTP address from the MAPI session. GetStoreOwner looks
 * that address up on the document server and caches the matching user's ID. Only non-empty results
 * are cached, so failed lookups are tried again on the next call.
 */
using System;
using dalveMex;
using System.Collections.Generic;


using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using Interop.MIVONOR;


namespace seldeRel
{
  public class StoreOwnerCache
  {
    public static IMAPIExSession m_MXSession;
    public static Dictionary<string, string> m_dtUsers = new Dictionary<string, string>(5);
    public static Dictionary<string, string> m_dtStoreOwners = new Dictionary<string, string>(5);
    StoreOwnerCache(){}

    public static string GetUser(string sStoreID, IMAPIExSession oMXSession)
    {
      string sUser = "";
      try
      {
        // A cached address is returned without using the session. With no cache entry and a null
        // session, "" is returned.
        if (m_dtUsers.ContainsKey(sStoreID))
        {
          sUser = m_dtUsers[sStoreID];
          Log.Debug("StoreOwnerCache.GetUser contains key: sUser "+ sUser);
        }
        else if (oMXSession != null)
        {
          sUser = oMXSession.GetStoreOwnerSmtpFromEntryId(sStoreID);
          if (!string.IsNullOrEmpty(sUser))
          {
            m_dtUsers.Add(sStoreID, sUser); 
          }
          else
          {
            Log.Debug("StoreOwnerCache.GetUser: session not null sUser " + sUser);
          }
        }
      }
      catch (Exception e)
      {
        WProdCloudLog.PublishException(ExceptionType.ERR_CATCH, e, "StoreOwnerCache::GetUser");
      }
      return sUser;
    }

    public static string GetStoreOwner(string sStoreID, IiClientV2 oClient, IMAPIExSession oMXSession, string sDatabase="")
    {
      string sUsername = "";
      try
      {
        if (!string.IsNullOrEmpty(sStoreID))
        {
          if (m_dtStoreOwners.ContainsKey(sStoreID))
          {
            sUsername = m_dtStoreOwners[sStoreID];
          }
          else
          {
            Log.Debug("GetStoreOwner: GetUser...");
            string sCurrentUser = GetUser(sStoreID, oMXSession);
            // The server search needs both a client and a resolved SMTP address. Otherwise "" is
            // returned and nothing is cached.
            if ( (oClient != null) && !string.IsNullOrEmpty(sCurrentUser))
            {
              string sCurentStatus = string.Empty;
              List<IWUser> pUsers;

              oClient.SearchUserBySmtpAddress(sDatabase, sCurrentUser, out pUsers, ref sCurentStatus);

              if (pUsers != null && 0 < pUsers.Count)
              {
                foreach (var user in pUsers)
                {
                  // A user matches when its email, user_id or id equals the address, ignoring
                  // case. The first match wins.
                  if ((String.Compare(user.email, sCurrentUser, StringComparison.OrdinalIgnoreCase) == 0) ||
                    (String.Compare(user.user_id, sCurrentUser, StringComparison.OrdinalIgnoreCase) == 0) ||
                    (String.Compare(user.id, sCurrentUser, StringComparison.OrdinalIgnoreCase) == 0))
                  {
                    // user_id is preferred, and id is used only when user_id is empty. For
                    // example, a match with user_id "" and id "u42" caches "u42".
                    if (!string.IsNullOrEmpty(user.user_id))
                    {
                      sUsername = user.user_id;
                    }
                    else
                    {
                      sUsername = user.id;
                    }
                    m_dtStoreOwners.Add(sStoreID, sUsername);
                    Log.Debug("GetStoreOwner : " + sUsername);
                    break;
                  }
                }
              }
            }
            else
            {
              Log.Debug("GetStoreOwner: GetUser...sCurrentUser is " + sCurrentUser);
            }
          }
        }
      }
      catch (Exception e)
      {
        WProdCloudLog.PublishException(ExceptionType.ERR_CATCH, e, "StoreOwnerCache::GetUser");
      }
      return sUsername;
    }

  }
}

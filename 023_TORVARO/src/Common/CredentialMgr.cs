using System;
using CredentialManagement;
using daldaTia.Utilities;

namespace TORVARO.Common
{
    /// <summary>
    /// Keeps each database's password in the user's credential store (one generic credential per
    /// database type), so the old and the new database of a type share it.
    /// </summary>
    public static class CredentialMgr
    {
        private static string Target(DatabaseType type)
        {
            return "daldaTia.Work.TORVARO." + (type == DatabaseType.WCSdb ? "WCSdb" : "Suggestion");
        }

        /// <summary>The stored password, or null when none is stored or the store fails.</summary>
        public static string RetrievePassword(DatabaseType type)
        {
            try
            {
                using (var credential = new Credential { Target = Target(type) })
                {
                    return credential.Load() ? credential.Password : null;
                }
            }
            catch (Exception ex)
            {
                Log.Error("CredentialMgr.RetrievePassword: " + ex.Message);
                return null;
            }
        }

        /// <summary>Stores the password; an existing one is kept unless overwrite is set.</summary>
        public static void StorePassword(string password, DatabaseType type, bool overwrite)
        {
            try
            {
                using (var credential = new Credential { Target = Target(type) })
                {
                    if (!overwrite && credential.Exists())
                        return;
                    credential.Username = Environment.UserName;
                    credential.Password = password;
                    credential.PersistanceType = PersistanceType.LocalComputer;
                    credential.Save();
                }
            }
            catch (Exception ex)
            {
                Log.Error("CredentialMgr.StorePassword: " + ex.Message);
            }
        }
    }
}

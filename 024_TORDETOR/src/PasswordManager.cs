/*
 * Supplies a database password, taking it first from the credential manager, then from the
 * encrypted key file beside the database, and otherwise creating a random one with length argument
 * 32. A non-empty result is stored back on each read: the credential manager entry is replaced
 * only when the value came from the key file or is new, and the key file is rewritten every time.
 */
using System;
using System.IO;

using daldaTia.Utilities;
using TORVARO.Common;
using PasswordProtection;

namespace TORDETOR
{
    public class PasswordManager : IPasswordManager
    {
        private const int MaxPasswordLength = 32;

        private PasswordManager(Database database)
        {
            Database = database;
            // The key file sits next to the database file with the extension .key.
            KeyFilePath = Path.ChangeExtension(Database.DBFilePath, ".key");
        }

        private Database Database { get; set; }

        private string KeyFilePath { get; set; }

        /// <summary>
        /// Settable factory: assigning another delegate changes what CreateInstance produces; by
        /// default it calls the private constructor.
        /// </summary>
        public static Func<Database, IPasswordManager> CreateInstance { get; set; } =
            (x) => { return new PasswordManager(x); };

        public string Password
        {
            get
            {
                string value = GetCachedPassword();
                bool overwrite = false;

                // If the key file exists but decrypts to empty, no new password is made and the
                // getter returns empty without storing anything.
                if (String.IsNullOrEmpty(value) && File.Exists(KeyFilePath))
                {
                    value = DecryptAllText(KeyFilePath);
                    overwrite = true;
                }
                else if (String.IsNullOrEmpty(value))
                {
                    value = CreateNewPassword();
                    overwrite = true;
                    Log.Info(@"Initialize " + Path.GetFileName(Database.DBFilePath) +
                             "- New database and credentials generated.");
                }

                if (!String.IsNullOrEmpty(value))
                {
                    StorePassword(value, overwrite);
                }
                // Logs only the length, never the value.
                Log.Info($"password length = {value?.Length}");
                return value;
            }
        }

        private string GetCachedPassword()
        {
            return CredentialMgr.RetrievePassword(Database.DbType);
        }

        private string CreateNewPassword()
        {
            return CryptoPassword.CreateRandomPassword(MaxPasswordLength);
        }

        private string DecryptAllText(string keyFilePath)
        {
            return KeyFile.DecryptAllText(keyFilePath);
        }

        private void StorePassword(string password, bool overwrite)
        {
            CredentialMgr.StorePassword(password, Database.DbType, overwrite);
            KeyFile.WriteEncrypted(password, KeyFilePath);
        }
    }
}

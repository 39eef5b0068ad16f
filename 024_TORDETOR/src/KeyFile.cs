/*
 * Stores and recovers a database password in an encrypted key file, using CryptoPassword for
 * encryption and ASCII for the file text. DecryptAllText reads and decrypts the file, then keeps
 * the result only if CryptoPassword.IsValid accepts it with the arguments 6 and 32; WriteEncrypted
 * deletes any existing file before writing the encrypted text. Each failure is logged and turned
 * into an empty string or a plain return, never an exception.
 */
using System;
using System.IO;
using System.Text;
using daldaTia.Utilities;
using PasswordProtection;

namespace TORDETOR
{
    public static class KeyFile
    {
        public static string DecryptAllText(string keyfilePath)
        {
            // Empty is the failure value for a missing file, a decryption error or a rejected
            // password alike.
            string dbPassword = "";

            try
            {
                dbPassword = DeserializeKeyFile(keyfilePath);
                if (!String.IsNullOrEmpty(dbPassword))
                {
                    // A decrypted value that fails this check is discarded, so callers get empty
                    // rather than the rejected text.
                    if (!CryptoPassword.IsValid(dbPassword, 6, 32))
                    {
                        Log.Error(@"Database Credential keyfile has invalid characters.");
                        dbPassword = "";
                    }
                    else
                    {
                        Log.Info(@"Database Credential obtained from keyfile.");
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error("RetrieveKeyPassword Exception - " + exc.Message);
            }
            return dbPassword;
        }

        private static string DeserializeKeyFile(string keyfilePath)
        {
            string dbPassword = "";
            // A missing file is not treated as an error; it simply yields empty without logging.
            if (File.Exists(keyfilePath))
            {
                try
                {
                    dbPassword = CryptoPassword.DecryptString(File_ReadAllText(keyfilePath));
                }
                catch (Exception exception)
                {
                    dbPassword = "";
                    Log.Error(string.Format("Unable to DecryptString at path {0} due to {1}", keyfilePath, exception));
                }
            }
            return dbPassword;
        }


        private static string File_ReadAllText(string sPath)
        {
            return System.IO.File.ReadAllText(sPath, Encoding.ASCII);
        }

        private static void File_WriteAllText(string sPath, string sBody)
        {
            System.IO.File.WriteAllText(sPath, sBody, Encoding.ASCII);
        }
        public static void WriteEncrypted(string strDBPassword, string keyfilePath)
        {
            try
            {
                if (File.Exists(keyfilePath)) // must delete existing because File.WriteAllText() won't properly overwrite a hidden file!
                    File.Delete(keyfilePath);

                string encryptedString = "";
                // This inner catch covers encryption and writing; the outer one covers the delete,
                // so a failed delete skips the write entirely.
                try
                {
                    encryptedString = CryptoPassword.EncryptString(strDBPassword);
                    File_WriteAllText(keyfilePath, encryptedString);
                }
                catch (Exception exception)
                {
                    Log.Error(string.Format("Unable to EncryptString at path {0} due to {1}", keyfilePath, exception));
                }
            }
            catch (Exception eax)
            {
                Log.Error("KeyFile.WriteEncrypted ::" + eax.Message);
            }
        }
    }

}

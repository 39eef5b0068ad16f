using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PasswordProtection
{
    /// <summary>
    /// Database passwords: random creation, the allowed form, and their encryption for the key
    /// file (DPAPI, current user, Base64 text).
    /// </summary>
    public static class CryptoPassword
    {
        private const string Allowed = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public static string CreateRandomPassword(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return new string(bytes.Select(b => Allowed[b % Allowed.Length]).ToArray());
        }

        /// <summary>True for a password of minLength to maxLength letters and digits.</summary>
        public static bool IsValid(string password, int minLength, int maxLength)
        {
            return password != null && password.Length >= minLength && password.Length <= maxLength && password.All(c => Allowed.IndexOf(c) >= 0);
        }

        public static string EncryptString(string plainText)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        public static string DecryptString(string encryptedText)
        {
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText.Trim()), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }
    }
}

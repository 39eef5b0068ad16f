/*
 * Abstract COM-visible base for login objects that keeps one login agent per host URI in a
 * dictionary shared by all instances, and RSA-encrypts or decrypts token strings as base64 text.
 * The LoginAgent property reads, stores or removes the entry keyed by the instance's _hostUri, so
 * that field must be set before the property is used; the constructor leaves it empty.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace daldaTia.Work.ADFS
{
    [System.Runtime.InteropServices.Guid("9F0F7C98-3032-4491-92CA-DA1E6177F41E"), ComVisible(true)]
    public abstract class CommonLoginAuthBase 
    {
        internal WLoginAgentBase LoginAgent
        {
            get
            {
                // A host with no registered agent yields null instead of a KeyNotFoundException.
                if (!LoginAgents.ContainsKey(_hostUri))
                    return null;

                return LoginAgents[_hostUri];
            }
            set
            {
                // Assigning null unregisters the host, so later reads return null.
                if (value == null)
                {
                    if (LoginAgents.ContainsKey(_hostUri))
                        LoginAgents.Remove(_hostUri);
                    return;
                }

                LoginAgents[_hostUri] = value;
            }
        }
        /// <summary>
        /// Static, so every instance with the same _hostUri sees the same agent.
        /// </summary>
        internal static Dictionary<string, WLoginAgentBase> LoginAgents { get; set; } = new Dictionary<string, WLoginAgentBase>();

        protected string _hostUri;
        protected string _reserved;
        protected string ClientProcName { get; set; }
        protected CommonLoginTypes _loginType;
        protected bool _silentLogin;
        protected bool _enableAnalytics;


        protected CommonLoginAuthBase()
        {
            _hostUri = string.Empty;
            _reserved = string.Empty;
            _silentLogin = false;
            WLoginOptions.Load();
        }
        internal string EncryptToken(string data, string publicKey)
        {
            // Null or empty input returns null, not an empty string.
            if (string.IsNullOrEmpty(data))
                return null;
            using (var cryptoProvider = new System.Security.Cryptography.RSACryptoServiceProvider(new System.Security.Cryptography.CspParameters { ProviderType = 1 /* PROV_RSA_FULL */ }))
            {
                cryptoProvider.ImportCspBlob(Convert.FromBase64String(publicKey));
                byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(data);
                // False selects PKCS#1 v1.5 padding, which caps the UTF-8 plaintext at key size
                // minus 11 bytes, for example 117 bytes with a 1024-bit key.
                byte[] encryptedBytes = cryptoProvider.Encrypt(plainBytes, false);
                return Convert.ToBase64String(encryptedBytes);
            }
        }
        internal string DecryptToken(string data, string privateKey)
        {
            if (string.IsNullOrEmpty(data))
                return null;
            using (var cryptoProvider = new System.Security.Cryptography.RSACryptoServiceProvider(new System.Security.Cryptography.CspParameters { ProviderType = 1 /* PROV_RSA_FULL */ }))
            {
                cryptoProvider.ImportCspBlob(Convert.FromBase64String(privateKey));
                byte[] encryptedBytes = Convert.FromBase64String(data);
                // The false padding flag must match the one used in EncryptToken.
                byte[] plainBytes = cryptoProvider.Decrypt(encryptedBytes, false);
                return System.Text.Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);
            }
        }        
    }
}

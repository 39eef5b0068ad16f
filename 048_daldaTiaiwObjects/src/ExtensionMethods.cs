/*
 * Reads the analytics switch from a server's system configuration and converts text to and from
 * gzip-compressed, URL-safe base64. Compress and Decompress are inverses of each other.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public static class ExtensionMethods
    {
        public static bool IsAnalyticsEnabled(this IWDaldaTiaServer server)
        {
            string optionValue = GetOptionValue(server, "im.diagnostics.enableAnalytics");
            // Only "Y", "y" or "1" count as enabled. A missing configuration or a missing option
            // gives null here, which yields false.
            return optionValue == "Y" || optionValue == "y" || optionValue == "1";
        }

        /// <summary>
        /// Gzips the text into URL-safe base64 (the iwl link app id, the profile cache).
        /// </summary>
        public static string Compress(this string text)
        {
            // Null and empty text are returned unchanged, and Decompress does the same, so
            // round-tripping them works.
            if (string.IsNullOrEmpty(text))
                return text;

            using (var output = new MemoryStream())
            {
                // The gzip stream is disposed before output.ToArray, which flushes the gzip
                // trailer into the buffer.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                // Base64 "+" and "/" become "-" and "_", and the trailing "=" padding is dropped
                // so the text can sit in a URL.
                return Convert.ToBase64String(output.ToArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        public static string Decompress(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            string base64 = text.Replace('-', '+').Replace('_', '/');
            // This restores the padding that Compress removed. For example, length 22 gives 22 % 4
            // = 2, so two "=" are appended to reach 24; length 24 gives (4 - 0) % 4 = 0, so
            // nothing is added.
            base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
            using (var input = new GZipStream(new MemoryStream(Convert.FromBase64String(base64)), CompressionMode.Decompress))
            using (var reader = new StreamReader(input, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static string GetOptionValue(IWDaldaTiaServer server, string name)
        {
            // A null configuration or a null option value both end as null, which callers treat as
            // "not set".
            IWOptionKeys keys = server.GetSysConfig();

            if (keys == null)
                return null;

            object obj = keys.ValueByName(name);

            if (obj == null)
                return null;

            return obj.ToString();
        }
    }
}

using Microsoft.Win32;

namespace TORVARO.Common
{
    /// <summary>
    /// User preferences of the local databases, read from the client's Preferences registry key:
    /// custom folders for the suggestion and WCS databases (empty: the default folder), and the
    /// reply/forward prefixes stripped from subjects before they are compared.
    /// </summary>
    public static class Preferences
    {
        public const string PREFERENCES_KEY = @"Software\daldaTia\Work\10.0\Preferences";

        public static string CustomSuggestionDBPath => GetString("CustomSuggestionDBPath");

        public static string CustomWCSDBPath => GetString("CustomWCSDBPath");

        public static string EmailPrefixes => GetString("EmailPrefixes", "re:;fw:;fwd:");

        private static string GetString(string valueName, string defaultValue = "")
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PREFERENCES_KEY))
            {
                return key?.GetValue(valueName) as string ?? defaultValue;
            }
        }
    }
}

using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace iwSecureSend
{
    /// <summary>
    /// Class <c>ResourceInitializer</c> initializes user-facing string resources.
    /// </summary>
    public static class ResourceInitializer
    {
        /// <summary>
        /// Method <c>InitializeLocale</c> sets all the user-facing string resources to the user culture.
        /// </summary>
        public static void InitializeLocale()
        {
            // Both resource sets are pointed at the same culture so that shared strings and the
            // panel's own strings never show in different languages.
            LocalizableResources.Culture = Locale.CustomUICulture;
            Properties.Resources.Culture = Locale.CustomUICulture;
        }
    }
}

using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Puts the commands' shared strings (daldaTia.Common.Properties.LocalizableResources) in the user's custom UI culture.
    /// </summary>
    public static class ResourceInitializer
    {
        public static void InitializeLocale()
        {
            global::daldaTia.Common.Properties.LocalizableResources.Culture = Locale.CustomUICulture;
        }
    }
}

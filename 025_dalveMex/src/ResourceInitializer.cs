using daldaTia.Utilities;

namespace dalveMex
{
    public static class ResourceInitializer
    {
        public static void InitializeLocale()
        {
            // Must run before resources are read so later lookups use this culture.
            Properties.Resources.Culture = Locale.CustomUICulture;  // We want to show the user specific language text on manage dialog.
        }
    }
}

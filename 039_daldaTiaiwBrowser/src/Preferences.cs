/*
 * Stores the browser zoom level in the registry as text under a fixed key, and holds one shared
 * set of allowed custom protocols. Reading falls back to the default constant when no value is
 * stored, and to 1 when the stored text does not parse as a number.
 */
using System;
using daldaTia.Utilities;

namespace daldaTia.iwBrowser
{
    public static class Preferences
    {
        private const string HKEY_BROWSER_ROOT = @"Software\daldaTia\Work\10.0\EMM\WorkPane\";
        private const string ZOOM_LEVEL = @"ZoomLevel";
        private const Double DEFAULT_ZOOM_LEVEL = -1.2239;

        public static CustomProtocols AllowedCustomProtocols { get; private set; } = new CustomProtocols();

        public static void SetZoomLevel(Double zoomlevel)
        {
            // Rounded to four decimals, so 1.234567 is stored as 1.2346.
            RegistryHandler.SetStringValue(HKEY_BROWSER_ROOT, ZOOM_LEVEL, Math.Round(zoomlevel, 4).ToString());
        }

        public static Double GetZoomLevel()
        {
            var zoomlevel = RegistryHandler.GetStringValue(HKEY_BROWSER_ROOT, ZOOM_LEVEL, DEFAULT_ZOOM_LEVEL.ToString());
            return ConvertToDouble(zoomlevel);
        }

        private static Double ConvertToDouble(string value)
        {
            Double dValue;
            if (!Double.TryParse(value, out dValue))
            {
                dValue = 1;
            }
            return dValue;
        }
    }
}

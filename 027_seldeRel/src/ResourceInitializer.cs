/*
 * Sets the culture of the localizable resources to the custom UI culture supplied by Locale.
 */
using daldaTia.Common.Properties;
using daldaTia.Utilities;

namespace seldeRel
{
	public static class ResourceInitializer
	{
		public static void InitializeLocale()
		{
			LocalizableResources.Culture = Locale.CustomUICulture;
		}
	}
}

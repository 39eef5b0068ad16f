/*
 * Points this add-in's resource classes at the custom UI culture after the command library
 * initializes its locale.
 */
using daldaTia.Utilities;

namespace Com.daldaTia.WorkOfficeAddIn
{
  public static class ResourceInitializer
  {
    public static void InitializeLocale()
    {
      global::daldaTia.iwCommands.ResourceInitializer.InitializeLocale();
      Com.daldaTia.iwAddinExtension.Properties.Resources.Culture = Locale.CustomUICulture;
      Properties.Resources.Culture = Locale.CustomUICulture;
    }
  }
}

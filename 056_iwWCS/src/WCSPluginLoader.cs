using System;
using daldaTia.Utilities;
using daldaTia.Work.Tools;

namespace iwWCS
{
    /// <summary>Loads the filer's plug-ins ("wcs" host) once at start; their upload notifications go through WPlugInHost.ThisHost.</summary>
    public static class WCSPluginLoader
    {
        public static void LoadPlugIns()
        {
            try
            {
                var host = new WCSPlugInHost();
                if (!host.LoadPlugIns())
                    Log.Info("No WCS plug-ins loaded");
            }
            catch (Exception ex)
            {
                Log.Error("Loading WCS plug-ins failed: " + ex.Message);
            }
        }
    }
}

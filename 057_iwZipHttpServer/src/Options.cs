/*
 * Reports whether drive storage is used for offline data: true only when the common option is
 * exactly "Y", with "N" as the default.
 */
using daldaTia.iwObjects;

namespace iwZipHttpServer
{
    public static class Options
    {
        public static bool UsedaldaTiaDriveForStorage
        {
            get
            {
                return "Y" == WOptionsManager.GetOptionValue(WServerMgr.Instance.Options, "common", "iwUsedaldaTiaDriveForOfflineStorage", "N");
            }
        }
    }
}

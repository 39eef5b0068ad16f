using System.IO;
using daldaTia.Utilities;

namespace TORVARO.Common
{
    /// <summary>
    /// Where the SQL CE (.sdf) databases live: the custom folder of the preferences, else the
    /// database's folder under the work root (the folder that also holds its SQLite successor).
    /// </summary>
    public static class DatabaseFile
    {
        public static string GetDBDir(DatabaseType type)
        {
            string dir = type == DatabaseType.WCSdb ? Preferences.CustomWCSDBPath : Preferences.CustomSuggestionDBPath;
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.Combine(SysWorkFolder.Root, type == DatabaseType.WCSdb ? "WCS" : "SuggestionDb");
            }
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return dir;
        }

        public static string GetFilePath(DatabaseType type)
        {
            return Path.Combine(GetDBDir(type), type == DatabaseType.WCSdb ? "pelvevioWCSDB.sdf" : "torvaRoDB.sdf");
        }
    }
}

using System;
using System.IO;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// Paths of the user's known folders: their default places in the user's profile folder.
    /// </summary>
    public static class FolderUtil
    {
        public static string GetPath(KnownFolder folder)
        {
            string name = folder == KnownFolder.SavedGames ? "Saved Games"
                        : folder == KnownFolder.SavedSearches ? "Searches" : folder.ToString();
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), name);
        }
    }
}

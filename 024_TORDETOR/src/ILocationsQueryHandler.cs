/*
 * Declares location storage keyed by folder moniker. Locations can be added one at a time or as an
 * array of hashtables, and deleted singly or all together. Callers can read recent locations and
 * suggestions, and look up paths and location records by moniker. GetClientMatter passes client
 * and matter by ref, so the caller's strings may be overwritten.
 */
using System.Collections;

namespace TORDETOR
{
    public interface ILocationsQueryHandler
    {
        string Add(Hashtable htInputParams);
        string[] Add(Hashtable[] htParams);
        int Delete(string sFolderMoniker);
        int DeleteAll();

        Hashtable[] GetRecentLocations(int iMaxRows);

        #region ForSuggestions

        Hashtable[] GetSuggestions(Hashtable htInputParams);

        void GetClientMatter(string sMoniker, string sFolderPath, ref string sClient, ref string sMatter);

        bool MetaDataEncoded { get; set; }

        #endregion
        #region Locations By Moniker

        bool IsLocationExist(string sMoniker);

        string GetFolderPath(string sMoniker);

        Hashtable[] GetFolderPathsByMoniker(string[] sMonikers);

        Hashtable GetLocationByMoniker(string sMoniker);

        #endregion

    }
}

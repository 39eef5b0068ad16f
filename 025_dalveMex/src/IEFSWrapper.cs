/*
 * Contract for adding, querying, retrying, flagging and deleting marking requests, each a
 * Hashtable, and for looking up folder paths or locations by moniker.
 */
using System.Collections;
using System.Collections.Generic;

namespace dalveMex
{
    public interface IEFSWrapper
    {
        bool Initialize();
        bool AddMarkingRequests(List<Hashtable> MarkingRequests);
        /// <summary>
        /// Adds a single request and returns an int, where the batch add returns only a bool.
        /// </summary>
        int AddMarkingRequest(Hashtable MarkingRequest);
        void GetMarkingRequests(Hashtable SearchParams, out List<Hashtable> MarkingRequests);
        bool DeleteMarkingRequests(List<long> RequestIds);
        bool UpdateRetryCount(List<long> RequestIds);
        bool MarkItemsToDelete(List<long> RequestIds);
        Hashtable[] GetFolderPathsByMoniker(string[] sMonikers);
        Hashtable GetLocationByMoniker(string sMoniker);
    }
}

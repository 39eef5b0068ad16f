/*
 * Declares marking-request storage with hashtable requests. Deletion, retry updates and marking
 * for deletion take long ids, while Add returns an int.
 */
using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    public interface IMarkingRequestsQueryHandler
    {
        int Add(Hashtable MarkingRequest);
        int Add(List<Hashtable> listMarkingRequests);
        bool Delete(List<long> listRequestIds);
        List<Hashtable> Select(Hashtable htSearchParams);
        bool UpdateRetryCount(List<long> RequestIds);
        bool MarkForDeletion(List<long> RequestIds);
    }
}

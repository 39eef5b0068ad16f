/*
 * Declares filing-request operations: add a request from input parameters, e-mail hashtables and a
 * daldaTia profile; delete by ids or by age; look up request ids; update statuses; and read a
 * request's profile back.
 */
using daldaTia.IWInterfaces;
using System.Collections;
using System.Collections.Generic;

namespace TORDETOR
{
    public interface IFilingRequests
    {
        int Add(Hashtable htInputParams, Hashtable[] htEMails, IWEnumerableProfile profile);

        bool Delete(List<int> listRequestIds);

        int DeleteOldFilingRequests(int nNoOfDaysBeforeDelete);

        int GetLastRequestID();

        int GetRequestID(string sEmailEntryID, string sFolderID);

        int UpdateFilingStatuses(Hashtable htParams);

        IWEnumerableProfile GetProfileForRequest(int nRequestId);
    }

}

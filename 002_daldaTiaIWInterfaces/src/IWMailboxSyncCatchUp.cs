/*
 * Declares catch-up date ranges per server and database. Add records a create-date window, Select
 * returns a tuple of an int and two DateTimes, and Remove and Update address an entry by int sid.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWMailboxSyncCatchUp
    {
        int Count { get; }

        bool Add(string server, string database, DateTime createDateFrom, DateTime createDateTo);
        Tuple<int, DateTime, DateTime> Select(string server, string database);
        void Remove(int sid);
        bool Update(int sid, DateTime from, DateTime to);
    }
}

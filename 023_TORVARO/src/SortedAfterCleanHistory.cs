/*
 * Provides sort orders: MyComparer ranks hashtable rows by a per-user rank from dict, then newest
 * date first, while FileComparer orders files oldest last write first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace TORVARO
{
    class MyComparer : IComparer<Hashtable>
    {
        private readonly string user;
        private readonly string date;
        private readonly Dictionary<string, int> dict;

        public MyComparer(string user_, string date_, Dictionary<string,int> dict_)
        {
            user = user_;
            date = date_;
            dict = dict_;
        }
        #region IComparer Members

        public int Compare(Hashtable x, Hashtable y)
        {
            // Null rows sort after all others.
            if (x == null && y == null)
                return 0;
            else if (x == null)
                return 1;
            else if (y == null)
                return -1;
            // Users are lowercased before lookup, so each lowercased user value, and the empty
            // string for a missing one, must be a key of dict or the indexer throws.
            string xuser = x[user] == null ? string.Empty : x[user].ToString().ToLowerInvariant();
            string yuser = y[user] == null ? string.Empty : y[user].ToString().ToLowerInvariant();
            if (dict[xuser] > dict[yuser])
                return 1;
            else if (dict[xuser] < dict[yuser])
                return -1;
            try
            {
                DateTime xdate = Convert.ToDateTime(x[date] == null ? null : x[date].ToString());
                // y is passed first so later dates sort earlier; a null date converts to
                // DateTime.MinValue and sorts last, and an unparsable one is caught and counts as
                // equal.
                return DateTime.Compare(Convert.ToDateTime(y[date] == null ? null : y[date].ToString()), xdate);
            }
            catch {}
            
            return 0;
        }

        #endregion
    }
    class FileComparer : IComparer<FileInfo>
    {
        public FileComparer(){}
        #region IComparer Members

        public int Compare(FileInfo x, FileInfo y)
        {
            return DateTime.Compare(x.LastWriteTime, y.LastWriteTime);
        }

        #endregion
    }
}

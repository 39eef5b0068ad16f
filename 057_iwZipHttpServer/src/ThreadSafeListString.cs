/*
 * Wraps a string list so each operation runs under a lock on the inner list, letting the origin
 * settings be read and changed from several threads. A sequence of calls, such as Count followed
 * by Contains, is not atomic as a whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace iwZipHttpServer
{
    public class ThreadSafeListString
    {
        private readonly List<string> list = new List<string>();
        public void Clear()
        {
            lock (list)
            {
                list.Clear();
            }
        }

        public void Add(string value)
        {
            lock (list)
            {
                list.Add(value);
            }
        }

        public bool Contains(string value)
        {
            lock (list)
            {
                return list.Contains(value);
            }
        }

        public bool Contains(string value, IEqualityComparer<string> comparer)
        {
            lock (list)
            {
                return list.Contains(value, comparer);
            }
        }

        public long Count
        {
            get
            {
                lock (list)
                {
                    return list.Count;
                }
            }
        }
    }
}

/*
 * Keeps a list behind one lock so that one thread can replace or extend it while other threads
 * take snapshots.
 */
using System.Collections.Generic;

namespace iwPortable
{
    public class iwThreadSafeList<T>
    {
        private readonly object _sync = new object();
        private List<T> _list = new List<T>();

        public void Set(List<T> list)
        {
            lock (_sync)
            {
                // Copies the input, so later changes the caller makes to its list do not reach the
                // stored one.
                _list = new List<T>(list);
            }
        }

        public List<T> GetCopy()
        {
            lock (_sync)
            {
                return new List<T>(_list);
            }
        }

        public void Add(T item)
        {
            lock (_sync)
            {
                _list.Add(item);
            }
        }
    }
}

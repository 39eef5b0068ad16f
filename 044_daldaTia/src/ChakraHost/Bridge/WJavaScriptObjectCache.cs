/*
 * Maps objects to integer cookies taken from their hash codes, so they can pass through native
 * code as IntPtr data and be found again.
 */
using ChakraHost.Hosting;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ChakraHost.Bridge
{
    [ExcludeFromCodeCoverage]
    public class WJavaScriptObjectCache<T> : Dictionary<T, int>
    {
        public IntPtr AddToCache(T o)
        {
            if (!this.ContainsKey(o))
            {
                // The cookie is fixed when the object is first added, and later calls return the
                // stored value.
                this.Add(o, o.GetHashCode());
            }
            return new IntPtr(this[o]);
        }

        public T FindObject(IntPtr cookie)
        {
            T rObj = default(T);
            int ho = cookie.ToInt32();

            // Linear search by value that returns default(T), such as null, when no entry matches.
            foreach (var item in this)
            {
                if (item.Value == ho)
                {
                    rObj = item.Key;
                    break;
                }
            }
            return rObj;
        }

        public void RemoveFromCache(T o)
        {
            if (this.ContainsKey(o))
            {
                this.Remove(o);
            }
        }
    }
}

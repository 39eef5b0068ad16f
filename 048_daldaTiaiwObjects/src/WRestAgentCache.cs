/*
 * Provides a thread-safe, time-limited in-memory store for derived caches, saving each value with
 * the time it was added. Expiry is checked lazily: Get discards an expired entry it finds, and Add
 * sweeps out all expired entries once the count reaches a threshold. Derived classes can redefine
 * key equality and hashing, and can support bulk removal by a partial key through
 * KeyPartialEquals. Turning Enabled off clears the store and makes Add, Get, Remove and RemoveAll
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace daldaTia.iwObjects
{
    using Utilities;

    public abstract class WRestAgentCache<TKey, TValue> where TKey : class where TValue : class
    {
        /// <summary>
        /// Created on the first Add, so it stays null until something is cached; every reader
        /// checks for null.
        /// </summary>
        protected Dictionary<TKey, System.Tuple<TValue, System.DateTime>> Cache { get; set; }
        /// <summary>
        /// Zero or negative means entries never expire.
        /// </summary>
        protected int ExpireInSeconds { get; set; }

        /// <summary>
        /// Add scans for expired entries only once the cache holds at least this many, which keeps
        /// updates to small caches cheap.
        /// </summary>
        protected int CleanupThreshold { get; set; } = 500;

        private readonly object _lock = new object();

        private bool _enabled = true;

        protected WRestAgentCache(int expireInSeconds)
        {
            this.ExpireInSeconds = expireInSeconds;
        }

        public bool Enabled
        {
            get
            {
                lock(this._lock)
                {
                    return this._enabled;
                }
            }
            set
            {
                lock(this._lock)
                {
                    // Disabling empties the cache, so re-enabling starts with no entries instead
                    // of bringing back stale ones.
                    if (this._enabled != value)
                    {
                        this._enabled = value;
                        if (!this._enabled)
                        {
                            this.Cache?.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// By default the key's own Equals and GetHashCode decide identity. Overrides must stay
        /// consistent with each other, or dictionary lookups miss entries.
        /// </summary>
        protected virtual bool KeyEquals( TKey x, TKey y)
        {
            return x.Equals(y);
        }

        protected virtual int GetKeyHashCode( TKey obj)
        {
            return obj.GetHashCode();
        }

        public void Add(TKey key, TValue value)
        {
            Log.TraceEnter();

            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (!this.Enabled)
            {
                Log.TraceExit();
                return;
            }

            lock (this._lock)
            {
                if (this.Cache == null)
                {
                    // The comparer wraps the virtual key methods, so derived overrides decide key
                    // identity for the dictionary.
                    this.Cache = new Dictionary<TKey, Tuple<TValue, DateTime>>(new EqualityComparer(this.KeyEquals, this.GetKeyHashCode));
                }

                if (this.Cache.ContainsKey(key))
                {
                    // Adding an existing key again replaces the value and restarts its expiry
                    // clock.
                    this.Cache[key] = new Tuple<TValue, DateTime>(value, DateTime.Now);
                }
                else
                {
                    this.Cache.Add(key, new Tuple<TValue, DateTime>(value, DateTime.Now));
                }
            }

            // Runs after each add. For example, with a threshold of 500 and a 30-second expiry,
            // reaching 500 entries triggers a scan that removes every entry at least 30 seconds
            // old.
            this.RemoveExpiredEntries();

            Log.TraceExit();
        }

        private void RemoveExpiredEntries()
        {
            lock (this._lock)
            {
                if (this._enabled && this.Cache != null && this.Cache.Count >= this.CleanupThreshold)
                {
                    List<TKey> expiredKeys = new List<TKey>();
                    foreach (KeyValuePair<TKey, Tuple<TValue, DateTime>> kvp in this.Cache)
                    {
                        if (this.IsValueExpired(kvp.Value))
                        {
                            expiredKeys.Add(kvp.Key);
                        }
                    }

                    Log.Debug($"remove {expiredKeys.Count} expired entries from cache");
                    foreach (TKey k in expiredKeys)
                    {
                        this.Cache.Remove(k);
                    }
                }
            }
        }

        public TValue Get(TKey key)
        {
            Log.TraceEnter();

            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            TValue value = null;
            lock (this._lock)
            {
                if (this._enabled && this.Cache != null && this.Cache.ContainsKey(key))
                {
                    var item = this.Cache[key];

                    // An expired hit is removed and returned as null, the same as a miss, so
                    // callers cannot tell the two apart.
                    if (!this.IsValueExpired(item))
                    {
                        Log.Debug("found matched entry in the cache");
                        value = item.Item1;
                    }
                    else
                    {
                        // entry expired, remove from cache
                        Log.Debug("value expired, removed from cache");
                        this.Cache.Remove(key);
                    }
                }
            }

            Log.TraceExit();
            return value;
        }

        private bool IsValueExpired(Tuple<TValue, DateTime> value)
        {
            if (this.ExpireInSeconds > 0)
            {
                // An entry counts as expired once its age reaches the limit. With a 60-second
                // limit, an entry added 60 seconds ago is expired, while one added 59.9 seconds
                // ago is not.
                return (DateTime.Now - value.Item2).TotalSeconds >= this.ExpireInSeconds;
            }

            return false;
        }

        public void Remove(TKey key)
        {
            lock(this._lock)
            {
                if (this._enabled && this.Cache != null && this.Cache.ContainsKey(key))
                {
                    this.Cache.Remove(key);
                }
            }
        }

        /// <summary>
        /// Removes every entry whose key matches KeyPartialEquals. Keys are collected first because
        /// the dictionary cannot be modified while it is being enumerated.
        /// </summary>
        protected void RemoveAll( object partialKey)
        {
            Log.TraceEnter();

            lock(this._lock)
            {
                if (this._enabled && this.Cache != null)
                {
                    List<TKey> matchedKeys = new List<TKey>();
                    foreach (KeyValuePair<TKey, Tuple<TValue, DateTime>> kvp in this.Cache)
                    {
                        if (this.KeyPartialEquals(partialKey, kvp.Key))
                        {
                            matchedKeys.Add(kvp.Key);
                        }
                    }

                    Log.Debug($"remove {matchedKeys.Count} matched entries from cache");
                    foreach (TKey key in matchedKeys)
                    {
                        this.Cache.Remove(key);
                    }
                }
            }

            Log.TraceExit();
        }

        /// <summary>
        /// The default matches nothing, so RemoveAll is a no-op unless a derived class overrides
        /// this.
        /// </summary>
        protected virtual bool KeyPartialEquals(object partialKey, TKey key)
        {
            return false;
        }

        /// <summary>
        /// Unlike turning Enabled off, clearing leaves caching switched on.
        /// </summary>
        public void Clear()
        {
            lock(this._lock)
            {
                this.Cache?.Clear();
            }
        }

        /// <summary>
        /// Adapts two callbacks to IEqualityComparer so the dictionary can use the cache's virtual
        /// key methods.
        /// </summary>
        private class EqualityComparer : IEqualityComparer<TKey>
        {
            private System.Func<TKey, TKey, bool> EqualsCallback { get; set; }

            private System.Func<TKey, int> HashCodeCallback { get; set; }

            public EqualityComparer( System.Func<TKey, TKey, bool> fEquals, System.Func<TKey, int> fGetHashCode)
            {
                this.EqualsCallback = fEquals ?? throw new ArgumentNullException("fEquals");
                this.HashCodeCallback = fGetHashCode ?? throw new ArgumentNullException("fGetHashCode");
            }

            public bool Equals(TKey x, TKey y)
            {
                return this.EqualsCallback(x, y);
            }

            public int GetHashCode(TKey obj)
            {
                return this.HashCodeCallback(obj);
            }
        }
    }
}

/*
 * Keeps at most ten lists keyed by path and evicts them in insertion order: _idList records keys
 * as they are added, and the dictionary holds the values. Reading an entry does not reorder it, so
 * the first key added is the first one dropped. Every method that takes a key normalizes it the
 * same way before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace iwPortable
{
    public class iwDictionaryList<T>
    {
        private const int MAX_SIZE = 10;
        private IDictionary _DocumentCache = new Dictionary<string, List<T>>();
        private List<string> _idList = new List<string>();

        public void Add(string key, List<T> item)
        {
            key = fixKey(key);
            // A key already present is ignored, and its stored list is not replaced.
            if (!_idList.Contains(key))
            {
                _DocumentCache.Add(key, item);
                _idList.Add(key);
                // With ten keys held, adding an eleventh makes the count 11, so the key at index 0
                // is removed from both collections.
                if (_idList.Count > MAX_SIZE)
                {
                    String rKey = _idList[0];
                    _DocumentCache.Remove(rKey);

                    _idList.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Forward slashes become backslashes, so "a/b" and "a\b" name the same entry. A null key
        /// throws here.
        /// </summary>
        private string fixKey(string key)
        {
            return key.Replace('/', '\\');
        }

        /// <summary>
        /// The index counts in insertion order after any evictions, and an index out of range
        /// throws.
        /// </summary>
        public void Remove(int index)
        {
            String rKey = _idList[index];
            _DocumentCache.Remove(rKey);

            _idList.RemoveAt(index);
        }

        public List<T> Item(string key)
        {
            key = fixKey(key);
            // Through the non-generic IDictionary indexer, a missing key yields null rather than
            // throwing.
            return _DocumentCache[key] as List<T>;
        }

        public bool Contains(string key)
        {
            key = fixKey(key);
            return _DocumentCache.Contains(key);
        }

        public void Clear()
        {
            // Both collections are replaced together, which keeps the key order and the values in
            // step.
            _DocumentCache = new Dictionary<string, List<T>>();
            _idList = new List<string>();
        }
    }
}

/*
 * Serializes access to a ten-entry cache of document lists by locking the wrapped iwDictionaryList
 * instance in every method. That instance is never replaced, since Clear only resets its contents,
 * so all callers lock the same object.
 */
using System.Collections.Generic;

namespace iwPortable
{
    public class iwThreadSafeDictionaryList
    {
        private iwDictionaryList<iwPortableDocument> _dictionaryList = new iwDictionaryList<iwPortableDocument>();

        public void Add(string key, List<iwPortableDocument> value)
        {
            lock (_dictionaryList)
            {
                _dictionaryList.Add(key, value);
            }
        }

        public void Remove(int index)
        {
            lock (_dictionaryList)
            {
                _dictionaryList.Remove(index);
            }
        }

        public bool TryGetItem(string key, out List<iwPortableDocument> item)
        {
            bool success = false;
            item = null;
            lock (_dictionaryList)
            {
                // The check and the read share one lock, so another thread cannot evict or clear
                // the entry between them.
                if (_dictionaryList.Contains(key))
                {
                    item = _dictionaryList.Item(key);
                    success = true;
                }
            }

            return success;
        }

        public void Clear()
        {
            lock (_dictionaryList)
            {
                _dictionaryList.Clear();
            }
        }
    }
}

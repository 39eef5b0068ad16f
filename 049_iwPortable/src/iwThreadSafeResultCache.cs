/*
 * Clears an inherited dictionary cache when the document count has moved far enough since the last
 * clear; intWrapper holds that count as a reference object that can also be locked.
 */
using daldaTia.Utilities;

namespace iwPortable
{
    public class iwThreadSafeResultCache : iwThreadSafeDictionaryList
    {
        private const int NUMBER_OF_DOCS_TO_LOAD_BEFORE_SYNCH = 100;
        private intWrapper totalDocCountOnLastInvalidate = new intWrapper(0);

        public void InvalidateConditionally(int newCount, bool ForceIfUnequal = false)
        {
            lock (totalDocCountOnLastInvalidate)
            {
                // With a baseline of 200, a new count of 301 clears the cache and sets the
                // baseline to 301, while 300 does not unless forced; a falling count clears the
                // cache only when forced.
                if (newCount - totalDocCountOnLastInvalidate.Value > NUMBER_OF_DOCS_TO_LOAD_BEFORE_SYNCH ||
                    ForceIfUnequal && (newCount != totalDocCountOnLastInvalidate.Value))
                {
                    Clear();
                    totalDocCountOnLastInvalidate.Value = newCount;
                }
            }
        }
    }

    public class intWrapper
    {
        private int _value;

        public intWrapper(int value)
        {
            _value = value;
        }

        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
    }
}

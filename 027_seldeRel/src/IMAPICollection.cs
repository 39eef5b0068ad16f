/*
 * Declares an enumerable collection that also reports its item count.
 */
using System.Collections;
using System.Collections.Generic;

namespace seldeRel
{

    public interface IMAPICollection<T> : IEnumerable<T>
    {
        int Count { get; }
    }
}

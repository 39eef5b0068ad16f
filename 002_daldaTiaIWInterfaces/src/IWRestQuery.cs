/*
 * Fluent query builder where each Add returns the query for chaining. Enumeration yields string
 * pairs, so bool and int values come out as strings.
 */
using System.Collections.Generic;

namespace daldaTia.IWInterfaces
{
    public interface IWRestQuery : IEnumerable<KeyValuePair<string,string>>
    {
        IWRestQuery Add(string name, string value);
        IWRestQuery Add(string name, bool value);
        IWRestQuery Add(string name, int value);
    }
}

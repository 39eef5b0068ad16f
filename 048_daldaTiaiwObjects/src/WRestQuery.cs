/*
 * Collects REST query parameters as name/value strings. Each Add returns the same object so calls
 * can chain, and enumerating the query yields the stored pairs.
 */
namespace daldaTia.iwObjects
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using IWInterfaces;

    public class WRestQuery : IWRestQuery
    {
        private Dictionary<string, string> QueryBuilder { get; set; } = new Dictionary<string, string>();

        public IWRestQuery Add(string name, string value)
        {
            // Null or empty names and values are rejected. Adding the same name twice makes
            // Dictionary.Add throw.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            QueryBuilder.Add(name, value);
            return this;
        }

        public IWRestQuery Add(string name, bool value)
        {
            // Booleans are stored as the lowercase strings "true" and "false".
            return Add(name, value? "true": "false");
        }

        public IWRestQuery Add(string name, int value)
        {
            return Add(name, value.ToString());
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return QueryBuilder.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return QueryBuilder.GetEnumerator();
        }
    }
}

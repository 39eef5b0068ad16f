/*
 * Reorders an array of hashtables so that those whose value under one key matches a given list of
 * values come first, in that list's order, and the rest follow in their original order. The static
 * Sort copies the array into an instance list and builds a lowercase value-to-hashtable index over
 * it. It then rebuilds the list from that index and returns the result as a new array.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace TORDETOR
{
    /// <summary>
    /// Sorts an array of hashtables by property
    /// </summary>
    public class HashtableSort
    {
        /// <summary>
        /// Working copy of the input; it is replaced as a whole only when a reorder keeps every
        /// element.
        /// </summary>
        private List<Hashtable> listHashtables = null;

        #region CTOR

        /// <summary>
        /// Prevents instance from creating
        /// </summary>
        protected HashtableSort(Hashtable[] arrHashtables)
        {
            this.listHashtables = new List<Hashtable>(arrHashtables);
        }

        #endregion

        /// <summary>
        /// Sorts array of hashtable by property
        /// </summary>
        public static Hashtable[] Sort(Hashtable[] arrHashtables, string sPropertyName, string[] sSortKeys)
        {
            // Null arguments, an empty property name or an empty array return the same array
            // reference, not a copy.
            if (arrHashtables != null && !string.IsNullOrEmpty(sPropertyName) && sSortKeys != null &&
                arrHashtables.Length > 0)
            {
                var oSort = new HashtableSort(arrHashtables);
                oSort.Sort(sPropertyName, sSortKeys);
                return oSort.ToArray();
            }
            else
            {
                return arrHashtables;
            }
        }

        /// <summary>
        /// Sorts hashtables by the given order of property values
        /// </summary>
        protected void Sort(string sPropertyName, string[] arrValues)
        {
            if (!string.IsNullOrEmpty(sPropertyName) && arrValues != null && arrValues.Length > 0)
            {
        
                var listSortedHashtables = new List<Hashtable>();

                var indexHashtables = this.CreateIndexOfHashtables(sPropertyName);

                foreach (string value in arrValues)
                {
                    Hashtable hashtable;

                    // Matching ignores case on both sides, so key "ALPHA" finds a hashtable whose
                    // value is "alpha". A null entry in the values list throws here.
                    if (indexHashtables.TryGetValue(value.ToLowerInvariant(), out hashtable))
                        listSortedHashtables.Add(hashtable);
                }

                foreach(Hashtable hashtable in listHashtables)
                {
                    // Contains compares hashtables by reference, so each object is placed once.
                    // For example, values b, a, c with keys ["A", "C"] give the order a, c, b.
                    if(!listSortedHashtables.Contains(hashtable))
                        listSortedHashtables.Add(hashtable);
                }

                // A repeated key adds the same hashtable twice, and a hashtable repeated in the
                // input is added only once. Either case makes the counts differ, and the original
                // order is then kept.
                if (listSortedHashtables.Count == this.listHashtables.Count)
                    this.listHashtables = listSortedHashtables;

            }
        }

        /// <summary>
        /// Create index to find faster hashtable by value from property 
        /// </summary>
        private Dictionary<string, Hashtable> CreateIndexOfHashtables(string sPropertyName)
        {
            var indexHashtables = new Dictionary<string, Hashtable>();

            foreach (Hashtable item in this.listHashtables)
            {
                string value = item[sPropertyName]?.ToString();

                // Only the first hashtable with a given lowercased value is indexed, and later
                // ones stay at the tail in their original order. Null or empty values are never
                // indexed.
                if (!string.IsNullOrEmpty(value) && !indexHashtables.ContainsKey(value.ToLowerInvariant()))
                {
                    indexHashtables.Add(value.ToLowerInvariant(), item);
                }
            }

            return indexHashtables;
        }

        /// <summary>
        /// Creates array from inner list of hashtables
        /// </summary>
        protected Hashtable[] ToArray()
        {
            return this.listHashtables.ToArray();
        }
    }
}

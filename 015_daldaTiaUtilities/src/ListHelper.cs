/*
 * Converts between an ArrayList and a List<string>. A value that is already the target type is
 * returned as the same instance. A value of the other type is copied. Null or any other type gives
 * null.
 */
namespace daldaTia.Utilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public static class ListHelper
    {
        public static readonly Func<object, ArrayList> ConvertStringListToArrayList = list =>
        {
            if (list == null)
            {
                return null;
            }
            else if (list is ArrayList)
            {
                return list as ArrayList;
            }

            List<string> stringList = list as List<string>;
            if (stringList == null)
            {
                return null;
            }

            ArrayList arrayList = new ArrayList();
            // The copy keeps every string, including nulls, empties and duplicates.
            arrayList.AddRange(stringList.ToArray());

            return arrayList;
        };

        public static readonly Func<object, List<string>> ConvertArrayListToStringList = list =>
        {
            if (list == null)
            {
                return null;
            }
            else if (list is List<string>)
            {
                return list as List<string>;
            }

            ArrayList tmpList = list as ArrayList;
            if (tmpList == null)
            {
                return null;
            }

            List<string> outputList = new List<string>();
            foreach (object item in tmpList)
            {
                // Unlike the opposite conversion, this copy drops non-strings, nulls, empty
                // strings and repeats, keeping first occurrences in order. For example, {"a", 5,
                // "", "a", "b"} becomes ["a", "b"].
                if (item != null && !string.IsNullOrEmpty(item as string) && !outputList.Contains(item as string))
                {
                    outputList.Add(item as string);
                }
            }

            return outputList;
        };
    }
}

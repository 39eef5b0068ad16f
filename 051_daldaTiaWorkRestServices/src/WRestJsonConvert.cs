/*
 * Converts between data-contract objects and JSON text with DataContractJsonSerializer in simple
 * dictionary format, so dictionaries map to plain JSON objects. Small helpers move dates, ints,
 * bools and enums into and out of the string forms the REST DTOs use. A null or empty input gives
 * an empty string, null or a fallback value rather than an exception.
 */
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Globalization;

namespace daldaTia.Work.RestServices 
{
    public static class WRestJsonConvert
    {
        public static string ToJsonString<T>(T input) where T: class
        {
            if (input == null)
            {
                return string.Empty;
            }
            string inputJson = string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });
                ser.WriteObject(ms, input);

                // remove trailing null characters 
                byte[] buff = ms.GetBuffer();
                // GetBuffer exposes the whole internal array, and any unused tail is zero bytes.
                // Cutting at the first zero keeps just the written JSON; a buffer with no zero is
                // used whole.
                int pos = Array.IndexOf(buff, (byte)0);
                inputJson = Encoding.UTF8.GetString(ms.GetBuffer(), 0, (pos == -1) ? buff.Length : pos);
            }

            return inputJson;
        }

        /// <summary>
        /// Returns null for null, empty or whitespace input. Malformed JSON makes ReadObject throw,
        /// which the Get, Write and Upload helpers in WRestApiBase catch and log.
        /// </summary>
        public static T FromJsonString<T>(string input) where T: class
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return default(T);
            }
            T output = default(T);

            using (MemoryStream ms = new MemoryStream(UTF8Encoding.UTF8.GetBytes(input)))
            {
                output = new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true }).ReadObject(ms) as T;
            }
            return output;
        }

        /// <summary>
        /// Untyped form for callers that know the target type only at run time; it returns null on
        /// blank input.
        /// </summary>
        public static object FromJsonString(Type t, string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return null;
            }
            object output = null;

            using (MemoryStream ms = new MemoryStream(UTF8Encoding.UTF8.GetBytes(input)))
            {
                output = new DataContractJsonSerializer(t, new DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true }).ReadObject(ms);
            }
            return output;
        }

        /// <summary>
        /// Renders a UTC timestamp with milliseconds and a Z suffix; a value whose UTC time is
        /// 12:05:09.007 ends in "T12:05:09.007Z". Null, DateTime.MinValue and MaxValue, anything at
        /// or before SqlDateTime.MinValue, and exactly SqlDateTime.MaxValue all serialize as null.
        /// </summary>
        public static string SerializeDateTime(DateTime? dt)
        {
            if (dt == null)
            {
                return null;
            }
            if (dt == DateTime.MinValue ||
                dt == DateTime.MaxValue ||
                dt <= SqlDateTime.MinValue.Value ||
                dt == SqlDateTime.MaxValue.Value)
            {
                return null;
            }
            // ToUniversalTime treats a value of unspecified kind as local time.
            DateTime d = ((DateTime)dt).ToUniversalTime();
            return string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, d.Millisecond);
        } // SerializeDateTime

        /// <summary>
        /// Parses with the invariant culture and reads text without an offset as UTC. Because
        /// AdjustToUniversal is not given, the result comes back converted to local time. Null or
        /// unparsable text returns DateTime.MinValue, the default that a failed TryParse leaves
        /// behind.
        /// </summary>
        public static DateTime DeserializeDateTime(string s)
        {
            DateTime fromServer;
            DateTime.TryParse(s, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out fromServer);
            return fromServer;
        } // DeserializeDateTime

        public static string SerializeInt(int? n)
        {
            if (n == null)
            {
                return null;
            }
            return ((int)n).ToString();
        } // SerializeInt

        /// <summary>
        /// Returns null for null, empty or non-numeric text, and for values outside the int range,
        /// since TryParse fails on all of them.
        /// </summary>
        public static int? DeserializeInt(string s)
        {
            int? n = null;
            if (int.TryParse(s, out int num))
            {
                n = num;
            }
            return n;
        } // DeserializeInt

        /// <summary>
        /// Three-state result. It gives -1 for null or empty, 1 only when bool.TryParse reads
        /// "true" in any letter case, and 0 for "false" and any other text such as "yes" or "1".
        /// </summary>
        public static int DeserializeBool(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return -1;
            }

            bool.TryParse(s, out bool b);
            if (b == false) 
            {
                return 0;
            }

            return 1;
        } // DeserializeBool

        /// <summary>
        /// Compares s with each enum member's name, ignoring case under the current culture, and
        /// returns the first match. It returns defaultValue when s is empty or nothing matches, so
        /// numeric text like "2" falls back. T must be an enum once s is non-empty, since
        /// Enum.GetValues rejects other types.
        /// </summary>
        public static T DeserializeEnum<T>(string s, T defaultValue)
        {
            T t = defaultValue;

            if (!string.IsNullOrEmpty(s))
            {
                foreach (T a in Enum.GetValues(typeof(T)))
                {
                    if (s.Equals(a.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        t = a;
                        break;
                    }
                }
            }
            return t;
        }

        /// <summary>convert value to the requested type</summary>
        public static bool? SerializeAsBool(object o)
        {
            if (o == null)
            {
                return null;
            }
            // Convert.ChangeType accepts bools, numbers (non-zero is true) and the strings "True"
            // or "False" in any case; other values throw.
            return (bool)Convert.ChangeType(o, typeof(bool));

        } // SerializeAsBool

        /// <summary>convert value to the requested type</summary>
        public static double? SerializeAsDouble(object o)
        {
            if (o == null)
            {
                return null;
            }
            // Numbers and numeric strings convert under the current culture; text that is not a
            // number throws FormatException.
            return (double)Convert.ChangeType(o, typeof(double));

        } // SerializeAsDouble
    }
}

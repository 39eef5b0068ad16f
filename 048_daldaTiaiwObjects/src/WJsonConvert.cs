/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, writing dictionaries as
 * plain JSON objects instead of key/value arrays; the pipe classes rely on it to frame and rebuild
 * their messages. Failures are logged and turn into an empty string or null rather than
 * exceptions, and the date helpers pass straight through to WRestJsonConvert.
 */
using daldaTia.Utilities;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace daldaTia.iwObjects
{
    public static class WJsonConvert
    {
         /// <summary>
         /// The serializer is built for the static type T. MemoryStream.GetBuffer returns the whole
         /// internal array, which is usually longer than the data written and zero beyond it, so
         /// the text is cut at the first zero byte; JSON escapes control characters, so the
         /// serialized text holds none of its own.
         /// </summary>
         public static string ToJsonString<T>(this T input) where T :class
        {
            if (input == null)
            {
                return string.Empty;
            }

            string json = string.Empty;

            using (MemoryStream ms = new MemoryStream())
            {
                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings()
                { UseSimpleDictionaryFormat = true });

                try
                {
                    dataContractJsonSerializer.WriteObject(ms, input);

                    var array = ms.GetBuffer();
                    var terminator = Array.IndexOf(array, (byte)0);
                    json = Encoding.UTF8.GetString(ms.GetBuffer(), 0, terminator == -1 ? array.Length : terminator);
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.Error, e, "ToJsonString");
                }
            }

            return json;
        }

        /// <summary>
        /// Returns null for blank input, for a parse failure (which is logged), or when the result
        /// is not a T.
        /// </summary>
        public static T FromJsonString<T>(string input) where T :class
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return null;
            }

            T data = null;

            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(input)))
            {
                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(T), new DataContractJsonSerializerSettings()
                { UseSimpleDictionaryFormat = true });

                try
                {
                    data = dataContractJsonSerializer.ReadObject(ms) as T;
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.Error, e, "FromJsonString");
                }

            }

            return data;
        }

        /// <summary>
        /// Untyped form for a type known only at run time, as when the pipe server reparses a
        /// message as its concrete type; blank input or a failure likewise yields null.
        /// </summary>
        public static object FromJsonString(Type t, string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return null;
            }

            object data = null;

            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(input)))
            {
                DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(t, new DataContractJsonSerializerSettings()
                { UseSimpleDictionaryFormat = true });

                try
                {
                    data = dataContractJsonSerializer.ReadObject(ms);
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.Error, e, e.Message);
                }

            }

            return data;
        }

        public static string SerializeDateTime(System.DateTime? dt)
        {
            return daldaTia.Work.RestServices.WRestJsonConvert.SerializeDateTime(dt);
        }

        public static DateTime DeserializeDateTime(string s)
        {
            return daldaTia.Work.RestServices.WRestJsonConvert.DeserializeDateTime(s);
        }
    }
}

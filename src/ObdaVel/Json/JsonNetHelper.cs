/*
 * Reads typed values from one key of a Json.NET JObject. The caller's default comes back when the
 * object is null, is not an object, lacks the key, or holds an unhandled token type such as null
 * or an array. Every integer reader goes through GetInt64FromObj and then casts, so narrowing
 * follows C# unchecked conversion.
 */
using UnityEngine;
using System;
using LitJson;
using Newtonsoft.Json.Linq;

namespace ObdaVel.Json
{
    public class JsonNetHelper
    {
        public static JObject GetJsonObjectFromObj(JObject data, string key, JObject defaultValue = null)
        {
            JToken j = null;
            // All of these checks must pass; a present key that holds a non-object token, such as
            // an array, returns the default rather than throwing.
            if (data != null && JTokenType.Object == data.Type && data.TryGetValue(key, out j) && j != null && JTokenType.Object == j.Type)
                return (JObject)j;
            return defaultValue;
        }

        public static string GetStringFromObj(JObject data, string key, string defaultString = "")
        {
            JToken j = null;
            if (data != null && JTokenType.Object == data.Type && data.TryGetValue(key, out j) && j != null)
            {
                // Strings and integers use the token's own text, while floats go through double,
                // so 1.50 comes back as "1.5"; booleans give "True" or "False".
                if (JTokenType.String == j.Type)
                    return j.ToString();
                if (JTokenType.Integer == j.Type)
                    return j.ToString();
                if (JTokenType.Float == j.Type)
                    return Convert.ToString((double)j);
                if (JTokenType.Boolean == j.Type)
                    return Convert.ToString((bool)j);
            }
            return defaultString;
        }

        public static long GetInt64FromObj(JObject data, string key, long defaultValue = 0)
        {
            JToken j = null;
            if (data != null && JTokenType.Object == data.Type && data.TryGetValue(key, out j) && j != null)
            {
                if (JTokenType.Integer == j.Type)
                    return (long)j;

                // Convert.ToInt64 rounds to the nearest integer and sends ties to the even one, so
                // 2.5 gives 2 and 3.5 gives 4.
                if (JTokenType.Float == j.Type)
                    return Convert.ToInt64((double)j);

                // A string such as "42" parses to 42; text such as "4.2" or "abc" fails TryParse
                // and returns the default.
                if (JTokenType.String == j.Type)
                {
                    string s = j.ToString();
                    long i = 0;
                    if (long.TryParse(s, out i))
                        return i;
                    return defaultValue;
                }
                // True maps to 1 and false to 0.
                if (JTokenType.Boolean == j.Type)
                    return Convert.ToInt64((bool)j);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the int from object.
        /// </summary>
        /// <returns>The int from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static int GetIntFromObj(JObject data, string key, int defaultValue = 0)
        {
            // The int default widens to long without loss, but the result keeps only the low 32
            // bits, so 4294967297 becomes 1.
            return (int)GetInt64FromObj(data, key, defaultValue);
        }

        /// <summary>
        /// Gets the uint from object.
        /// </summary>
        /// <returns>The uint from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static uint GetUintFromObj(JObject data, string key, uint defaultValue = 0)
        {
            // A negative value wraps around, so -1 read from the key becomes 4294967295.
            return (uint)GetInt64FromObj(data, key, defaultValue);
        }

        /// <summary>
        /// Gets the uint_64 from object.
        /// </summary>
        /// <returns>The uint_64 from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static ulong GetUint64FromObj(JObject data, string key, int defaultValue = 0)
        {
            // The default is an int, and a negative value read from the key wraps, so -1 becomes
            // 18446744073709551615.
            return (ulong)GetInt64FromObj(data, key, defaultValue);
        }

        /// <summary>
        /// Gets the list from object.
        /// </summary>
        /// <returns>The list from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static JArray GetListFromObj(JObject data, string key, JArray defaultValue = null)
        {
            // Only an array token is returned, and the cast gives the same JArray that sits inside
            // data, so edits to it show up in data.
            JToken j = null;
            if (data != null && JTokenType.Object == data.Type && data.TryGetValue(key, out j) && j != null && JTokenType.Array == j.Type)
            {
                return (JArray)j;
            }
            return defaultValue;
        }
    }
}

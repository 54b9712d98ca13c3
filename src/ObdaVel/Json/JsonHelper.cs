using System;
using Newtonsoft.Json.Linq;
using LitJson;
using System.Collections.Generic;

namespace ObdaVel.Json
{
    /// <summary>
    /// Lenient readers for LitJSON data. A missing key, a null value or an unsupported type returns
    /// the default instead of throwing.
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// Gets the int by data.
        /// </summary>
        /// <returns>The int by data.</returns>
        /// <param name="data">Data.</param>
        public static int GetInt(JsonData data, int defaultValue = 0)
        {
            if (data != null)
            {
                if (data.IsInt)
                    return (int)data;
                if (data.IsLong)
                    return (int)(long)data;
                if (data.IsString)
                {
                    string s = (string)data;
                    int i = 0;
                    if (int.TryParse(s, out i))
                        return i;
                    return defaultValue;
                }
                if (data.IsDouble)
                    return (int)(double)data;
                // true gives 1, false gives 0.
                if (data.IsBoolean)
                    return Convert.ToInt32((bool)data);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <returns>The list.</returns>
        /// <param name="data">Data.</param>
        public static List<object> GetList(JsonData data, List<object> defaultValue = null)
        {
            if (data != null && data.IsArray)
            {
                List<object> returnValue = new List<object>();
                for (int i = 0; i < data.Count; i++)
                {
                    returnValue.Add(data[i]);
                }

                return returnValue;
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the json object from object.
        /// </summary>
        /// <returns>The json object from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static JsonData GetJsonObjectFromObj(JsonData data, string key, JsonData defaultValue = null)
        {
            if (data != null && data.IsObject && data.Keys != null && data.Keys.Contains(key))
            {
                JsonData j = data[key];
                if (j == null || !j.IsObject)
                    return defaultValue;
                return j;
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the string from object.
        /// </summary>
        /// <returns>The string from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultString">Default string.</param>
        public static string GetStringFromObj(JsonData data, string key, string defaultString = "")
        {
            if (data != null && data.IsObject && data.Keys != null && data.Keys.Contains(key))
            {
                JsonData j = data[key];
                if (j == null)
                    return defaultString;
                if (j.IsString)
                    return (string)j;
                if (j.IsInt)
                    return Convert.ToString((int)j);
                if (j.IsLong)
                    return Convert.ToString((long)j);
                if (j.IsDouble)
                    return Convert.ToString((double)j);
                if (j.IsBoolean)
                    return Convert.ToString((bool)j);
            }
            return defaultString;
        }

        /// <summary>
        /// Gets the int from object.
        /// </summary>
        /// <returns>The int from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static int GetIntFromObj(JsonData data, string key, int defaultValue = 0)
        {
            if (data != null && data.IsObject && data.Keys != null && data.Keys.Contains(key))
            {
                JsonData j = data[key];
                if (j == null)
                    return defaultValue;
                if (j.IsInt)
                    return (int)j;
                if (j.IsLong)
                    return (int)(long)j;
                if (j.IsString)
                {
                    string s = (string)j;
                    int i = 0;
                    // The string must parse fully as an int; "12.5" or "12abc" gives the default,
                    // not 12.
                    if (int.TryParse(s, out i))
                        return i;
                    return defaultValue;
                }
                if (j.IsDouble)
                    return (int)(double)j;
                if (j.IsBoolean)
                    return Convert.ToInt32((bool)j);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the uint from object.
        /// </summary>
        /// <returns>The uint from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static uint GetUintFromObj(JsonData data, string key, uint defaultValue = 0)
        {
            return (uint)GetIntFromObj(data, key, (int)defaultValue);
        }

        /// <summary>
        /// Gets the double from object.
        /// </summary>
        /// <returns>The double from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static double GetDoubleFromObj(JsonData data, string key, double defaultValue = 0)
        {
            if (data != null && data.IsObject && data.Keys != null && data.Keys.Contains(key))
            {
                JsonData j = data[key];
                if (j == null)
                    return defaultValue;
                if (j.IsDouble)
                    return (double)j;
                if (j.IsString)
                {
                    string s = (string)j;
                    double i = 0;
                    if (double.TryParse(s, out i))
                        return i;
                    return defaultValue;
                }
                if (j.IsInt)
                    return Convert.ToDouble((int)j);
                if (j.IsLong)
                    return Convert.ToDouble((long)j);
                if (j.IsBoolean)
                    return Convert.ToDouble((bool)j);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the int_64 from object.
        /// </summary>
        /// <returns>The int_64 from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static long GetInt64FromObj(JsonData data, string key, long defaultValue = 0)
        {
            if (data != null && data.IsObject && data.Keys != null && data.Keys.Contains(key))
            {
                JsonData j = data[key];
                if (j == null)
                    return defaultValue;

                // Long is checked before int so 64-bit values keep their full range.
                if (j.IsLong)
                    return (long)j;
                if (j.IsInt)
                    return (int)j;
                // Convert.ToInt64 rounds to the nearest even value, not truncation: 2.5 gives 2,
                // 3.5 gives 4, unlike the int readers.
                if (j.IsDouble)
                    return Convert.ToInt64((double)j);
                if (j.IsString)
                {
                    string s = (string)j;
                    long i = 0;
                    if (long.TryParse(s, out i))
                        return i;
                    return defaultValue;
                }
                if (j.IsBoolean)
                    return Convert.ToInt64((bool)j);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the int_64 from j data.
        /// </summary>
        /// <returns>The int_64 from j data.</returns>
        /// <param name="data">Data.</param>
        /// <param name="defaultValue">Default value.</param>
        public static long GetInt64FromJData(JsonData data, long defaultValue = 0)
        {
            if (data != null)
            {
                if (data.IsLong)
                    return (long)data;
                if (data.IsInt)
                    return (int)data;
                if (data.IsDouble)
                    return Convert.ToInt64((double)data);
                if (data.IsString)
                {
                    string s = (string)data;
                    long i = 0;
                    if (long.TryParse(s, out i))
                        return i;
                    return defaultValue;
                }
                if (data.IsBoolean)
                    return Convert.ToInt64((bool)data);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the ulong.
        /// </summary>
        /// <returns>The uint_64 from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static ulong GetUint64FromObj(JsonData data, string key, ulong defaultValue = 0)
        {
            return (ulong)GetInt64FromObj(data, key, (long)defaultValue);
        }

        /// <summary>
        /// Gets the uint_64 from j data.
        /// </summary>
        /// <returns>The uint_64 from j data.</returns>
        /// <param name="data">Data.</param>
        /// <param name="defaultValue">Default value.</param>
        public static ulong GetUint64FromJData(JsonData data, long defaultValue = 0)
        {
            return (ulong)GetInt64FromJData(data, (long)defaultValue);
        }

        /// <summary>
        /// Gets the list from object.
        /// </summary>
        /// <returns>The list from object.</returns>
        /// <param name="data">Data.</param>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static List<JsonData> GetListFromObj(JsonData data, string key, List<JsonData> defaultValue = null)
        {
            if (data != null && data.IsObject && data.Keys != null && data.Keys.Contains(key))
            {
                JsonData j = data[key];
                if (j == null || !j.IsArray)
                    return defaultValue;
                List<JsonData> l = new List<JsonData>();
                for (int i = 0; i < j.Count; i++)
                {
                    l.Add(j[i]);
                }
                return l;
            }
            return defaultValue;
        }
    }
}

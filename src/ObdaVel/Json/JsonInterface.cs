using Newtonsoft.Json.Linq;
using System;
using Gaple;
using LitJson;

namespace ObdaVel.Json
{
    public interface IJsonInterface
    {
        /// <summary>
        /// Clear this instance.
        /// </summary>
        void Clear();

        /// <summary>
        /// Decode the specified data from json obj.
        /// </summary>
        /// <param name="jobj">Jobj.</param>
        bool Decode(JsonData jobj);

        /// <summary>
        /// Decode the specified data from json data string.
        /// </summary>
        /// <param name="jsonString">Json string.</param>
        bool Decode(string jsonString);
    }

    /// <summary>
    /// Base for data classes that decode themselves. Decode(JsonData) does nothing here and reports
    /// false until a subclass overrides it.
    /// </summary>
    public class JsonInterface : IJsonInterface
    {
        public JsonInterface()
        {
        }

        /// <summary>
        /// Serializes the public members with LitJSON. If that throws, the error is logged and the
        /// default object name is returned instead.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return JsonMapper.ToJson(this);
            }
            catch (Exception e)
            {
                string szExcetionMessage = e.Message != null ? e.Message : "empty exception msg";
                TFDebugLog.Error("[JsonInterface] ", GetType(), ": ToString Err. Exception: ", szExcetionMessage);
            }
            return base.ToString();
        }

        /// <summary>
        /// The clear method don't work with derived class
        /// </summary>
        public virtual void Clear()
        {
        }

        /// <summary>
        /// Decode the specified jobj.
        /// </summary>
        /// use LitJson decode jsonData
        /// <returns><c>true</c>, if was decoded, <c>false</c> otherwise.</returns>
        /// <param name="jobj">Jobj.</param>
        public virtual bool Decode(JsonData jobj)
        {
            return false;
        }

        /// <summary>
        /// Decode the specified jsonString.
        /// use LitJson decode jsonData
        /// </summary>
        /// <returns><c>true</c>, if was decoded, <c>false</c> otherwise.</returns>
        /// <param name="jsonString">Json string.</param>
        public virtual bool Decode(string jsonString)
        {
            try
            {
                var jtoken = JToken.Parse(jsonString);
                // HasValues is false for "{}", "[]" and bare scalars, so those decode to false
                // without reaching the override.
                if (jtoken == null || !jtoken.HasValues)
                    return false;

                var jdata = JsonMapper.ToObject(jsonString);
                if (jdata == null)
                    return false;
                return Decode(jdata);
            }
            catch (Exception e)
            {
                string szExcetionMessage = e.Message != null ? e.Message : "empty exception msg";
                TFDebugLog.Error("[JsonInterface] ", GetType(), "Decode From JsonString Err. Exception: ", szExcetionMessage);
            }
            return false;
        }
    }
}

/*
 * Converts a protobuf message to JSON only when the release log level is 3 or higher, and logs any
 * serialization exception instead of letting it escape.
 */
using System;

using UnityEngine;

using LitJson;
using ObdaVel.Basement;

namespace ObdaVel.Network
{
    public class NetworkDebug
    {
        public static void DebugInfo(ProtoBuf.IExtensible msg)
        {
            if(ReleaseConfig.G_LogLevel >= 3)
            {
                string json = string.Empty;
                try
                {
                    // A null message leaves the JSON empty rather than being serialized.
                    if (msg != null)
                    {
                        json = JsonMapper.ToJson(msg);
                    }
                }
                catch (Exception e)
                {
                    Gaple.TFDebugLog.Exception(e);
                }
            }
        }
    }
}

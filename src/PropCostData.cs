/*
 * Holds per-prop prices read from a JSON object whose keys are "1" to "6".
 */
using LitJson;
using System;
using System.Collections.Generic;
using ObdaVel.Json;
using Gaple;

public class PropCostData : JsonInterface
{
    public Dictionary<PropType, UInt64> dicPropCostInfo = new Dictionary<PropType, ulong>();

    public override bool Decode(JsonData jobj)
    {
        try
        {
            if (jobj == null || !jobj.IsObject)
                return false;
            
            // Reads keys 1 through 6 as PropType values, and a missing key prices that prop at 0.
            // Add throws if a type is already present; the exception is caught and Decode returns
            // false.
            for (int i = 1; i < 7; ++i)
            {
                string strKey = i.ToString();
                UInt64 nCost = JsonHelper.GetUint64FromObj(jobj, strKey, 0);
                dicPropCostInfo.Add((PropType)i, nCost);
            }

            return true;
        }
        catch (Exception e)
        {
            string exception = e.Message != null ? e.Message : "empty exception msg";
            TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", exception);
        }
        return false;
    }
}

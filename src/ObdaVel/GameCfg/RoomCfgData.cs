/*
 * Holds one room's configuration, decoded from a JSON object. The constructor calls Clear, which
 * zeroes the numbers, sets Level_1 and allocates a fresh PropCostData, so Decode always has a
 * price object to fill.
 */
using LitJson;
using System;
using ObdaVel.Json;
using Gaple;

namespace ObdaVel.GameCfg
{
    public class RoomCfgData : JsonInterface
    {
        public RoomLevel Level;
        public UInt64 Blind;
        public UInt64 MinCarryBlind;
        public UInt64 MaxCarryBlind;
        public UInt64 PlaynowMinBlind;
        public UInt64 PlaynowMaxBlind;
        public PropCostData propData;

        public RoomCfgData()
        {
            Clear();
        }

        public override void Clear()
        {
            Level = RoomLevel.Level_1;
            Blind = 0;
            MinCarryBlind = 0;
            MaxCarryBlind = 0;
            PlaynowMinBlind = 0;
            PlaynowMaxBlind = 0;
            propData = new PropCostData();
        }

        /// <summary>
        /// Reads type, blind, min and max; the Playnow fields are not read and keep their current
        /// values. Missing numeric keys give 0, so a missing "type" becomes (RoomLevel)0. The
        /// result of propData.Decode is ignored, so a missing or malformed price object still
        /// returns true with empty prices.
        /// </summary>
        public override bool Decode(JsonData data)
        {
            try
            {
                if (data == null || !data.IsObject)
                    return false;

                string strKey;
                strKey = "type";
                Level = (RoomLevel)JsonHelper.GetIntFromObj(data, strKey, 0);
                strKey = "blind";
                Blind = JsonHelper.GetUint64FromObj(data, strKey, 0);
                strKey = "min";
                MinCarryBlind = JsonHelper.GetUint64FromObj(data, strKey, 0);
                strKey = "max";
                MaxCarryBlind = JsonHelper.GetUint64FromObj(data, strKey, 0);

                strKey = "interactive_props_price";
                JsonData value = JsonHelper.GetJsonObjectFromObj(data, strKey, null);
                propData.Decode(value);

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
}

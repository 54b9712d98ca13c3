/*
 * Decodes the main Diamond Winner JSON object into plain fields: the title URL, the time, the
 * token icon and name, the carousel switch, and the list of room levels. The constructor calls
 * Clear, so a new instance starts with empty strings, false, and empty lists rather than nulls.
 * Decode returns false for a null or non-object input, and also when any exception is logged. Keys
 * that are missing fall back to empty values.
 */
using System;
using System.Collections.Generic;
using ObdaVel.Json;
using LitJson;

namespace ObdaVel.DiamondWinner
{
    public class DiamondWinnerMainData : JsonInterface
    {
        public string m_title_url;
        public string m_time;
        public bool m_open_carousel;
        public string m_cicon;

        public List<RoomLevelData> m_allItemData;
        public List<string> m_tips;

        public string m_tokenName;      //token 名称

        public DiamondWinnerMainData()
        {
            Clear();
        }

        public void Clear()
        {
            m_time = string.Empty;
            m_title_url = string.Empty;
            m_open_carousel = false;
            m_cicon = string.Empty;
            m_allItemData = new List<RoomLevelData>();
            m_tips = new List<string>();
            m_tokenName = string.Empty;
        }

        /// <summary>
        /// Decode does not call Clear first, so decoding twice into the same instance appends a
        /// second copy of the list items. DiamondWinnerNetMsgProxy avoids this by decoding into a
        /// new instance each time.
        /// </summary>
        public override bool Decode(JsonData data)
        {
            try
            {
                if (data == null || !data.IsObject)
                {
                    return false;
                }

                string key = "time";
                m_time = JsonHelper.GetStringFromObj(data, key, string.Empty);

                key = "titleUrl";
                m_title_url = JsonHelper.GetStringFromObj(data, key, string.Empty);

                key = "tokenIcon";
                m_cicon = JsonHelper.GetStringFromObj(data, key, string.Empty);

                key = "openCarousel";
                // Only the integer 1 turns the carousel on. Values such as 0, 2, or a missing key
                // (read as 0) all give false.
                m_open_carousel = (JsonHelper.GetIntFromObj(data, key, 0) == 1) ? true : false;

                key = "list";
                List<JsonData> listData = JsonHelper.GetListFromObj(data, key, null);

                key = "tokenName";
                m_tokenName = JsonHelper.GetStringFromObj(data, key, string.Empty);

                // When "list" is missing or null, m_allItemData keeps its current contents and
                // Decode still returns true.
                if (listData != null)
                {
                    for (int i = 0; i < listData.Count; ++i)
                    {
                        RoomLevelData itemData = new RoomLevelData();

                        // Entries whose own Decode fails are dropped without a message, so
                        // m_allItemData can be shorter than the JSON array.
                        if (itemData.Decode(listData[i]))
                        {
                            m_allItemData.Add(itemData);
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Gaple.TFDebugLog.Exception(e);
            }
            return false;
        }
    }
}

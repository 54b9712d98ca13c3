/*
 * Holds a decoded key-redemption reply: the server's error message and the list of awarded goods.
 * Decode resets both fields, reads errorMsg with an empty default, and adds one FirstPayAwards for
 * each goods entry. It returns false only for null input or a logged exception. A missing or empty
 * goods list is a successful decode that leaves the list empty.
 */
using System;
using System.Collections.Generic;
using ObdaVel.Json;
using LitJson;
using ObdaVel.Main;

namespace ObdaVel.Main
{
    public class CDKeyData : JsonInterface
    {
        /// <summary>
        /// Created inline because the constructor is empty. m_cErrorMsg stays null until the first
        /// Decode.
        /// </summary>
        public List<FirstPayAwards> m_goods = new List<FirstPayAwards>();
        public string m_cErrorMsg;

        public CDKeyData()
        {
        }

        public void ShowOut()
        {
            Gaple.TFDebugLog.Error("errorMsg:", m_cErrorMsg);
            foreach (FirstPayAwards val in m_goods)
            {
                val.ShowOut();
            }
        }

        private void Clear()
        {
            // "error" stays in place only if decoding throws before errorMsg is read. On normal
            // decodes it is overwritten with the server value or empty.
            m_cErrorMsg = "error";
            m_goods.Clear();
        }

        public override bool Decode(JsonData jobj)
        {
            try
            {
                if (jobj == null)
                {
                    return false;
                }
                Clear();
                string key = "errorMsg";
                m_cErrorMsg = JsonHelper.GetStringFromObj(jobj, key, string.Empty);

                key = "goods";
                List<JsonData> goodsObj = JsonHelper.GetListFromObj(jobj, key);
                if (null == goodsObj || goodsObj.Count == 0)
                {
                    return true;
                }
                for (int i = 0; i < goodsObj.Count; i++)
                {
                    FirstPayAwards tmp = new FirstPayAwards();
                    // The Decode result is ignored, so every goods entry is added, even one that
                    // failed to decode.
                    tmp.Decode(goodsObj[i]);
                    m_goods.Add(tmp);
                }
                return true;
            }
            catch (Exception e)
            {
                string strError = (null != e.Message) ? e.Message : "empty exception msg";
                Gaple.TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", strError);
            }
            return false;
        }
    }
}

/*
 * A JSON model for first-pay reward data, holding flag, value, btn and a goods list of
 * FirstPayAwards. The constructor seeds three empty award entries. Decode first calls Clear, which
 * replaces goods with an empty list, so decoded data holds only the goods the JSON lists. Decode
 * returns false for null input or on any exception, logging the message, and true otherwise. flag
 * is reset to 0 and is not read from the JSON.
 */
using System;
using System.Collections.Generic;
using Gaple;
using LitJson;
using ObdaVel.Json;
using ObdaVel.Main;

namespace ObdaVel.Main
{
    public class FirstPayData : JsonInterface
    {
        public int flag;

        public int value;

        public List<FirstPayAwards> goods;

        public int btn;

        public FirstPayData()
        {
            flag = 0;
            value = 0;
            goods = new List<FirstPayAwards>();
            goods.Add(new FirstPayAwards());
            goods.Add(new FirstPayAwards());
            goods.Add(new FirstPayAwards());
            btn = 0;
        }

        public void ShowOut()
        {
            // Writes the fields through the error log channel, then calls each award's own
            // ShowOut.
            TFDebugLog.Error("flag:", flag, " value:", value, " btn:", btn);
            foreach(FirstPayAwards f in goods)
            {
                f.ShowOut();
            }
        }

        void Clear()
        {
                flag = 0;
                value = 0;
                goods = new List<FirstPayAwards>();
                btn = 0;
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

                var info = jobj as JsonData;

                string valueStr = JsonHelper.GetStringFromObj(info, "value", string.Empty);
                // value and btn are read as strings. A missing key or non-numeric text leaves 0,
                // because TryParse writes 0 when it fails.
                int.TryParse(valueStr, out value);

                string btnStr = JsonHelper.GetStringFromObj(info, "btn", string.Empty);
                int.TryParse(btnStr, out btn);

                // If this returns the null default, jdl.Count throws and the catch below makes
                // Decode return false.
                List<JsonData> jdl = JsonHelper.GetListFromObj(info, "goods", null);
                for (int i = 0; i < jdl.Count; i++)
                {
                    var tmp = new FirstPayAwards();
                    tmp.Decode(jdl[i]);
                    goods.Add(tmp);
                }

                return true;
            }
            catch (Exception e)
            {
                string strExceptMsg = (e.Message != null) ? e.Message : "empty exception msg";
                TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", strExceptMsg);
            }
            return false;
        }
    }
}

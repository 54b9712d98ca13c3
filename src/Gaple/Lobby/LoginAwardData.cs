/*
 * Holds one login-award payload decoded from JSON: the current step, the countdown to the next
 * award, the chip amount, the fbadd amount and a first-time flag. The constructor and Clear zero
 * every field. Decode then overwrites them from an object's keys, returning false instead of
 * throwing when the input is not a JSON object or a read fails.
 */
using LitJson;
using System;
using ObdaVel.Json;

namespace Gaple.Lobby
{
    public class LoginAwardData : JsonInterface
    {
        public int step;
        public int outTime;
        public long chips;
        public long fbadd;
        public int isFrist;

        public LoginAwardData()
        {
            Clear();
        }
        public override void Clear()
        {
            step = 0;
            outTime = 0;
            chips = 0;
            fbadd = 0;
            isFrist = 0;
        }

        /// <summary>
        /// Fields are assigned one at a time, so if a read throws partway, the earlier fields keep
        /// their new values and the later ones keep their old ones; the error is logged and false
        /// is returned.
        /// </summary>
        public override bool Decode(JsonData data)
        {

            try
            {
                if (null == data || (!data.IsObject))
                {
                    return false;
                }
                step = JsonHelper.GetIntFromObj(data, "step");
                outTime = JsonHelper.GetIntFromObj(data, "outtime");
                chips = JsonHelper.GetInt64FromObj(data, "chips");
                fbadd = JsonHelper.GetInt64FromObj(data, "fbadd");
                isFrist = JsonHelper.GetIntFromObj(data, "isfirst");

                return true;
            }
            catch (Exception ex)
            {
                string exMsg = ex.Message != null ? ex.Message : "empty exception msg";
                TFDebugLog.Error("[", this.GetType(), "]:", "Decode From JsonData Err. Exception: ", exMsg, "exType:", ex.GetType());
            }
            return false;
        }

    }
}

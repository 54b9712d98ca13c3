/*
 * Keeps the latest decoded LoginAwardData plus a separate countdown value that starts from its
 * outTime and can be overwritten later without touching the record. Chip amounts are returned as
 * zero-padded strings for the digit display.
 */
using Gaple;
using ObdaVel.Lobby;

namespace Gaple.Lobby
{
    public class LoginAwardDataModel : ILoginAwardDataModel
    {
        private LoginAwardData loginAwardData = new LoginAwardData();
        //离领取奖励时间
        private int curOutTime = -1;

        public LoginAwardDataModel()
        {
        }

        public void AddLoginAwardData(LoginAwardData param)
        {
           loginAwardData = param;
           curOutTime = loginAwardData.outTime;
        }

        public int GetStep()
        {
            return loginAwardData.step;
        }

        public string GetChips()
        {
            // D5 pads to at least five digits, e.g. 1200 becomes "01200"; values with six or more
            // digits come out longer.
            return loginAwardData.chips.ToString("D5");
        }

        public string GetFbAdd()
        {
            return loginAwardData.fbadd.ToString("D5");
        }

        public bool IsFristGet()
        {
            if (loginAwardData.isFrist == 0)
            {
                return false;
            }
            return true;
        }

        public void SetCurOutTime(int outTime)
        {
            // Negative input is clamped to 0, so a saved time never brings back the negative
            // no-countdown state.
            outTime = outTime < 0 ? 0 : outTime;
            curOutTime = outTime;
        }

        public int GetCurOutTime()
        {
            return curOutTime;
        }

    }
}

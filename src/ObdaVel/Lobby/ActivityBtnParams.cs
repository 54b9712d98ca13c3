/*
 * Plain data holder for an activity button's codes, activity and step.
 */
namespace ObdaVel.Lobby
{
    public class ActivityBtnParams
    {
        public BtnCode m_nBtnCode = BtnCode.None;
        public int m_nBtnCode2;
        public int m_nActId;
        public int m_nStepId;
    }
}

/*
 * Writes a user's biggest win, total rounds and win rate into three text fields, and on Start
 * dispatches the two-string array under TEST_DISPATCH on the injected context dispatcher.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Personal;
using UnityEngine.UI;

public class GameInfoView : EventView
{
    //UI Component
    private Text BiggestWinData;
    private Text TatolAcountOfGameData;
    private Text WinRateData;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher globalDispatcher {get; set;}

    void Awake()
    {
    }

    public void SetGameInfoData(UserBaseInfo m_userInfo)
    {
        BiggestWinData.text = m_userInfo.userBiggestWin.ToString();
        // Total rounds is wins plus losses, both unsigned.
        TatolAcountOfGameData .text= (m_userInfo.userTotalWinRounds + m_userInfo.userTotalLostRounds).ToString();
        // The win rate is computed in floating point; with no rounds played it shows 0.
        uint totalRounds = m_userInfo.userTotalWinRounds + m_userInfo.userTotalLostRounds;
        // For example 3 wins and 1 loss give 3 / 4, shown as 0.75.
        WinRateData.text = (totalRounds == 0 ? 0f : (float)m_userInfo.userTotalWinRounds / totalRounds).ToString();

    }

    void Start()
    {
        string[] string_data = new string[] { "test1", "test2 " };
        globalDispatcher.Dispatch("TEST_DISPATCH",string_data);
    }

}

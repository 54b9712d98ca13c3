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
        TatolAcountOfGameData .text= (m_userInfo.userTotalWinRounds + m_userInfo.userTotalLostRounds).ToString();
        // Both operands are integers, so this is integer division: 3 wins out of 4 rounds shows 0,
        // and zero rounds throws.
        WinRateData.text = (m_userInfo.userTotalWinRounds / (m_userInfo.userTotalWinRounds + m_userInfo.userTotalLostRounds)).ToString();

    }

    void Start()
    {
        string[] string_data = new string[] { "test1", "test2 " };
        // Fires on the context dispatcher once at startup, with a fixed two-string payload.
        globalDispatcher.Dispatch("TEST_DISPATCH",string_data);
    }

}

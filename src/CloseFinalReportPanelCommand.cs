/*
 * This runs when the final report panel closes. Unless the table state is trusteed, it first
 * requests the upgrade check. It then reads a mission count and a hall-mission flag from the event
 * data and shows the activity progress tip. Depending on the round state, it dispatches
 * Complete-flag updates and updates the waiting tip. States other than balancing, ready and
 * unready get only the upgrade check and the progress tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using Gaple.Table;
using ObdaVel.Table.Rummy;
using ObdaVel.Main;

public class CloseFinalReportPanelCommand : EventCommand
{
	[Inject]
	public ITableState m_state { get; set; }
	[Inject]
	public ITableModel m_model { get; set; }
    public override void Execute()
	{
        //不是托管状态，请求检查版本更新
        if (!m_state.IsTrusteed)
        {
            dispatcher.Dispatch(MainEvent.CMD_CHECK_UPGRADE);
        }

        bool show = true;
        object[] data = evt.data as object[];
        // evt.data must be an object array holding an int-convertible mission count and then a
        // bool; a shorter array or other types throw.
        int totalMissions = Convert.ToInt32(data[0]);
        // The hall-mission flag counts only with a positive total, e.g. true with 0 missions gives
        // false.
        bool bHasHallMissionComplete = (bool)data[1] && totalMissions > 0;

        //显示活动进度提示
        dispatcher.Dispatch(ButtonCtrlEvent.EVENT_SHOW_ACTIVITY_PLAY_GAME_PROGRESS_TIP, show);

        //玩家状态数据未更新，魔改临时处理
        if (m_state.RoundState == RoundStateType.BALANCING)
        {
            //结算状态，隐藏第一个完成对局的座位上的Complete标志
            dispatcher.Dispatch(SeatCtrlEvent.EVENT_SHOW_COMPLETE_FLAG, new object[] { 0 });
            if (!bHasHallMissionComplete)
            {
                // With more than one player the tip is shown, and the mission total is passed as
                // its appearTime; when alone the tip is hidden.
                if (m_model.GetPlayers().Count > 1)
                {
                    _showTips(true, PlayerInfoTipsType.WaitForNextRound, totalMissions);
                }
                else
                {
                    _showTips(false, PlayerInfoTipsType.WaitForNextRound);
                }

                // This is sent only when no hall mission was completed, so the close request is
                // skipped otherwise.
                dispatcher.Dispatch("Send_Apply_Close_Final_Report_Event");
            }
        }
        else if(m_state.RoundState == RoundStateType.READY || m_state.RoundState == RoundStateType.UNREADY)
        {
            //准备状态，遍历完成对局的玩家隐藏Complete标志
            Dictionary<int, UserInfo> players = m_model.GetPlayers();
            Dictionary<int, UserInfo>.Enumerator enumer = players.GetEnumerator();
            while (enumer.MoveNext())
            {
                // The seat index is looked up from each player's user id key, so every seated
                // player's flag is dispatched.
                int posIdx = m_model.GetPosIdByUserId(enumer.Current.Key);
                dispatcher.Dispatch(SeatCtrlEvent.EVENT_SHOW_COMPLETE_FLAG, new object[] { posIdx });
            }
            _showTips(false, PlayerInfoTipsType.WaitForNextRound);
        }
    }

    /// <summary>
    /// appearTime defaults to -1 when the caller omits it; the three values travel as one object
    /// array.
    /// </summary>
    private void _showTips(bool bShow, PlayerInfoTipsType type, float appearTime = -1)
    {
        dispatcher.Dispatch("Update_PlayerInfo_Tips_Event", new object[] { bShow, type, appearTime });
    }
}

/*
 * Holds the results of a finished rummy round for the final report screens. The model keeps one
 * FinalReportData reference, which the mediators and views read. The remaining scoring time is
 * written into that same object. SetReportDatas replaces the reference without copying, so a later
 * SetLeftScoringTime changes the object the caller passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Poker_Card.Rummy;
using Gaple;
using ObdaVel.Lobby;
using IEvent = strange.extensions.dispatcher.eventdispatcher.api.IEvent;
using EmptyCallback = strange.extensions.dispatcher.eventdispatcher.api.EmptyCallback;
using EventCallback = strange.extensions.dispatcher.eventdispatcher.api.EventCallback;
using ObdaVel.Main;

namespace ObdaVel.Table.Rummy
{
    public class FinalReportDataModel : IFinalReportDataModel
    {
        /// <summary>
        /// Starts with an empty report, so GetReportDatas returns a non-null object until
        /// SetReportDatas is called.
        /// </summary>
        private FinalReportData m_data = new FinalReportData();

        public FinalReportDataModel()
        {

        }

        public void SetReportDatas(FinalReportData data)
        {
            // Stores the caller's object by reference; later edits to it by the caller show up in
            // every reader.
            m_data = data;
        }

        public FinalReportData GetReportDatas()
        {
            return m_data;
        }

        public void SetLeftScoringTime(int time)
        {
            // Writes into the current report object, so a report must be set and non-null before
            // calling this.
            m_data.m_scoringTime = time;
        }

        public int GetLeftScoringTime()
        {
            return m_data.m_scoringTime;
        }
    }

    public class FinalReportData
    {
        public int m_gameoverType = 0;
        public List<ReportData> m_arrReports = new List<ReportData>();
        /// <summary>
        /// Default countdown start used when no remaining time has been stored; the detail view
        /// passes it to StartCountDown.
        /// </summary>
        public int m_scoringTime = 9;

        public FinalReportData()
        {

        }
    }

    public class ReportData
    {
        /// <summary>
        /// m_posid is the seat index that the detail view uses to pick its goPlayers slot and to
        /// decide which slots show the empty state.
        /// </summary>
        public int m_posid;
        public int m_headId;
        public string m_headUrl;
        public string m_name;
        public int m_userId;
        public int m_score;
        public int m_randomPokerScore;
        public bool m_bIsWinner;
        public bool m_bIsDrop;
        public long m_balanceChips;
        public long m_finalChips;
        public List<ObdaVel.Poker_Card.Rummy.Poker> m_randomPoker;
        public List<List<ObdaVel.Poker_Card.Rummy.Poker>> m_pokerGroup;

        public ReportData()
        {
            m_posid = 0;
            m_headId = 0;
            m_headUrl = string.Empty;
            m_name = "Test";
            m_userId = 0;
            m_score = 0;
            m_randomPokerScore = 0;
            m_bIsWinner = false;
            m_bIsDrop = false;
            m_balanceChips = 0;
            m_finalChips = 0;
            m_randomPoker = new List<ObdaVel.Poker_Card.Rummy.Poker>();
            m_pokerGroup = new List<List<ObdaVel.Poker_Card.Rummy.Poker>>();
        }
    }
}

/*
 * Detail page of the rummy final report. On Start it reads the report from the model and plays the
 * in animation, enabling clicks on Panel once the clip has run. It then fills one
 * FinalReportDetailInfoDlg per seat and starts a per-second countdown through TimerManager under a
 * fixed name. When the countdown ends, the view dispatches close events and closes both the detail
 * view and the main report view. The back button instead unregisters that timer, plays the out
 * clip, and closes only the detail view after the clip's length.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using EmptyCallback = strange.extensions.dispatcher.eventdispatcher.api.EmptyCallback;
using Gaple;
using ObdaVel.Table.Rummy;
using ObdaVel.Lobby;
using ObdaVel.Public;
using DG.Tweening;

namespace ObdaVel.Table.Rummy
{
    public class FinalReportDetailInfoView : EventView
    {
        #region component property
        /// <summary>
        /// Slots are indexed by each report's m_posid, so posId 2 fills goPlayers[2].
        /// </summary>
        public GameObject[] goPlayers;
        public Text textCountDown;
        public Image imgCountDown;
        public Animation aniFinalReportDetailInfo;

        #endregion

        #region view property    
        [Inject((object)strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher g_dispatcher { get; set; }
        [Inject]
        public IFinalReportDataModel m_finalReportModel { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }
        #endregion

        #region object property
        private FinalReportData m_data = new FinalReportData();
        private List<ReportData> m_arrReports = new List<ReportData>();
        #endregion

        #region val property
        /// <summary>
        /// -1 until a countdown starts; each tick lowers it by one, and CloseView sends its current
        /// value with CMD_CLOSE_PANEL.
        /// </summary>
        private int countDownTime = -1;
        #endregion

        #region UI COM
        /// <summary>
        /// Pending delayed close from ClosePanel, kept so a later close can kill it before it
        /// fires.
        /// </summary>
        private Sequence seqClosePanelDelay;

        #endregion

        protected override void Start()
        {
            base.Start();
            OnEnter();
        }

        public void OnEnter()
        {
            //玩家结算信息
            m_data = m_finalReportModel.GetReportDatas();
            PlayAppearAni();
            ShowFinalResult();
        }

        public void PlayAppearAni()
        {
            if (null == aniFinalReportDetailInfo)
            {
                TFDebugLog.Error("FinalReportDetailInfoView:PlayAppearAni,aniFinalReport is null");
                return;
            }
            AnimationClip clipIn = aniFinalReportDetailInfo.GetClip("FinalReportDetailInfo_In");
            if (null != clipIn)
            {
                aniFinalReportDetailInfo.Play(clipIn.name);
            }
            Sequence seq = DOTween.Sequence();
            // Clicks stay blocked until a delay equal to the in clip's length has passed.
            seq.AppendInterval(clipIn.length).AppendCallback(() =>
            {
                EnableBtnClickEcent(true);
            });
        }

        /// <summary>
        /// 返回按钮是否可以点击
        /// </summary>
        /// <param name="bEnable"></param>
        private void EnableBtnClickEcent(bool bEnable)
        {
            // Needs a child named Panel with a CanvasGroup, or nothing changes; blocksRaycasts
            // false makes Panel and its children ignore clicks.
            Transform Panel = this.transform.Find("Panel");//Panel为根节点
            if (null != Panel)
            {
                CanvasGroup canvasGroup = Panel.GetComponent<CanvasGroup>();
                if (null != canvasGroup)
                {
                    canvasGroup.blocksRaycasts = bEnable;
                }
            }
        }

        //显示每个玩家的结算信息
        public void ShowFinalResult()
        {
            if (m_data == null)
            {
                return;
            }
            if (m_data == null)
            {
                return;
            }
            this.m_arrReports = m_data.m_arrReports;
            if (null == m_arrReports)
            {
                return;
            }
     

            for (int i = 0; i < m_arrReports.Count; i++)
            {
                ReportData data = m_arrReports[i];
                // A null report or a negative seat is skipped. posId must be below
                // goPlayers.Length or the lookup throws.
                if (data == null)
                {
                    continue;
                }
                int posId = data.m_posid;
                if (posId < 0)
                {
                    continue;
                }
                FinalReportDetailInfoDlg playInfoDlg = goPlayers[posId].GetComponent<FinalReportDetailInfoDlg>();
                if (null == playInfoDlg)
                {
                    continue;
                }
                playInfoDlg.ShowDetailDlgInfo(data);
            }

            // Second pass: a slot shows the player state only if some report has its index as
            // m_posid. For example, reports for seats 0 and 2 with four slots leave slots 1 and 3
            // in the empty state.
            for (int i = 0; i < goPlayers.Length; ++i)
            {
                bool isFind = false;
                FinalReportDetailInfoDlg playDlg = goPlayers[i].GetComponent<FinalReportDetailInfoDlg>();
                if (null == playDlg)
                {
                    continue;
                }
                for (int j = 0; j < m_arrReports.Count; ++j)
                {
                    if (null != m_arrReports[j] && m_arrReports[j].m_posid == i)
                    {
                        isFind = true;
                    }
                }
                if (isFind)
                {
                    playDlg.ShowDetailInfoVisable(true);
                }
                else
                {
                    playDlg.ShowDetailInfoVisable(false);
                }
            }

            // The countdown starts from the model's m_scoringTime: 9 by default, or the remaining
            // time the main report view stored when its detail button was clicked.
            StartCountDown(m_data.m_scoringTime);
        }

        #region COUNT DOWN
        public void StartCountDown(int totalCountDowmTime)
        {
            //冗余考虑
            countDownTime = totalCountDowmTime;
            // A negative value is stored but registers no timer, and any timer already running is
            // left in place.
            if (countDownTime < 0)
            {
                return;
            }
            string strTimerName = "FinlReportDetailInfoView";
            // ClosePanel unregisters the same fixed name to stop this countdown.
            TimerManager.Instance.UnRegister(strTimerName);
            TimerManager.Instance.Register(strTimerName, countDownTime, 1f, _CountDownIntervalCallback, _CountDownEndCallback);
        }
        /// <summary>
        /// Each tick shows the count while above 0, sets the fill to count / 10, tweens it to
        /// (count - 1) / 10 over one second, then lowers the count. For example, 9 shows "9", fills
        /// 0.9 and eases to 0.8, leaving 8.
        /// </summary>
        private void _CountDownIntervalCallback(int i)
        {
            if (null != textCountDown)
            {
                if (countDownTime > 0)
                {
                    textCountDown.text = countDownTime.ToString();
                }
            }
            if (null == imgCountDown) { return; }

            imgCountDown.fillAmount = countDownTime / 10f;

            //进度条动画
            imgCountDown.DOFillAmount((countDownTime-1)/ 10f, 1f).SetEase(Ease.Linear);
            //读秒时间
            if (countDownTime >= 1)
            {
                countDownTime--;
            }
        }

        private void _CountDownEndCallback()
        {
            // Closing happens only while the view is still active and enabled.
            if (this.isActiveAndEnabled)
            {
                CloseView();
            }
        }
        #endregion

        public void OnClickBackBtn(GameObject go)
        {
            ClosePanel();
        }

        /// <summary>
        /// Stops the countdown, plays the out clip, and closes only the detail view after the
        /// clip's length, which it returns. The main report view stays open.
        /// </summary>
        public float ClosePanel()
        {
            TimerManager.Instance.UnRegister("FinlReportDetailInfoView");
            float time = PlayCloseAni();
            // Any earlier delayed close is killed first, so repeated clicks leave one pending
            // close.
            _killSequence();
            seqClosePanelDelay = DOTween.Sequence();
            seqClosePanelDelay.AppendInterval(time).AppendCallback(CloseDetailInfoView);
            return time;
        }

        private void _killSequence()
        {
            if (null != seqClosePanelDelay)
            {
                seqClosePanelDelay.Kill(false);
                seqClosePanelDelay = null;
            }
        }
        /// <summary>
        /// Stops the animation and blocks clicks, then dispatches CMD_CLOSE_PANEL with the
        /// remaining count and true, followed by EVENT_CLOSE_FINAL_REPORT_PANEL, and closes the
        /// detail view and the main report view through the pool manager.
        /// </summary>
        public void CloseView()
        {
            _killSequence();
            CloseAni();
            EnableBtnClickEcent(false);
            g_dispatcher.Dispatch(FinalReportCtrlEvent.CMD_CLOSE_PANEL, new object[] { this.countDownTime, true });
            g_dispatcher.Dispatch(FinalReportCtrlEvent.EVENT_CLOSE_FINAL_REPORT_PANEL);
            CloseDetailInfoView();
            m_manager.CloseView(PoolViewType.FinalReport_View);

        }

        public void CloseDetailInfoView()
        {
            m_manager.CloseView(PoolViewType.FinalReportDetailInfo_View);
        }

        /// <summary>
        /// Returns 0 when there is no Animation component; otherwise returns the out clip's length
        /// as the delay before closing.
        /// </summary>
        public float PlayCloseAni()
        {
            if (null == aniFinalReportDetailInfo)
            {
                TFDebugLog.Error("FinalReportDetailInfoView:ClosePanel,aniFinalReport is null");
                return 0;
            }
            AnimationClip clipOut = aniFinalReportDetailInfo.GetClip("FinalReportDetailInfo_Out");
            if (null != clipOut)
            {
                aniFinalReportDetailInfo.Play(clipOut.name);
            }
            return clipOut.length;
        }

        public void CloseAni()
        {
            if (null != aniFinalReportDetailInfo)
            {
                if (aniFinalReportDetailInfo.isPlaying)
                {
                    TFDebugLog.Error("CloseAni");
                    aniFinalReportDetailInfo.Stop();
                }
            }
        }

    }
}

/*
 * Shows the end-of-round result panel. It plays a title animation and sound picked from the seat-0
 * result, fills one info entry per reported seat, and runs a countdown that closes the panel when
 * it expires. On Start it dispatches GET_REPORT_DATAS on its own dispatcher, then plays the entry
 * animation and fills the seats. SetFinalReportData must have run by then, because PlayTitleAni
 * reads m_data without a null check. Clicks are ignored while the entry animation runs. Every
 * closing path unregisters the countdown timer, tells the global dispatcher the panel closed, and
 * returns the view to the dialog pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ObdaVel;
using Gaple.Table;
using DG.Tweening;
using ObdaVel.Public;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using ObdaVel.Lobby;

namespace ObdaVel.Table.Rummy
{
	//结算View
	public class FinalReportView : EventView {
		public Button btnChangeRoom;
		public Button btnNextGame;
		public Button btnDetail;
		/// <summary>
		/// These event names go out on the view's own dispatcher, not the injected global one.
		/// </summary>
		internal static string CLICK_DETAIL_BTN = "CLICK_DETAIL_BTN";
		internal static string GET_REPORT_DATAS = "GET_REPORT_DATAS";
		public Text textCountDown;
		public Image imgCountDown;
		public GameObject[] goPlayers;
		public Animation aniFinalReport;
		public Transform tfTitle;
		public Transform tfPanel;
		
		private FinalReportData m_data;
		private List<ReportData> m_arrReports;
		private Transform tfTitleAni;
		/// <summary>
		/// Set from the start of the entry animation until its clip length has elapsed. The click
		/// handlers return early while it is true.
		/// </summary>
		private bool isPlayAppearAni = false;
		/// <summary>
		/// Seconds left on the countdown. It stays -1 until StartCountDown runs, and a negative
		/// start value skips the timer entirely.
		/// </summary>
		private int countDownTime = -1;

		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher g_dispatcher { get; set; }

		[Inject]
		public IDialogPoolManager m_manager { get; set; }

		[Inject]
		public IFinalReportDataModel m_finalReportModel{ get; set;}

		protected override void Start ()
		{
			base.Start ();
			OnEnter();
		}

		public void OnEnter(){
			//调动显示结算面板数据时的请求
			isPlayAppearAni = false;

			//通知界面初始化，需要发送请求
			this.dispatcher.Dispatch(GET_REPORT_DATAS);
			
			PlayAppearAni();
			Init();
		}

		public void Init(){
			if(null == tfPanel){
				Gaple.TFDebugLog.Error("FinalReportView:Init,tfPanel is null");
				return;
			}
			// When the panel has no CanvasGroup, ShowFinalResult is skipped too, so no seats are
			// filled and no countdown starts.
			CanvasGroup cg = tfPanel.GetComponent<CanvasGroup>();
			if (null == cg) {
				return;
			}
			cg.alpha = 1;
			ShowFinalResult();
		}

		public void SetFinalReportData(FinalReportData data){
			m_data = data;
		}

		//入场动画
		public void PlayAppearAni(){
			isPlayAppearAni = true;
			PlayTitleAni();
			if (null == aniFinalReport) {
				Gaple.TFDebugLog.Error("FinalReportView:PlayAppearAni,aniFinalReport is null");
				return;
			}
			AnimationClip clip = aniFinalReport.GetClip("FinalReport_In");
			if (null == clip) {
				return;
			}
			aniFinalReport.Play(clip.name);
			// The sequence waits the clip length and then clears the busy flag. If the Animation
			// component or the clip is missing, the early returns above leave the flag set, so
			// clicks stay ignored.
			Sequence appearSequence = DOTween.Sequence();
			appearSequence.AppendInterval(clip.length).AppendCallback(()=>{
				FinishPlayAppearAni();
			});
		}
		public void FinishPlayAppearAni(){
			isPlayAppearAni = false;
		}
		//title动画
		public void PlayTitleAni(){
			bool isWin = isMyselfWin();
			string aniName = string.Empty;
			// Game-over type 2 picks the Tie animation with the losing sound. Any other type picks
			// Victory or Defeat from isMyselfWin.
			if(m_data.m_gameoverType == 2){
				aniName = "Tie";
				AudioManager.Instance.SoundPlay(AudioType.Table_FinalReport_Lose);
			}else{
				if (isWin) {
					aniName = "Victory";
					AudioManager.Instance.SoundPlay(AudioType.Table_FinalReport_Win);
				} else {
					aniName = "Defeat";
					AudioManager.Instance.SoundPlay(AudioType.Table_FinalReport_Lose);
				}
			}
			if(null == tfTitle){
				Gaple.TFDebugLog.Error("FinalReportView:PlayTitleAni,tfTitle is null");
				return;
			}
			// Any earlier title effect goes back to the particle pool before a new one is spawned
			// under tfTitle, so repeated calls keep at most one effect.
			if (null != tfTitleAni) {				
				ObjectPoolHelper.Instance.DespawnPrefab(ref tfTitleAni, ObjectPoolHelper.ParticlePoolName);
			}
			tfTitleAni = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_AfterDeclare, tfTitle);
			if(null == tfTitleAni){
				Gaple.TFDebugLog.Error("FinalReportView:PlayTitleAni,tfTitleAni is null");
				return;
			}
			float delta = Gaple.Table.CommonTool.PlaySpineAni(aniName, tfTitleAni);
		}
		//获取当前玩家是否获胜
		public bool isMyselfWin(){
			if (null == m_data) {
				return false;
			}
			List<ReportData> tmpReports = m_data.m_arrReports;
			if(null == tmpReports){
				return false;
			}
			for (int i = 0; i < tmpReports.Count; i++) {
				ReportData tmpReportData = tmpReports[i];
				if (null == tmpReportData) {					
					continue;
				}
				// The first non-null entry at seat 0 decides the result. If there is no such
				// entry, the answer is false.
				if (tmpReportData.m_posid == 0) {
					return tmpReportData.m_bIsWinner;
				}
			}
			return false;
		}
		//显示结果排名信息
		public void ShowFinalResult(){
			if(null == m_data){
				return;
			}
			m_arrReports = m_data.m_arrReports;
			if(null == m_arrReports){
				return;
			}
			for (int i = 0; i < m_arrReports.Count; i++) {
				ReportData report = m_arrReports[i];
				// A null entry or negative seat is skipped.
				if (null == report) {
					continue;
				}
				int idx = report.m_posid;
				if (idx < 0) {
					continue;
				}
				// m_posid indexes goPlayers directly, so a seat number at or beyond
				// goPlayers.Length throws here.
				FinalReportPlayInfoDlg dlg = goPlayers [idx].GetComponent<FinalReportPlayInfoDlg> ();
				if (null == dlg) {
					continue;
				}
				dlg.ShowDlgInfo (report);
			}

			//不存在的列表索引隐藏
			for (int i = 0; i < goPlayers.Length; i++) {
				bool hasShowInfo = false;
				FinalReportPlayInfoDlg dlg = goPlayers [i].GetComponent<FinalReportPlayInfoDlg> ();
				if (null == dlg) {
					continue;
				}
				// A slot is visible only if some non-null report names its index. Example: reports
				// for seats 0 and 2 with four slots leave slots 1 and 3 hidden.
				for (int j = 0; j < m_arrReports.Count; j++) {
					if (null != m_arrReports [j] && m_arrReports [j].m_posid == i) {
						hasShowInfo = true;
					}
				}
				if (hasShowInfo) {
					dlg.ShowInfoVisable (true);
				} else {
					dlg.ShowInfoVisable (false);
				}
			}		

			// The countdown starts only after the seats are filled, using the scoring time from
			// the data.
			StartCountDown(m_data.m_scoringTime);
		}

		public void StartCountDown(int totalCountDowmTime){
			countDownTime = totalCountDowmTime;
			if(countDownTime < 0){
				return;
			}

			const string REGISTER_KEY = "FinlReportView";
			// The same key is used by ClosePanel and OnDestroy. The timer is registered with the
			// start count and a 1-second interval.
			TimerManager.Instance.UnRegister(REGISTER_KEY);
			TimerManager.Instance.Register(REGISTER_KEY, countDownTime, 1f, _countDownIntervalCallback, _countDownEndCallback);

		}

		private void _countDownIntervalCallback(int i)
		{
			// The text stops updating once the count reaches 0, so the last value written stays on
			// screen.
			if(null != textCountDown && countDownTime > 0){
				textCountDown.text = countDownTime.ToString();
			}
			if (null == imgCountDown) {
				return;
			}
			// The fill is scaled over 10 seconds: with 7 left, the bar is set to 0.7 and tweened
			// to 0.6 over one second. The count then drops by one but never below 0.
			imgCountDown.fillAmount = countDownTime/10f;
			imgCountDown.DOFillAmount ((countDownTime - 1) / 10f, 1f).SetEase (Ease.Linear);
			if (countDownTime >= 1) {
				countDownTime -= 1;
			}
		}

		private void _countDownEndCallback()
		{
			// Unity's overloaded null check on gameObject catches an end callback that arrives
			// after the object is destroyed.
			if (null == gameObject) {
				//报奔溃处理
				return;
			}
			if (gameObject.activeSelf && isActiveAndEnabled) {
				// Expiry sends the remaining count with true, where the next-game button sends
				// false.
				g_dispatcher.Dispatch(FinalReportCtrlEvent.CMD_CLOSE_PANEL, new object[]{ countDownTime ,true});
				ClosePanel();
			} 
		}


		public void OnClickQuitRoom(GameObject go){
			if(isPlayAppearAni){
				return;
			}
			g_dispatcher.Dispatch (MenuEvent.Send_Click_Return_Btn_Event);
			ClosePanel ();
		}
		public void OnClickChangeRoom(GameObject go){
			if(isPlayAppearAni){
				return;
			}
			g_dispatcher.Dispatch ("Send_Apply_Close_Final_Report_Event");
			g_dispatcher.Dispatch (TableCtrlEvent.CMD_APPLY_TRY_CHANGE_ROOM);
			ClosePanel ();
		}
		public void OnClickNextGame(GameObject go){
			if(isPlayAppearAni){
				return;
			}
			g_dispatcher.Dispatch(FinalReportCtrlEvent.CMD_CLOSE_PANEL, new object[]{ countDownTime, false});	 
			ClosePanel();
		}
		public void OnClickDetail(GameObject go){
			if(isPlayAppearAni){
				return;
			}
			// Detail is refused once the bar is below 0.1, which is under one second on the
			// 10-second scale. imgCountDown must be assigned, since it is not null-checked here.
			if(imgCountDown.fillAmount < 0.1f){
				return;
			}

			this.dispatcher.Dispatch(CLICK_DETAIL_BTN, countDownTime);
		}

		/// <summary>
		/// Returns the close clip's length in seconds, or 0 when the Animation component or the
		/// clip is missing.
		/// </summary>
		public float PlayCloseAni(){
			if (null == aniFinalReport) {
				Gaple.TFDebugLog.Error("FinalReportView:ClosePanel,aniFinalReport is null");
				return 0f;
			}
			AnimationClip clip = aniFinalReport.GetClip("FinalReport_Out");
			if (null != clip) {
				aniFinalReport.Play(clip.name);
			}
			return null != clip ? clip.length : 0f;
		}
		public void ClosePanel(){
			// Stops the countdown before the close event is dispatched and the view is released to
			// the pool.
			TimerManager.Instance.UnRegister("FinlReportView");
			g_dispatcher.Dispatch (FinalReportCtrlEvent.EVENT_CLOSE_FINAL_REPORT_PANEL);
			CloseView ();
		}

		public void CloseView(){
			m_manager.CloseView (PoolViewType.FinalReport_View);
		}

		protected override void OnDestroy(){
			// Unregistering again here stops timer callbacks reaching a destroyed view when the
			// panel is removed without ClosePanel.
			TimerManager.Instance.UnRegister("FinlReportView");
			base.OnDestroy();
		}


	}
}

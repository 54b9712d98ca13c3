/*
 * Drives one player seat at a card table: the avatar, name, chips, score, chat bubble, emoji, gift
 * picture, the sit, stand, draw and play-card animations, and the circular countdown around the
 * avatar with its closing tick sound. The seat position parsed by InitPosId picks left or right
 * animation variants, the head-animation child to use, and several behaviours kept to seat 0
 * (score text, tick sound, guide animation). Pooled effects for the countdown ring, the
 * after-declare spine and the declare sparkle are held in fields, each spawn first returning the
 * previous one to the pool, and StopWaitPostCountdown, ResetSeatView and ClealView put them back.
 * Requests to other parts of the table go out as events on the injected global dispatcher.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine.Unity;
using ObdaVel.Table.Rummy;
using ObdaVel.Table;
using DG.Tweening;
using ObdaVel;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.Public;

namespace Gaple.Table
{
	/// <summary>
	/// One instance per seat; a view that needs another seat's data reaches it through GetUserInfo
	/// and getSeatPositionId.
	/// </summary>
	public class SeatView : EventView
	{
		/// <summary>
		/// Key for the single TimerManager entry that ticks the countdown sound; registering or
		/// stopping the sound always unregisters this key first, so at most one such timer runs.
		/// </summary>
		private const string TimerKey = "TimeDownSoundPlay";
		/// <summary>
		/// Handle of TimeDownSoundPlay while it waits for the fractional second; kept so
		/// StopTimeDownSound can cancel it before the timer is registered.
		/// </summary>
		private Coroutine m_timeDownSoundCoroutine;
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher m_globalDispatcher { get; set;}
		[Inject]
		public IDialogPoolManager m_manager { get; set;}

		public Text 		textName;
		public Text 		textChips;
		public Transform 	tfHeadInfo;
		public GameObject	goHeadMask;			//头像透明遮罩
		public GameObject	goHeadDropMask;		//掉线遮罩
		public Text		goTextDropChips;		//掉线消除筹码
		public GameObject	goRobot;
		public Text 		textScore;

		public GameObject	goFaceAnim;
		public Button		btnHead;
		public CircleImage 	imgHead;
		public Transform tfCountDown;
		/// <summary>
		/// "HeadAnimation" node found in Start; its children are indexed by seat position, so
		/// ShowFinishFlag and ShowLostOtherPlayerThinking require at least five of them.
		/// </summary>
		private Transform tfHeadAni;
		/// <summary>
		/// Pooled countdown-ring effect under tfHeadInfo, spawned on demand by _spawnTouxiangEF and
		/// returned by StopWaitPostCountdown.
		/// </summary>
		private Transform tfTouxiang_EF;
		/// <summary>
		/// Single pooled spine effect shown after a declare; _spawnPrefab replaces it and
		/// DespawnEfAfterDeclare clears it.
		/// </summary>
		private Transform tfEF_AfterDeclare;
		private Transform tfPlayerInfoView;
		/// <summary>
		/// Working copy of the seat's player; UpdateInfo copies into it and ClearUserInfo empties
		/// it, so the reference itself is never swapped.
		/// </summary>
		private UserInfo m_userInfo = new UserInfo();
		private int m_posId;
		private GameObject 	goChatBg;        
        private Transform tfChatBubble;
        private Transform tfEfDeclarePoker;
		/// <summary>
		/// Pending callback that applies a declare when time runs out; held so KillDeclareOverTime
		/// can cancel it.
		/// </summary>
		private Sequence seqLostDeclareOverTime;

		public Image m_default_gift_Image;
        public Image m_gift_Image;
		protected override void Start()
		{			
			base.Start();
			// The player-info container sits three levels above this view; the chat bubble, the
			// head animations and the flying cards are all looked up or parented under it.
			tfPlayerInfoView = this.transform.parent.parent.parent;
			if (null != tfPlayerInfoView)
			{
				tfHeadAni = tfPlayerInfoView.Find("HeadAnimation");
			}
            // Must run after tfPlayerInfoView is set, because the bubble is searched for under it;
            // it also reads m_posId, so InitPosId must already have run for any seat other than 0
            // to find its own bubble.
            _initChatBubble();
			//隐藏所有数值
			ClealView();
			// Wires press and release tint only; the tap that opens the info dialog is
			// OnClickHeadBtn.
			_initHeadBtnEvent();
		}


		/// <summary>
		/// 展示遮罩礼物图片
		/// </summary>
		public void SetGiftImg(string imgUrl, bool isUsing = true){
			// Three outcomes: using with no URL shows the default picture; using with a URL starts
			// a load and lets the callback swap pictures; not using hides the gift and shows the
			// default.
			if (m_gift_Image != null) {
				if (isUsing) {
					if (string.IsNullOrEmpty (imgUrl)) {
						m_gift_Image.gameObject.SetActive (false);
						m_default_gift_Image.enabled = true;
						return;
					}
					// The load finishes later, so until loadGiftImgCallBack runs the previous
					// picture stays; a failed load leaves it as it was.
					ImageHelper.Instance.updateSpriteImage(m_gift_Image, 0, imgUrl, "",imgUrl, "",loadGiftImgCallBack);
					return;
				}
				m_gift_Image.gameObject.SetActive (isUsing);
				m_default_gift_Image.enabled = !isUsing;
			}
		}

		private void loadGiftImgCallBack(Image img,bool ret){
			// Only a successful load replaces the default picture with the gift picture.
			if (img != null && ret) {
				m_gift_Image.gameObject.SetActive (true);
				m_default_gift_Image.enabled = false;
			}
		}

		/// <summary>
		/// 初始化头像事件
		/// </summary>
		private void _initHeadBtnEvent()
		{
			if (null == btnHead)
			{
				return;
			}
			// Both handlers tint the avatar image; with no imgHead they do nothing.
			ClickListenerEvent.Get(btnHead.gameObject).onDown = this.OnDownHeadBtn;
			ClickListenerEvent.Get(btnHead.gameObject).onUp = this.OnUpHeadBtn;
		}

		public void OnDownHeadBtn(GameObject go)
		{
			if (null == imgHead)
			{
				return;
			}
			// Darkens the avatar over 0.08 s while pressed; OnUpHeadBtn fades it back to white.
			imgHead.DOColor (new Color(0.7f,0.7f,0.7f),0.08f);
		}
		public void OnUpHeadBtn(GameObject go)
		{
			if (null == imgHead)
			{
				return;
			}
			imgHead.DOColor (Color.white,0.08f);
		}
		public void OnClickHeadBtn(GameObject go)
		{
			// Sends this seat's position so the dialog knows whose info to show.
			m_globalDispatcher.Dispatch(TablePlayerInfoDlgEvent.CMD_Show_Playerinfo_Dlg,m_posId);
		}
        /// <summary>
        /// 初始化气泡层
        /// </summary>
        private void _initChatBubble()
        {
            if (null == tfPlayerInfoView)
            {
                return;
            }
            tfChatBubble = tfPlayerInfoView.Find("ChatBubble");
            if (null != tfChatBubble)
            {
                //保证child都能初始化
                tfChatBubble.gameObject.SetActive(true);
                // Bubbles are named by seat, e.g. position 2 looks for "ChatBubblePlayer_2".
                string path = string.Format("ChatBubblePlayer_{0}", m_posId);
                Transform tfChatBubblePlayer = tfChatBubble.transform.Find(path);
                if (null == tfChatBubblePlayer)
                {
                    return;
                }
                // The first child of the per-seat node is the bubble background used by Chat and
                // ShowChat; if it is missing, chat calls do nothing.
                Transform tfChild = tfChatBubblePlayer.GetChild(0);
                if (null != tfChild)
                {
                    goChatBg = tfChild.gameObject;
                }
            }
        }
		/// <summary>
		/// 初始化玩家位置
		/// </summary>
		public void InitPosId()
		{
			//假设parent的名称如下：位置0:SeatPlayer_0，位置1:SeatPlayer_1，位置2:SeatPlayer_2，位置3:SeatPlayer_3，位置4:SeatPlayer_4
			string id = transform.parent.name.Substring(transform.parent.name.Length - 1, 1);
			if (!string.IsNullOrEmpty(id))
			{
				// Takes only the last character of the parent name, e.g. "SeatPlayer_3" gives 3,
				// so positions are single digits; a non-digit last character makes Convert.ToInt32
				// throw.
				m_posId = Convert.ToInt32(id);
			}
			else
			{
				TFDebugLog.Error(string.Format("{0} is not found", id));
			}
		}

		/// <summary>
		/// 重置位置
		/// </summary>
		public void ResetSeatView()
		{
			// Lighter than ClealView: stops timers and effects and clears masks, but keeps the
			// user info, chat, emoji and the seat's visibility.
			StopWaitPostCountdown();
			StopSitDown();
			DespawnEfAfterDeclare();
			ShowRobotFlag(false);
			ShowHeadMask(false);
			ShowHeadDropMask(false);

			//初始化庄家的积分
			if(m_posId == 0)
				UpdatePlayerScore(0);
		}


		/// <summary>
		/// 清除桌面数据
		/// </summary>
		public void ClealView()
		{
            // Full reset used at Start and when a seat empties: besides the ResetSeatView steps it
            // clears user info, hides emoji and chat, and hides the seat, which also restores the
            // default avatar.
            StopWaitPostCountdown();
            StopSitDown();
			ClearUserInfo();
			DespawnEfAfterDeclare();
			ShowRobotFlag(false);
			ShowHeadMask(false);
			ShowHeadDropMask(false);
			ShowFace(false);
			ShowChat(false);
			ShowPlayer(false);

			//初始化庄家的积分
			if(m_posId == 0)
				UpdatePlayerScore(0);
		}

		/// <summary>
		/// 更新玩家的底层分信息
		/// </summary>
		/// <param name="score"> 玩家的积分</param>
		public void UpdatePlayerScore(int score)
		{
			// Score text exists only on seat 0; calls for other seats are ignored.
			if(m_posId != 0)
				return;
			
			if(null == textScore)
			{
				TFDebugLog.Error("SeatView:UpdatePlayerScore,textScore is null");
				return;
			}
			textScore.text = score.ToString();
		}
        
        /// <summary>
        /// 玩家是否在游戏中
        /// </summary>
        /// <returns></returns>
        public bool bInGame()
        {
            if (null == goHeadMask)
            {
                TFDebugLog.Error("SeatView:ShowHeadMask param is null");
            }
            
            // In game means the grey mask is not active, so ShowHeadMask(true) marks the player as
            // out.
            return !goHeadMask.activeSelf;
        }

		/// <summary>
		/// 头像置灰
		/// </summary>
		public void ShowHeadMask(bool isShow)
		{
			if(null == goHeadMask)
			{
				TFDebugLog.Error("SeatView:ShowHeadMask param is null");
				return;
			}
			goHeadMask.SetActive(isShow);
		}

		/// <summary>
		/// 头像掉线置灰
		/// </summary>
		public void ShowHeadDropMask(bool isShow)
		{
			if(null == goHeadDropMask)
			{
				TFDebugLog.Error("SeatView:ShowHeadDropMask | goHeadDropMask is null");
				return;
			}
			// When hidden, only the mask is switched off; the timed swap below runs only when
			// shown.
			goHeadDropMask.SetActive(isShow);

			if (isShow) {
				// A disconnected player no longer needs a countdown ring.
				StopWaitPostCountdown();
				Animation ani = goHeadDropMask.GetComponent<Animation>();
				if (ani != null) {
					AnimationClip clip = ani.GetClip ("Drop_Tip");
					if (clip != null)
					{
						ani.Play ("Drop_Tip");
						// After the "Drop_Tip" clip has played once, the drop mask is swapped for
						// the ordinary grey mask; if the clip is missing, the drop mask simply
						// stays on.
						Sequence seq = DOTween.Sequence ();
						seq.AppendInterval (clip.length).AppendCallback (() => { 
							goHeadDropMask.SetActive(false);
							ShowHeadMask(true);
						});
					}
				}
			}
		}

		/// <summary>
		/// 设置筹码数量
		/// </summary>
		public void SetTextDropChips(long chipsNum)
		{
			if(null == goTextDropChips)
			{
				TFDebugLog.Error("SeatView:ShowHeadDropMask | goHeadDropMask is null");
				return;
			}
			// Shows the loss as a minus amount, e.g. "-" followed by the shortened number with two
			// digits requested; chipsNum must not be negative, since Convert.ToUInt64 throws on a
			// negative long.
			goTextDropChips.text = string.Format("-{0}",FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(chipsNum),true,2));
		}


		/// <summary>
		/// 显示机器人标记
		/// </summary>
		public void ShowRobotFlag(bool isShow)
		{
			if(null == goRobot)
			{
				TFDebugLog.Error("SeatView:ShowRobotFlag param is null");
				return;
			}
			goRobot.SetActive(isShow);
		}

		/// <summary>
		/// 显示完成,放祝福特效
		/// </summary>
		public void ShowFinishFlag()
		{
			if(null == tfHeadInfo)
			{
				TFDebugLog.Error("SeatView:ShowWinnerFlag param is null");
			}
			
			// Children are indexed by m_posId, so fewer than five children means some seat has no
			// target.
			if (null == tfHeadAni || tfHeadAni.GetChildCount() < 5)
			{
				TFDebugLog.Error("SeatView:ShowFinishFlag,the tfHeadAniChild is not found");
				return;
			}
			string _aniName = "Ready";
			if (null != tfEF_AfterDeclare)
            {
				SkeletonGraphic s =	tfEF_AfterDeclare.GetComponent<SkeletonGraphic>();
				// Skips respawning when the current after-declare effect already starts with
				// "Ready", so repeated calls do not restart it.
				if (s.startingAnimation.Equals(_aniName))
					return;
            }
			// Spawning replaces any other after-declare effect, such as "Thinking", on this seat.
			_spawnPrefab(_aniName, tfHeadAni.GetChild(m_posId));
		}

		/// <summary>
		/// 玩家胜利,放特效
		/// </summary>
		/// <returns>返回动画长度</returns>
        public float ShowPlayerWiner(bool isPlayAni = true)
		{
            if (null == tfHeadInfo)
            {
                TFDebugLog.Error("SeatView:ShowPlayerWiner param is null");
            }
			
            // Unlike the other two effects this one goes under the head info rather than the
            // head-animation child; with isPlayAni false the returned length still lets callers
            // schedule around it.
            float length = _spawnPrefab("Winner", tfHeadInfo, false, isPlayAni);
			AudioManager.Instance.SoundPlay (AudioType.Table_WinnerPop, 1.0f);
			return length;
        }

		/// <summary>
		/// 玩家输牌,头像动画为正在思考状态
		/// </summary>
		public void ShowLostOtherPlayerThinking()
		{
			if (null == tfHeadAni || tfHeadAni.GetChildCount() < 5)
			{
				TFDebugLog.Error("SeatView:ShowLostOtherPlayerThinking,the tfHeadAniChild is not found");
				return;
			}
			// Looped, so it keeps playing until another effect or DespawnEfAfterDeclare replaces
			// it.
			_spawnPrefab("Thinking", tfHeadAni.GetChild(m_posId), true);
		}


		/// <summary>
		/// 生成Prefab
		/// </summary>
		/// <param name="aniName"> 动画名称</param>
		/// <param name="tfParent"> 父节点</param>
		/// <param name="isLoop"> 是否重复播放</param>
		/// <returns>动画长度</returns>
		private float _spawnPrefab(string aniName, Transform tfParent, bool isLoop = false, bool isPlayAni = true)
		{
			// Only one after-declare effect exists per seat; the old one goes back to the pool
			// first.
			if (null != tfEF_AfterDeclare)
            {
                DespawnEfAfterDeclare();
            }
            //设置胜利动效位置及显示状态
            tfEF_AfterDeclare = ObjectPoolHelper.Instance.SpawnPrefab(
                    ObjectPoolHelper.ParticlePoolName,
                    PrefabName.EF_AfterDeclare,
                    tfParent);
            if (null == tfEF_AfterDeclare)
            {
                // Returning 0 lets callers that wait for the animation continue at once.
                return 0;
            }
            // The length comes from the spine helper and is passed back so callers can time their
            // next step.
            float length = CommonTool.PlaySpineAni(aniName, tfEF_AfterDeclare, isLoop,null,false,isPlayAni);
			return length;
		}

		/// <summary>
		/// 删除宣牌后的效果
		/// </summary>
		public void DespawnEfAfterDeclare()
		{
			if (null != tfEF_AfterDeclare)
			{
				// Passed by ref so the pool helper can clear the field together with the despawn.
				ObjectPoolHelper.Instance.DespawnPrefab(ref tfEF_AfterDeclare, ObjectPoolHelper.ParticlePoolName);
			}
		}

		/// <summary>
		/// 其他玩家从牌堆里抓取牌
		/// </summary>
		/// <param name="m_poker">抓取的牌</param>
		/// <returns> 动画长度</returns>

		public float OthersGetPokerFromDeck(Poker m_poker, int posId, Transform tfHeapNumLayer)
		{
			// The card is built on the heap layer so it starts at the deck's position.
			GameObject goPoker = PokerFactory.Instance.CreateCardUI(m_poker, tfHeapNumLayer, CardProperty.BIG_CARD);
			if (null == goPoker)
			{
				return 0;
			}
			// Moved under the player-info container so it can travel across the table while
			// keeping its world position.
			goPoker.transform.SetParent(tfPlayerInfoView);
            PokerScripts pokerScripts = goPoker.GetComponent<PokerScripts>();
			if (null == pokerScripts)
			{
				return 0;
			}
			// A card drawn from the deck by another player stays hidden, so only its back is
			// shown.
			pokerScripts.ShowPokerBack();

			Animation ani = goPoker.GetComponent<Animation>();
			if (null == ani)
			{
				return 0;
			}
			string aniName = "Other_CatchCard";
			AnimationClip aniClip = ani.GetClip(aniName);
			if (null == aniClip)
			{
				return 0;
			}

			// The move lasts exactly as long as the "Other_CatchCard" clip, so the card arrives as
			// the clip ends and is then destroyed.
			goPoker.transform.DOMove(this.transform.parent.position, aniClip.length).OnComplete(() =>
					{
						_onComleteOthersGetPoker(goPoker);
					});
			AudioManager.Instance.SoundPlay (AudioType.Table_GetPoker, 1.0f);
			ani.Play(aniName);
			// Returns the clip length; each early return gives 0 so callers do not wait.
			return aniClip.length;
		}
		/// <summary>
		/// 播放其他玩家从牌池里抓牌动画
		/// </summary>
		/// <param name="lastPoker">原牌池最后一张牌.</param>
		/// <param name="drawnPoker">从牌池里摸出来的一张牌.</param>
		/// <returns>动画长度.</returns>
		public float OthersGetPokerFromPorkPool(Poker lastPoker,Poker drawnPoker,Transform tfPoolNumLayer)
		{
			if (null != lastPoker) {
				// The previous top card is rebuilt on the pool layer so the pool still shows a
				// card after the drawn one flies away.
				if(lastPoker.isValid())
					PokerFactory.Instance.CreateCardUI(lastPoker, tfPoolNumLayer, CardProperty.BIG_CARD);
			}

			GameObject goDrawnPoker = PokerFactory.Instance.CreateCardUI(drawnPoker, tfPoolNumLayer, CardProperty.BIG_CARD);

			if (null == goDrawnPoker)
			{
				return 0;
			}
			goDrawnPoker.transform.SetParent(tfPlayerInfoView);
			PokerScripts pokerScripts = goDrawnPoker.GetComponent<PokerScripts>();
			if (null == pokerScripts)
			{
				return 0;
			}
			// Cards taken from the pool are public, so the face stays up during the flight, unlike
			// a deck draw.
			pokerScripts.ShowPokerFace();

			string aniName = "Other_CatchCard";
			Animation ani = goDrawnPoker.GetComponent<Animation>();
			if (null == ani)
			{
				return 0;
			}
			AnimationClip aniClip = ani.GetClip(aniName);
			if (null == aniClip)
			{
				return 0;
			}

			// Same timing as a deck draw: travel time equals the clip length, then the card is
			// destroyed.
			goDrawnPoker.transform.DOMove(this.transform.parent.position, aniClip.length).OnComplete(() =>
					{
						_onComleteOthersGetPoker(goDrawnPoker);
					});
			AudioManager.Instance.SoundPlay (AudioType.Table_GetPoker, 1.0f);
			ani.Play("Other_CatchCard");
			return aniClip.length;
		}

		private void _onComleteOthersGetPoker(GameObject goDrawnPoker)
		{
			// Flying cards are temporary; the seat keeps no hand, so the UI object is dropped on
			// arrival.
			PokerFactory.Instance.DestroyCardUI(goDrawnPoker);
		}
        /// <summary>
        /// 玩家说话
        /// </summary>
        public void Chat(string content)
        {
            if (null == goChatBg)
            {
                return;
            }
			// Finishing any running bubble tweens first makes a new message restart the
			// show-and-hide sequence instead of mixing with the old one.
			DOTweenAnimation[] _bg = goChatBg.GetComponents<DOTweenAnimation>();
			if (_bg.Length>0) {
				for (int i=0;i<_bg.Length;i++) {
					_bg [i].DOComplete ();
				}
			}
            goChatBg.SetActive(true);
            // The text is expected as the first child of the background.
            GameObject goChatText = goChatBg.transform.GetChild(0).gameObject;
            goChatText.SetActive(true);
            float endTime = 0;
			DOTweenAnimation[] _text = goChatText.GetComponents<DOTweenAnimation>();
			if (_text.Length>0) {
				for (int i=0;i<_text.Length;i++) {
					_text [i].DOComplete ();
				}
			}
            Text tex = goChatText.GetComponent<Text>();
            if (null != tex)
            {
                tex.text = content;
                RectTransform rect = goChatBg.GetComponent<RectTransform>();
                Vector2 s = rect.sizeDelta;
                // Width is text width plus 20 px of padding, limited to 180–360: e.g. text 100
                // wide gives 120, raised to 180 and centred; 250 gives 270, left-aligned; 400
                // gives 420, capped at 360.
                if (tex.preferredWidth + 20 < 180)
                {
                    rect.sizeDelta = new Vector2(180, s.y);
                    tex.alignment = TextAnchor.MiddleCenter;
                    goChatBg.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
                }
                else
                {
                    tex.alignment = TextAnchor.MiddleLeft;
                    goChatBg.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleLeft;
                    if (tex.preferredWidth + 20 < 360)
                    {
                        rect.sizeDelta = new Vector2(tex.preferredWidth + 20, s.y);
                    }
                    else
                    {
                        rect.sizeDelta = new Vector2(360, s.y);
                    }
                }
            }
            //设置气泡的时间
			if (_bg.Length>0) {
            	for (int i = 0; i < _bg.Length; i++) {
                	// Tweens are rebuilt after the text and size are set, so the bubble replays
                	// its full timing for each message.
                	_bg[i].CreateTween();
               		float time = _bg[i].delay + _bg[i].duration;
                	if (time > endTime) {
                    	endTime = time;
                	}
            	}
			}
			//设置文字内容持续的时间
			if(_text.Length>0)
			{
				for (int i=0;i<_text.Length;i++) {
					// The text tweens are restarted along with the background so both fade on the
					// same schedule.
					_text[i].CreateTween ();
				}
			}
        }

        /// <summary>
        /// 是否显示聊天
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowChat(bool isShow)
        {
            if (null == goChatBg)
            {
                return;
            }
            // Only toggles visibility; running tweens are left alone.
            goChatBg.SetActive(isShow);
        }

		/// <summary>
		/// 表情
		/// </summary>
		/// <param name="nFaceId"></param>
		public void Face(int nFaceId)
		{
			if(null == goFaceAnim)
			{
				return;
			}
			ShowFace(true);
			// Emoji clips are named "Emoji_" plus the id, e.g. id 7 plays "Emoji_7"; the
			// completion callback hides the emoji again.
			CommonTool.PlaySpineAni("Emoji_"+nFaceId.ToString(),goFaceAnim.transform,false,_onCompleteCallFaceAniCallBack);
		}

		private void _onCompleteCallFaceAniCallBack(Spine.TrackEntry t) {
			// Hides the emoji as soon as its one-shot spine animation ends.
			ShowFace(false);
		}

		/// <summary>
		/// 是否显示表情
		/// </summary>
		/// <param name="isShow"></param>
		public void ShowFace(bool isShow)
		{
			if(null == goFaceAnim)
			{
				TFDebugLog.Error("SeatView:ShowFace,m_faceAnim is null");
				return;
			}
			goFaceAnim.SetActive(isShow);
		}

		/// <summary>
		/// 头像离开动画
		/// </summary>
		/// <returns>播放动画</returns>
		public float PlayStandUp()
		{
			float f = 0;

			// User data and the gift picture are cleared at once, before the leave animation
			// plays.
			ClearUserInfo();
			// An empty URL takes the "no gift" branch of SetGiftImg, showing the default picture.
			this.SetGiftImg (string.Empty);
			Animation ani = this.GetComponent<Animation>();
			if (null == ani)
			{
				return 0;
			}
			ani.Stop();
			string aniName = "Other_StandUp_Left";
			// Seats 3 and 4 leave to the right, every other seat to the left.
			if (m_posId == 3 || m_posId == 4)
			{
				aniName = "Other_StandUp_Right";
			}
			if (ani.IsPlaying(aniName) == false)
			{
				AnimationClip aniClip = ani.GetClip(aniName);
				if (null != aniClip)
				{
					ani.Play(aniName);
					f = aniClip.length;
					Sequence s = DOTween.Sequence ();
					// The seat is hidden only after the clip has finished; the returned length
					// lets callers wait for it, and it is 0 when there is no clip.
					s.AppendInterval (f).AppendCallback (()=>this.ShowPlayer(false));
				}
			}
			return f;
		}

		/// <summary>
		/// 停止头像离开动画
		/// </summary>
		public void StopStandUp()
		{
			Animation ani = this.GetComponent<Animation>();
			if (null == ani)
			{
				return;
			}
			//强行停止动画
			ani.Stop();
		}
		public void _setDefaultHeadImg()
		{
			if (null == imgHead) {
				return;			
			}

			string headImgPath = "Sprite/HeadImage/Head_default_male";
			Sprite _sp = null;
			// The default avatar is loaded once and then served from the sprite cache.
			if( SpriteCache.GetInstance().TryGetSprite( headImgPath, out _sp ) )
			{
				imgHead.sprite = _sp;
			}else {
			_sp  =  AssetsLodHelper.Instance().LoadAsset<Sprite> (headImgPath);
			if (null != _sp) {
					imgHead.sprite = _sp;
					SpriteCache.GetInstance().AddSprite(_sp, headImgPath);
				}			
			}
		}

		/// <summary>
		/// 显示头像或者背景
		/// </summary>
		public void ShowPlayer(bool isShow)
		{
			this.gameObject.SetActive( isShow );
			if(!isShow)
			{
				// Hiding an empty seat also resets its avatar, so a later player does not briefly
				// show the previous picture.
				_setDefaultHeadImg();
			}
		}

		/// <summary>
		/// 重置玩家状态
		/// </summary>
		public void ResetPlayerState(bool isMyself = false)
		{
			if(null != tfHeadInfo)
			{
				tfHeadInfo.localPosition = Vector3.zero;
			}
			if(null != imgHead)
			{
				// DOFade with zero duration sets full opacity at once, undoing any earlier
				// fade-out.
				imgHead.DOFade(1,0);
			}
			Transform tfParent = tfHeadInfo.parent;
			// The true argument includes inactive children, so hidden images and texts are
			// restored too.
			Image[]  _imgs = tfParent.GetComponentsInChildren<Image>(true);
			Text[] _txts = tfParent.GetComponentsInChildren<Text>(true);
			for (int i = 0; i < _imgs.Length; i++) {
				_imgs[i].DOFade(1.0f,0);
			}
			for(int i = 0;i<_txts.Length;i++)
			{
				_txts[i].DOFade(1.0f,0);
			}
			//还原头像信息
			if(isMyself)
			{
				// The local player's seat has its own layout, so size and offsets are put back to
				// that layout's values.
				tfHeadInfo.GetComponent<RectTransform>().sizeDelta = new Vector2(186,130);
				Transform tfName = tfParent.Find("Name");
				if(null != tfName)
				{
					tfName.localPosition = new Vector3(0, 78.4f, 0);
				}
				Transform tfNameText = tfParent.Find("Name/Text_Name");
				if(null != tfNameText)
				{
					tfNameText.localPosition = Vector3.zero;
				}
				Transform tfPoinImg = tfParent.Find("Poin/Image_PoinBg");
				if(null != tfPoinImg)
				{
					tfPoinImg.localPosition = new Vector3(103.5f,0,0);
					tfPoinImg.localScale = Vector3.one;
				}
			}
		}


		/// <summary>
		/// 玩家自己的入座动画
		/// </summary>
		/// <returns>入座动画的时间</returns>
		public float PlayMySelfSitDown()
		{
			Animation ani = this.GetComponent<Animation>();
			if (null == ani)
			{
				return 0;
			}
			string aniName = "MySelf_SitDown";
			AnimationClip aniClip = ani.GetClip(aniName);
			if (null != aniClip)
			{
				// Stopping all clips first keeps a leave or other clip from blending into the
				// sit-down.
				ani.Stop();
				ani.Play(aniName);
				return aniClip.length;
			}
			return 0;
		}

		/// <summary>
		/// 播放他人入座的动画
		/// </summary>
		/// <returns>入座动画的时间</returns>
		public float PlayOtherSitDown()
		{
			Animation ani = this.GetComponent<Animation>();
			if (null == ani)
			{
				return 0;
			}
			string aniName = "Other_SitDown";
			AnimationClip aniClip = ani.GetClip(aniName);
			if (null != aniClip)
			{
				// Same rule as PlayMySelfSitDown: stop everything, play, and return the clip
				// length, or 0 when the clip is missing.
				ani.Stop();
				ani.Play(aniName);
				return aniClip.length;
			}
			return 0;
		}
		/// <summary>
		/// 停止入座动画
		/// </summary>
		public void StopSitDown()
		{
			Animation ani = this.GetComponent<Animation>();
			if (null == ani)
			{
				return;
			}
			//强行停止动画
			ani.Stop("Other_SitDown");
			ani.Stop("MySelf_SitDown");
		}
        /// <summary>
        /// 获取玩家信息
        /// </summary>
        /// <returns></returns>
        public UserInfo GetUserInfo()
        {
            // Hands out a new UserInfo built from the stored one, not the stored instance itself.
            return new UserInfo( m_userInfo );
        }
        /// <summary>
        /// 清除玩家信息
        /// </summary>
        public void ClearUserInfo()
        {
            m_userInfo.clear();
        }

		/// <summary>
		/// 更新筹码数量
		/// </summary>
		/// <param name="chips"></param>
		public void UpdatePlayerChips(long chips)
		{
			if(null != textChips)
			{
				// chips must not be negative, since Convert.ToUInt64 throws on a negative long.
				textChips.text = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(chips),true);
			}
		}

		/// <summary>
		/// 更新玩家基本信息
		/// </summary>
		public void UpdateInfo(UserInfo info)
		{
            // Stored before the UI is updated so GetUserInfo reflects the new player even if a
            // text field is missing.
            m_userInfo.copy(info);
            if (null != textName)
            {
                textName.text = FormatUtility.GetOmitedName(info.userName);
            }
			if(null != textChips)
			{
				textChips.text = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(info.amount),true);
			}
            _UpdateHeadImg(info.headid, info.headurl, info.userid);
		}
		/// <summary>
		/// 更新玩家头像
		/// </summary>
		/// <param name="headid"></param>
		/// <param name="headUrl"></param>
		/// <param name="uid"></param>
		private void _UpdateHeadImg(int headid, string headUrl, int uid)
		{
            if (imgHead == null)
            {
                // Looks up the avatar lazily when the serialized reference is empty.
                imgHead = tfHeadInfo.Find("Image_Head").GetComponent<CircleImage>();  
            }
			// The loading is delegated to the image helper, which receives both the head id and
			// the URL along with the user id.
			ImageHelper.Instance.updateUserHeadCirclrImage(imgHead, headid, uid, headUrl, null, "user_head_img_");
		}

		/// <summary>
		/// 将按钮的颜色设置成初始颜色黄色
		/// </summary>
		/// <param name="go"> Go.</param>
		private void ResetYellowBtnColor(GameObject go)
		{
			if (null == go)
			{
				return;
			}
			Image img_bg = go.transform.Find ("Image_Highlight").GetComponent<Image> ();
			GameObject go_text = go.transform.Find ("Text_Highlight").gameObject;
			// Restores the highlight colour and the text gradient and outline; does nothing if
			// either child is missing.
			if (null != img_bg && null != go_text) {
				img_bg.color = Color.white;
				go_text.GetComponent<GradientColor> ().firstColor = new Color (0.9882353f,1,0.8901961f,1);
				go_text.GetComponent<GradientColor> ().secondColor = new Color (0.9882353f,0.8039216f,0.6196079f,1);
				go_text.GetComponent<Outline> ().effectColor = new Color (0.6470588f,0.2235294f,0.03529412f,0.5490196f);
			}
		}

		public int getSeatPositionId() {
			return m_posId;
		}
		/// <summary>
		/// 682 等待他人执行宣牌倒计时
		/// </summary>
		/// <returns> 倒计时执行的时间</returns>
		public float PlayWaitDeclareCountDown(float curRemainPlayTime, float totalTime)
		{
			// Passing isPostCard false lets the ring play its appear clip when the countdown
			// starts from full time.
			return PlayHeadCountdown (curRemainPlayTime,false, totalTime);
		}

		/// <summary>
		/// 宣牌超时后　未出牌者做相应的处理，进行淘汰逻辑．
		/// </summary>
		public void DeclareOverTime(float curRemainPlayTime)
		{
			// Any earlier pending deadline is cancelled so only the latest one fires.
			KillDeclareOverTime ();
			seqLostDeclareOverTime = DOTween.Sequence ();
			// After curRemainPlayTime seconds the apply-declare command is sent;
			// KillDeclareOverTime cancels it before then.
			seqLostDeclareOverTime.AppendInterval (curRemainPlayTime).AppendCallback(()=>m_globalDispatcher.Dispatch(ButtonCtrlEvent.CMD_APPLY_DECLARE));
		}
		/// <summary>
		/// 宣牌超时后　未出牌者做相应的处理　seq 杀死
		/// </summary>
		public void KillDeclareOverTime()
		{
			if (null != seqLostDeclareOverTime) {
				// Kill(false) drops the sequence without completing it, so the dispatch never
				// happens.
				seqLostDeclareOverTime.Kill (false);
				seqLostDeclareOverTime = null;
			}
		}
		//游戏开局发牌后，本方的摸牌操作倒计时
		public void PlayWaitPostCardCountdown(float curRemainPlayTime, float totalTime)
		{
			if (null == tfTouxiang_EF) {
				_spawnTouxiangEF ();			
			}
			if (null == tfTouxiang_EF)
			{
				TFDebugLog.Error("SeatView:PlayHeadCountdown,tfTouxiang_EF is null");
				return;
			}
			// Stops whatever the ring was playing before it is filled again.
			_closeHeadEfRoute ();
			Transform tfImgCountDown = tfTouxiang_EF.Find ("Image_CountDown");
			if (null == tfImgCountDown)
			{
				return;
			}
			Image imgCountDown = tfImgCountDown.GetComponent<Image>();
			if (null == imgCountDown)
			{
				return;
			}
			// Fills the ring over 0.2 s, then starts the countdown with isPostCard true, which
			// skips the appear clip; the length PlayHeadCountdown returns is not used here.
			imgCountDown.DOFillAmount (1, 0.2f).OnComplete (()=>this.PlayHeadCountdown(curRemainPlayTime,true,totalTime));
		}

		/// <summary>
		/// 播放玩家头像引导动画
		/// </summary>
		/// <returns>返回剩余动画播放时间</returns>
		public float PlayHeadGuideAnime()
		{
			float delayPlayTime = 0;
			// The guide animation exists only for seat 0; other seats return 0 at once.
			if (getSeatPositionId () != 0)
				return delayPlayTime;

			// A fresh copy is loaded instead of the pooled ring, so the guide plays without
			// touching tfTouxiang_EF.
			GameObject touxiang_EF = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Head_Effect_Name, PrefabName.Rummy_Effect_Path, ResourceType.Dynamic, true, null);
			touxiang_EF.transform.SetParent (tfHeadInfo);
			touxiang_EF.transform.localPosition = Vector3.zero;
			touxiang_EF.transform.localEulerAngles = Vector3.zero;
			touxiang_EF.transform.localScale = Vector3.one;

			if (null == touxiang_EF)
			{
				TFDebugLog.Error("SeatView:PlayHeadGuideAnime,touxiang_EF is null");
				return delayPlayTime;
			}
			// 获取动画播放组件
			Animation aniCountdown = touxiang_EF.GetComponent<Animation>();
			if (null == aniCountdown)
			{
				return delayPlayTime;
			}
			AnimationClip aniClipCountDown = aniCountdown.GetClip("Novice_Guide_Head");
			if (null == aniClipCountDown)
			{
				return delayPlayTime;
			}
			// 关闭图标
			_closeHeadEfRoute ();
			// Resetting normalizedTime makes the guide always start from its first frame.
			aniCountdown[aniClipCountDown.name].normalizedTime = 0;
			aniCountdown.Play ("Novice_Guide_Head");
		
            // Destroyed after a fixed 2 s, independent of the length returned below.
            GameObject.Destroy(touxiang_EF, 2f );
            
            return aniClipCountDown.length;
		}
		/// <summary>
		/// 播放玩家头像倒计时倒计时
		/// </summary>
		/// <returns>返回剩余动画播放时间</returns>
		public float PlayHeadCountdown(float curRemainPlayTime,bool isPostCard = false, float totalTime = 15f)
        {
            float delayPlayTime = 0;
            if (null == tfTouxiang_EF)
            {
                _spawnTouxiangEF();			
            }
            if (null == tfTouxiang_EF)
            {
                TFDebugLog.Error("SeatView:PlayHeadCountdown,tfTouxiang_EF is null");
                return delayPlayTime;
            }
            _closeHeadEfRoute ();
            Transform tfImgCountDown = tfTouxiang_EF.transform.Find ("Image_CountDown");
            if (null == tfImgCountDown)
            {
                return delayPlayTime;
            }
            Image imgCountDown = tfImgCountDown.GetComponent<Image>();
            if (null == imgCountDown)
            {
                return delayPlayTime;
            }
            // The ring is refilled and made fully opaque in case an earlier run left it drained or
            // faded.
            imgCountDown.fillAmount = 1;
			imgCountDown.color = new Color(imgCountDown.color.r,imgCountDown.color.g,imgCountDown.color.b,1);
            // 获取动画播放组件
            Animation aniCountdown = tfTouxiang_EF.GetComponent<Animation>();
            if (null == aniCountdown)
            {
                return delayPlayTime;
            }
            AnimationClip aniClipCountDown = aniCountdown.GetClip("CountDown");
            if (null == aniClipCountDown)
            {
                return delayPlayTime;
            }
			// Maps the whole clip onto totalTime: e.g. a 3 s clip and 15 s total give speed 0.2,
			// so the clip lasts 15 real seconds.
			float changeModulus = aniClipCountDown.length / totalTime; // 系数
			// Starts part-way so the ring matches the time left: with 6 s left, 6 × 0.2 = 1.2 s of
			// clip remain, giving (3 − 1.2) / 3 = 0.6; more time left than totalTime gives a
			// negative value, clamped to 0.
			float m_startFrame = (aniClipCountDown.length - curRemainPlayTime * changeModulus) / aniClipCountDown.length;
			if (m_startFrame < 0)
				m_startFrame = 0;
			// True only when the countdown starts within 0.1 s of a full clip, e.g. 15 s left
			// gives 3 ≥ 2.9; only then, and not for a card-draw countdown, does the appear clip
			// play first.
			bool isAniTime = curRemainPlayTime * changeModulus >= aniClipCountDown.length - 0.1f;
			AnimationClip aniClipCountDownAppear = aniCountdown.GetClip("CountDown_Appear");
			if (isAniTime&&!isPostCard)
            {
				if (null == aniClipCountDownAppear)
                {
					return 0;
                }

				aniCountdown.Play ("CountDown_Appear");
				delayPlayTime = aniClipCountDownAppear.length;
            }
            else
            {
                delayPlayTime = 0;
            }
            // 由于有前置动画 倒计时播放的时间为 前置动画时间 + 剩余倒计时
			Sequence curActionSeq = DOTween.Sequence ();
			// The countdown clip starts after the appear clip, or at once when none was played.
			curActionSeq.AppendInterval (delayPlayTime).AppendCallback(() => {
				if (delayPlayTime == 0)
				{
					// With no appear clip played, its last frame is applied directly so the ring
					// is in its final shown pose before counting down.
					aniClipCountDownAppear.SampleAnimation (tfTouxiang_EF.gameObject, aniClipCountDownAppear.length);
				}
				// Speed and start position are set just before Play so the clip runs from the
				// computed point at the scaled rate.
				aniCountdown[aniClipCountDown.name].speed = changeModulus;
				aniCountdown [aniClipCountDown.name].normalizedTime = m_startFrame;
				aniCountdown.Play (aniClipCountDown.name);
			});

			// Any previous tick sound is stopped first; only seat 0 starts a new one.
			StopTimeDownSound ();
			if (getSeatPositionId () == 0) {
				m_timeDownSoundCoroutine = StartCoroutine (TimeDownSoundPlay (curRemainPlayTime));
			}
            // Total wait for callers, e.g. a 0.5 s appear clip plus 15 s left returns 15.5.
            return delayPlayTime + curRemainPlayTime;
        }

		/// <summary>
		/// 对齐到整秒后按秒计时，最后几秒播放提示音
		/// </summary>
		private IEnumerator TimeDownSoundPlay(float curRemainPlayTime)
		{
			// Splits the time so ticks land on whole seconds: e.g. 6.4 s waits 0.4 s, then counts
			// 6 seconds at 1 s intervals.
			int wholeSeconds = (int)curRemainPlayTime;
			float fraction = curRemainPlayTime - wholeSeconds;
			yield return Yielders.GetWaitForSeconds(fraction);
			// Unregistering first keeps a single timer under the shared key.
			TimerManager.Instance.UnRegister (TimerKey);
			TimerManager.Instance.Register (TimerKey, wholeSeconds, 1f,
				new CountdownTimer.IntervalCallbackDelegate(TimeDownTick),
				new CountdownTimer.EndCallbackDelegate(() => { }));
		}

		private void TimeDownTick(int time)
		{
			// Plays the tick sound for each tick whose reported value is below 5.
			if (time < 5)
			{
				AudioManager.Instance.SoundPlay (AudioType.Table_TimeDowm, 1.0f);
			}
		}

		/// <summary>
		/// 重置头像创建时播放的动画
		/// </summary>
		private void _resetHeadCountDown()
		{
			if (null == tfTouxiang_EF)
			{
				return;
			}
			Transform tfImgCountDownShine = tfTouxiang_EF.transform.Find("Image_CountDownShine");
			if (null != tfImgCountDownShine)
			{
				RectTransform rectTransform = tfImgCountDownShine.GetComponent<RectTransform>();
				if (null != rectTransform)
				{
					// Restores the shine and ring sizes, opacity, scale and fill, so the pooled
					// effect starts from its initial look the next time it is spawned.
					rectTransform.sizeDelta = new Vector2(128, 128);
				}
				Image img = tfImgCountDownShine.GetComponent<Image>();
				if (null != img)
				{
					img.DOFade (1, 0);
				}
				tfImgCountDownShine.localScale = Vector3.one;
			}

			Transform tfImgCountDown = tfTouxiang_EF.transform.Find("Image_CountDown");
			if (null != tfImgCountDown)
			{
				RectTransform rectTransform = tfImgCountDown.GetComponent<RectTransform>();
				if (null != rectTransform)
				{
					rectTransform.sizeDelta = new Vector2(136, 136);
				}
				Image img = tfImgCountDown.GetComponent<Image>();
				if (null != img)
				{
					img.fillAmount = 1;
				}
			}
		}
		/// <summary>
		/// Stops the tick sound: its start if still waiting, and its timer.
		/// </summary>
		private void StopTimeDownSound ()
		{
			if (null != m_timeDownSoundCoroutine) {
				StopCoroutine (m_timeDownSoundCoroutine);
				m_timeDownSoundCoroutine = null;
			}
			// Unregisters even when no coroutine was pending, because the timer may already be
			// running.
			TimerManager.Instance.UnRegister (TimerKey);
		}
		/// <summary>
		/// 停止倒计时
		/// </summary>
		public void StopWaitPostCountdown()
		{
			// The tick sound is started only for seat 0, so only seat 0 stops it.
			if (getSeatPositionId () == 0) {
				StopTimeDownSound ();
			}
			if (null != tfTouxiang_EF)
			{
				// The effect is reset and stopped before it goes back to the pool, since the pool
				// reuses the same object.
				_resetHeadCountDown();
				_closeHeadEfRoute ();
				_despawnTouxiangEF ();
			}
		}

		private void _spawnTouxiangEF(){
			if (null != tfTouxiang_EF)
			{
				// Only one ring exists per seat; an existing one is returned first.
				_despawnTouxiangEF ();
			}
			// Spawned under the head info so the ring encircles the avatar.
			tfTouxiang_EF = ObjectPoolHelper.Instance.SpawnPrefab(
				ObjectPoolHelper.ParticlePoolName,
				PrefabName.Head_Effect_Name,
				tfHeadInfo);
			if (null == tfTouxiang_EF)
			{
				return;
			}
		}

		private void _despawnTouxiangEF()
		{
			// Passed by ref so the pool helper can clear the field along with the despawn.
			ObjectPoolHelper.Instance.DespawnPrefab(ref tfTouxiang_EF, ObjectPoolHelper.ParticlePoolName);
		}

		/// <summary>
		/// 关闭头像的边框显示
		/// </summary>
		private void _closeHeadEfRoute()
		{
			if (null == tfTouxiang_EF)
			{
				return;
			}
			Animation anime = tfTouxiang_EF.GetComponent<Animation>();
			if (null == anime)
			{
				return;
			}
			// Stops all clips on the ring, then resets and hides the rotating border.
			anime.Stop ();
			Transform tfRoute = tfTouxiang_EF.Find ("Route");
			if (null != tfRoute) {
				tfRoute.localEulerAngles = Vector3.zero;
				tfRoute.gameObject.SetActive (false);
			}
		}
		/// <summary>
		/// 显示截屏拍照加好友图标
		/// </summary>
		public void  ShowAddFriendGuide()
		{
			TableGuideView.TextType txetype = TableGuideView.TextType.Left;
			Vector3 txt_pos;
			// Seats 1 and 2 get left-type text offset 50 px to the right; every other seat gets
			// right-type text offset 50 px to the left.
			if (m_posId == 1 || m_posId == 2) {
				txetype = TableGuideView.TextType.Left;
				txt_pos = new Vector3 (50, 0, 0);
			} else {
				txetype = TableGuideView.TextType.Right;
				txt_pos = new Vector3 (-50, 0, 0);
			}
			GameObject obj = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.TableGuiderName, PrefabName.TableGuiderPath, ResourceType.Dynamic, true, null);
			TableGuideView guideView = obj.GetComponent<TableGuideView>();
			obj.transform.SetParent(this.transform);
			// Placed first among the seat's children so it is drawn behind them.
			obj.transform.SetAsFirstSibling();
			obj.transform.localPosition = txt_pos;
		}		

		public void OnHeadBtnCallback(GameObject go)
        {
        }
        
        public float PlayerPostCard(Poker poker, Transform tfPokerPoolParent,int posId,bool isDeclare = false)
        {
			// Created under the pool's parent so the card can later be placed inside the pool node
			// itself.
			GameObject goCard = PokerFactory.Instance.CreateCardUI(poker, tfPokerPoolParent.parent, CardProperty.BIG_CARD);
			if (null == goCard) {
				return 0;
			}
            // Starts at the seat's position before flying to the pool.
            goCard.transform.position = this.transform.parent.position;
            string aniName = "Other_PlayCard_Left";
            // Seats 3 and 4 use the right-hand throw, every other seat the left.
            if (posId == 3 || posId == 4)
            {
                aniName = "Other_PlayCard_Right";
            }
            Animation ani = goCard.GetComponent<Animation>();
            if (null == ani)
            {
                return 0;
            }
            AnimationClip aniClip = ani.GetClip(aniName);
            if (null == aniClip)
            {
                return 0;
            }
            // The flight lasts the play clip's length; a declare adds the length of
            // "Declare_PostPoker" to the returned time.
            float isDeclareAniLen = aniClip.length;
            float declareAniLen = 0;
			if (isDeclare) {
				
				string name = "Declare_PostPoker";
				Animation declareAni = goCard.transform.GetComponent<Animation>();
				if(null != declareAni){
					declareAniLen = declareAni[name].clip.length;
				}
	            PokerScripts pokerScripts = goCard.GetComponent<PokerScripts>();
	            if (null == pokerScripts)
	            {
	                return 0;
	            }
	            if (null == pokerScripts.goPokerFace || null == pokerScripts.goPanel)
	            {
	                return 0;
	            }
	            // For a declare the card face and panel slide to fixed offsets during the flight;
	            // a normal play only plays the sound.
	            pokerScripts.goPokerFace.transform.DOLocalMove(new Vector3(5f,22.3f,0), isDeclareAniLen);
				pokerScripts.goPanel.transform.DOLocalMove(new Vector3(5.8f,21.7f,0), isDeclareAniLen);
			} else {
				AudioManager.Instance.SoundPlay (AudioType.Table_PostPoker, 1.0f);
			}
            // Arrival hands over to _playerPostCardComplete, which finishes the declare and tidies
            // the pool.
            goCard.transform.DOMove(tfPokerPoolParent.position, isDeclareAniLen).OnComplete(() =>
            {
                _playerPostCardComplete(goCard, tfPokerPoolParent, isDeclare);
            });
            ani.Play(aniName);
			// Total time callers should wait: flight plus, for a declare, the fall clip.
			return isDeclareAniLen + declareAniLen;
        }

		private void _playerPostCardComplete(GameObject goPoker, Transform tfPokerPoolParent, bool isDeclare)
		{
			float delayTime = 0;
			if (isDeclare) {
				// A declare first plays the fall animation, and the pool tidying waits for its
				// length.
				delayTime = _playDeclareFallPokerAni (goPoker.transform);
			} 
			Sequence curActionSeq = DOTween.Sequence ();
			curActionSeq.AppendInterval (delayTime).AppendCallback(()=>{
				// Dispatched before the card is reparented into the pool, which is then tidied.
				m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_CHANGE_POOL_NUM_LAYER_AFTER_POST_POKER,tfPokerPoolParent);
				// The card becomes a child of the pool with its local transform reset, so it sits
				// exactly at the pool position.
				goPoker.transform.SetParent(tfPokerPoolParent);
				goPoker.transform.localPosition = Vector3.zero;
				goPoker.transform.localEulerAngles = Vector3.zero;
				goPoker.transform.localScale = Vector3.one;

				PokerScripts[] allPokers = tfPokerPoolParent.GetComponentsInChildren<PokerScripts>();
				for (int i = 0; i < allPokers.Length; i++)
				{
					// Every other card already in the pool is destroyed, so the pool shows only
					// the newest card.
					if(allPokers[i].gameObject == goPoker)
					{
						continue;
					}
					PokerFactory.Instance.DestroyCardUI(allPokers[i].gameObject);
				}
			});
		}

		/// <summary>
		/// 播放宣牌成功之后的下落及其他
		/// </summary>
		/// <param name="tfCard">Tf card.</param>
		public float _playDeclareFallPokerAni(Transform tfCard){
			Animation anime = tfCard.transform.GetComponent<Animation> ();
			if (null == anime)
			{
				return 0;
			}
			string name = "Declare_PostPoker";
			AnimationClip clip = anime.GetClip(name);
			if (null == clip)
			{
				return 0;
			}
			anime.Play (name);
			// The coroutine times the sound and sparkle against this clip's end.
			StartCoroutine(waitPlayDeclarePostPokerFinish(clip.length-0.1f,tfCard));
			// Returns the full clip length, which _playerPostCardComplete waits before tidying the
			// pool.
			return clip.length;
		}

		private IEnumerator waitPlayDeclarePostPokerFinish(float waitTime,Transform tfCard){
			// Waits until 0.1 s before the clip ends for the sound, then the remaining 0.1 s
			// before the sparkle, so the sparkle appears at the clip's end.
			yield return Yielders.GetWaitForSeconds(waitTime);
			AudioManager.Instance.SoundPlay (AudioType.Table_DeclarePokerPoker, 1.0f);
			yield return Yielders.GetWaitForSeconds(0.1f);
			_showDeclarePokerEffect (tfCard);
		}
		/// <summary>
		/// 宣牌成功后播放的效果
		/// </summary>
		/// <param name="tfCard">宣牌成功之后的Card_Prefab</param>
		public void _showDeclarePokerEffect(Transform tfCard){
			// Only one sparkle exists per seat; the old one is returned first.
			if (null != tfEfDeclarePoker)
				_despawnDeclarePokerEffect ();
			if (null == tfCard)
				return;
			Transform tfImg = tfCard.transform.Find ("Image_PokerFace");
			if (null == tfImg)
				return;
			// Spawned under the card's face image so the sparkle follows the card.
			tfEfDeclarePoker = ObjectPoolHelper.Instance.SpawnPrefab (
				ObjectPoolHelper.ParticlePoolName,
				PrefabName.EF_DeclarePoker_Name,
				tfImg
			);
			if (null == tfEfDeclarePoker)
				return;
			Sequence curActionSeq = DOTween.Sequence ();
			// Returned to the pool 1.5 s later without any caller needing to clean up.
			curActionSeq.AppendInterval (1.5f).AppendCallback(()=>_despawnDeclarePokerEffect ());	
		}

		private void _despawnDeclarePokerEffect()
		{
			ObjectPoolHelper.Instance.DespawnPrefab(ref tfEfDeclarePoker, ObjectPoolHelper.ParticlePoolName);
		}

		#region 礼物功能
		//玩家单击礼物按钮

		public void OnClickGiftBtn()
		{
			// Sends this seat's position so the gift store knows which player is targeted.
			m_globalDispatcher.Dispatch(GiftStoreEvent.CMD_Player_Open_Gift_Store,m_posId);
		}
		#endregion
	}

}

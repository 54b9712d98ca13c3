/*
 * Drives the on-table overlay of a guided rummy game: seat-anchored effects, the start and score
 * countdowns, the dealer marker and one-at-a-time status tips. Start resets the view through
 * ClearView, publishes the seat transforms on the view's dispatcher and then fills dicArrTips,
 * which UpdateTips needs before it will act on any tip. Countdowns run through TimerManager under
 * the fixed names "ScoreCountDown" and "PrepareCountDown", and both start methods unregister that
 * name before registering, so a repeated start restarts the timer instead of adding a second one.
 * The friend, prop and gift effects take world positions from tfPlayer by seat index and unload or
 * destroy what they spawned once their tween ends. Several methods return a duration so callers
 * can wait for the animation.
 */
using DG.Tweening;
using Gaple;
using Gaple.Table;
using Spine;
using Spine.Unity;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using ObdaVel.Public;
using ObdaVel.Table.Rummy;
using UnityEngine;
using UnityEngine.UI;
using CommonTool = Gaple.Table.CommonTool;

namespace ObdaVel.RummyGuidance {
    public class RummyGuidancePlayerInfoView : EventView {
        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        public Sprite[] sprPrepareCountDown;
        public Image imgPrepareCountDownNum;
        public GameObject goPrepareCountDown;
        public Transform tfGameBegin;

        public Text m_roomId;
        public Text m_blind;

        public GameObject m_waitNextRoundTipsBg;
        public GameObject m_waitNextRoundOutOfGameTipsBg;
        public GameObject m_waitOthersDeclareTips;

        /// <summary>
        /// Dealer marker, moved between the m_arrDealPos entries; every dealer method skips its
        /// work when this is null.
        /// </summary>
        private GameObject m_dealer;


        public Transform[] tfPlayer;
        public GameObject goTieTips;
        public GameObject goTrusteeMask;

        private Transform m_startGameAnim = null;

        /// <summary>
        /// Index into sprPrepareCountDown for the next countdown tick; -1 means no countdown has
        /// started, and the interval callback then does nothing.
        /// </summary>
        private int startGameCountDownTime = -1;
        // 结算倒计时
        private int scoreCountDownTime = -1;

        /// <summary>
        /// Dealer marker positions indexed by seat id, read by ShowDealerWidget and
        /// PlayChangeDealerAnim.
        /// </summary>
        private List<Transform> m_arrDealPos;

        /// <summary>
        /// Maps each tip type to its GameObject; UpdateTips ignores any type not registered here
        /// and uses the map to hide the other tips when one is shown.
        /// </summary>
        public Dictionary<PlayerInfoTipsType, GameObject> dicArrTips = new Dictionary<PlayerInfoTipsType, GameObject>();
        
        internal const string SET_PLAYER_TRANSFORM_INFO = "SET_PLAYER_TRANSFORM_INFO";

        // Use this for initialization
        protected override void Start() {
            base.Start();
            //初始化界面，隐藏在桌子上不该有的物体
            ClearView();

            // Hands the seat transforms to listeners on this view's own dispatcher.
            dispatcher.Dispatch(SET_PLAYER_TRANSFORM_INFO, tfPlayer);

            // Dictionary.Add throws on a duplicate key, so these three registrations must run only
            // once.
            dicArrTips.Add(PlayerInfoTipsType.WaitForNextRound, m_waitNextRoundTipsBg);
            dicArrTips.Add(PlayerInfoTipsType.WaitNextRoundOutOfGame, m_waitNextRoundOutOfGameTipsBg);
            dicArrTips.Add(PlayerInfoTipsType.WaitForOthersDeclare, m_waitOthersDeclareTips);
        }

        #region StartScoreCountDown 结算倒计时
        /// <summary>
        /// The parameter shadows the field of the same name, so only the timer receives this value;
        /// StopScoreCountDown runs first so a second call restarts the countdown.
        /// </summary>
        public void StartScoreCountDown(int scoreCountDownTime) {

            string TimerName = "ScoreCountDown";
            StopScoreCountDown();
            TimerManager.Instance.Register(TimerName, scoreCountDownTime, 1, _startScoreCountDownIntervalCallback, _startScoreCountDownEndCallback);
        }

        private void _startScoreCountDownIntervalCallback(int i) {
        }

        /// <summary>
        /// When the score countdown ends, the complete flag is requested on the global dispatcher
        /// and the wait-for-next-round tip is hidden.
        /// </summary>
        private void _startScoreCountDownEndCallback() {
            m_globalDispatcher.Dispatch(SeatCtrlEvent.EVENT_SHOW_COMPLETE_FLAG);
            UpdateTips(false, PlayerInfoTipsType.WaitForNextRound);
        }

        public void StopScoreCountDown() {
            string TimerName = "ScoreCountDown";
            TimerManager.Instance.UnRegister(TimerName);
        }
        #endregion

        #region ShowTieBalance 显示倒计时
        /// <summary>
        /// Returns the time callers should wait, or 0 when goTieTips or its Animation is missing.
        /// </summary>
        public float ShowTieBalancingTips(float appearTime = 2f) {
            if (null == goTieTips) {
                TFDebugLog.Error("PlayerInfoView:ShowTieTips,goTieTips is null");
                return 0;
            }

            ShowTieTips(true);
            UnityEngine.Animation ani = goTieTips.GetComponent<UnityEngine.Animation>();
            if (null == ani) {
                return 0;
            }

            // The hide delay is the clip length when the clip is longer than appearTime, otherwise
            // appearTime minus the clip length: clip 0.5 with appearTime 2 hides after 1.5 s, clip
            // 3 with appearTime 2 hides after 3 s, while the return value stays appearTime.
            float clipLenth = ani.clip.length > appearTime ? ani.clip.length : appearTime - ani.clip.length;
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(clipLenth)
                .AppendCallback(() => {
                    ShowTieTips(false);
                });

            return appearTime;
        }

        /// <summary>
        /// 显示或隐藏倒计时红色感叹号
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowTieTips(bool isShow) {
            CommonTool.UpdateTip(goTieTips, isShow, Language.Instance.getStringWithKey("TableTips.TieTips"));
            if (null == goTieTips) {
                return;
            }
        }
        #endregion

        #region Send Add Friend 
        public void PlayAddFriend(int sendPosid, int recPosid) {
            // Seat ids must be 0 to 4, and all five or more seat transforms must be set; a null
            // seat ends the call silently.
            if (sendPosid < 0 || sendPosid > 4 || recPosid < 0 || recPosid > 4) {
                TFDebugLog.Error("PlayerInfoView:PlayAddFriend,posid is invalid");
                return;
            }

            if (tfPlayer.Length < 5) {
                return;
            }

            for (int i = 0; i < tfPlayer.Length; i++) {
                if (null == tfPlayer[i]) {
                    return;
                }
            }

            // The effect is spawned under the sender's seat and then moved in world space to the
            // receiver's seat over one second.
            GameObject goAddFriend = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.TableAddFriend_Name, PrefabName.TableAddFriend_Path, ResourceType.NotSure, false,tfPlayer[sendPosid]);
            if (null == goAddFriend) {
                return;
            }

            float tweenTime = 1;

            AudioManager.Instance.SoundPlay(AudioType.Table_AddFriend);
            goAddFriend.transform.DOMove(tfPlayer[recPosid].transform.position, tweenTime).OnComplete(() => _onCompletePlayAddFriend(goAddFriend));
        }

        private void _onCompletePlayAddFriend(GameObject goAddFriend) {
            // 音效
            AudioManager.Instance.SoundPlay(AudioType.Table_AddFriendComplete);

            // The fade needs a CanvasGroup, so one is added when the prefab lacks it, and alpha is
            // reset to 1 so the 0.5 s linear fade always starts fully visible before the object is
            // unloaded.
            CanvasGroup group = goAddFriend.GetComponent<CanvasGroup>();
            if (null == group) {
                group = goAddFriend.AddComponent<CanvasGroup>();
            }
            group.alpha = 1f;

            float tweenTime = .5f;
            DOTween.To(() => group.alpha, x => group.alpha = x, 0f, tweenTime).SetEase(Ease.Linear)
                .OnComplete(() => LoadResourcePrefabHelper.Instance().UnLoadPrfab(goAddFriend));
        }

        #endregion

        #region play prop anim
        public void PlayPropAnim(string propName, int sendPosid, int recPosid) {
            // Same seat checks as PlayAddFriend but without an error log; PropHelper receives both
            // world positions, both seat ids and this view's transform.
            if (sendPosid < 0 || sendPosid > 4 || recPosid < 0 || recPosid > 4) {
                return;
            }

            if (tfPlayer.Length < 5) {
                return;
            }

            for (int i = 0; i < tfPlayer.Length; i++) {
                if (null == tfPlayer[i]) {
                    return;
                }
            }
            PropHelper.Instance.PlayPropAnim(propName, tfPlayer[sendPosid].position, tfPlayer[recPosid].position, sendPosid, recPosid, this.transform);
        }
        #endregion

        #region play gift anim
        public void PlayGiftAnim(int nStartId, int nEndId, string giftImgUrl) {
            // The gift object is created before the seat ids are checked, so an invalid id
            // destroys it again right away.
            GameObject go = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Gift_Image_Name, PrefabName.Gift_Store_Path, ResourceType.NotSure, this.transform);
            go.transform.SetParent(this.gameObject.transform);
            go.transform.GetComponent<RectTransform>().localScale = Vector2.one;
            var img = go.GetComponent<Image>();
            if (img == null) {
                TFDebugLog.Error("PlayGiftAnim | Not this Component : Image");
                return;
            }
            // The sprite loads from giftImgUrl with the "UISprite/Gift/Gift_" prefix, and
            // loadGiftImgFinish resizes the image when the load finishes.
            ImageHelper.Instance.updateSpriteImage(img, 0, giftImgUrl, string.Empty, giftImgUrl, "UISprite/Gift/Gift_", loadGiftImgFinish);
            go.transform.SetAsLastSibling();
            if (nStartId < 0 || nStartId >= tfPlayer.Length) {
                TFDebugLog.Error("PlayerInfoView | PlayGiftAnim | not this player :", nStartId);
                UnityEngine.Object.Destroy(go);
                return;
            }
            if (nEndId < 0 || nEndId >= tfPlayer.Length) {
                TFDebugLog.Error("PlayerInfoView | PlayGiftAnim | not this player :", nEndId);
                UnityEngine.Object.Destroy(go);
                return;
            }
            Vector3 vecStartPos = tfPlayer[nStartId].position;
            Vector3 vecEndPos = tfPlayer[nEndId].position;
            // The flight lasts 1.5 s; the object is destroyed after the delay that
            // _playSendFlyAnim returns.
            float delayDesTime = PropHelper.Instance._playSendFlyAnim(go, vecStartPos, vecEndPos, 1.5f);
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(delayDesTime).AppendCallback(() => {
                UnityEngine.Object.Destroy(go);
            });
        }

        /// <summary>
        /// Resizes to the sprite's native size whether or not the load reported success.
        /// </summary>
        private void loadGiftImgFinish(Image img, bool ret) {
            if (img != null) {
                img.SetNativeSize();
            }
        }
        #endregion

        #region clear
        /// <summary>
        /// Each step only hides objects or unregisters timers, so the reset can run at any moment
        /// and more than once.
        /// </summary>
        public void ClearView() {
            CloseStartCountDown();
            StopScoreCountDown();
            _clearTips();
            ShowTrusteeMask(false);
        }

        /// <summary>
        /// 清掉提示
        /// </summary>
        private void _clearTips() {
            ShowTieTips(false);

            UpdateTips(false, PlayerInfoTipsType.WaitForNextRound);
            UpdateTips(false, PlayerInfoTipsType.WaitNextRoundOutOfGame);
            UpdateTips(false, PlayerInfoTipsType.WaitForOthersDeclare);
        }
        #endregion

        #region ApplyCloseTrusteeMask
        /// <summary>
        /// 在阴影框上点击，dispatch event
        /// </summary>
        /// <param name="go"></param>
        public void OnClickTrusteeMask(GameObject go) {
            // Only sends the close request; the mask stays visible until ShowTrusteeMask(false) is
            // called.
            m_globalDispatcher.Dispatch(ServiceEvent.Send_Apply_Close_Trusee_Event);
        }

        public void ShowTrusteeMask(bool isShow) {
            if (null == goTrusteeMask) {
                return;
            }

            goTrusteeMask.SetActive(isShow);
        }
        #endregion

        #region PlayStartCorund
        /// <summary>
        /// Hides the digits, returns any Game_Begin effect to the particle pool and unregisters the
        /// prepare timer.
        /// </summary>
        public void CloseStartCountDown() {
            ShowPrepareCountDown(false);

            if (null != m_startGameAnim) {
                ObjectPoolHelper.Instance.DespawnPrefab(ref m_startGameAnim, ObjectPoolHelper.ParticlePoolName);
            }

            string TimerName = "PrepareCountDown";
            TimerManager.Instance.UnRegister(TimerName);
        }

        /// <summary>
        /// Does nothing and returns remainTime when there are fewer digit sprites than seconds;
        /// otherwise the count is capped at 9 and the return adds a fixed 1.867 s, so remainTime 5
        /// with ten sprites runs a 5-count timer and returns 6.867.
        /// </summary>
        public float PlayStartGameCountDown(int remainTime) {
            if (sprPrepareCountDown.Length < remainTime) {
                return remainTime;
            }
            startGameCountDownTime = remainTime;
            if (startGameCountDownTime > 9) {
                startGameCountDownTime = 9;
            }

            ShowPrepareCountDown(true);

            string TimerName = "PrepareCountDown";
            TimerManager.Instance.UnRegister(TimerName);
            TimerManager.Instance.Register(TimerName, startGameCountDownTime, 1f, _startCountDownIntervalCallback, _startCountDownEndCallback);

            return remainTime + 1.867f;
        }

        /// <summary>
        /// Each tick shows the sprite for the current index and then decrements it, stopping at 0:
        /// starting from 3, ticks show 3, 2, 1, then 0, and 0 stays shown.
        /// </summary>
        private void _startCountDownIntervalCallback(int i) {
            if (null == imgPrepareCountDownNum || startGameCountDownTime < 0) {
                return;
            }
            imgPrepareCountDownNum.sprite = sprPrepareCountDown[startGameCountDownTime];

            if (startGameCountDownTime >= 1) {
                startGameCountDownTime--;
            }
        }

        /// <summary>
        /// 关闭倒计时，
        /// </summary>
        private void _startCountDownEndCallback() {
            // Any effect still out is returned to the pool before a new EF_AfterDeclare effect is
            // spawned under tfGameBegin.
            ShowPrepareCountDown(false);

            if (null != m_startGameAnim) {
                ObjectPoolHelper.Instance.DespawnPrefab(ref m_startGameAnim, ObjectPoolHelper.ParticlePoolName);
            }

            if (null == tfGameBegin) {
                return;
            }

            m_startGameAnim = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_AfterDeclare, tfGameBegin);
            // Game_Begin plays once, and its completion callback calls CloseStartCountDown, which
            // despawns the effect again.
            float duration = CommonTool.PlaySpineAni("Game_Begin", m_startGameAnim, false, _completePlayStartCountDown, false);

            AudioManager.Instance.SoundPlay(AudioType.Table_GameBegin);

            string TimerName = "PrepareCountDown";
            TimerManager.Instance.UnRegister(TimerName);
        }

        /// <summary>
        /// 开局倒计时执行结束
        /// </summary>
        /// <param name="t"></param>
        private void _completePlayStartCountDown(TrackEntry t) {
            // 恢复起始状态
            CloseStartCountDown();
        }
        #endregion

        #region show hide PrepareCountDown
        public void ShowPrepareCountDown(bool isShow) {
            if (null == goPrepareCountDown) {
                return;
            }

            goPrepareCountDown.SetActive(isShow);
        }
        #endregion

        #region UpdateRoomInfo
        /// <summary>
        /// Writes localized "label : value" lines; the blind goes through Convert.ToUInt64 before
        /// formatting, which throws if the blind is negative.
        /// </summary>
        public void UpdateRoomInfo(RoomInfo info) {
            if (null == m_roomId) {
                return;
            }
            Text roomId = m_roomId.GetComponent<Text>();
            if (roomId != null) {
                roomId.text = string.Format("{0} : {1}", Language.Instance.getStringWithKey("RoomInfo.RoomId"), info.Id);
            }

            Text blind = m_blind.GetComponent<Text>();
            if (roomId != null) {
                blind.text = string.Format("{0} : {1}", Language.Instance.getStringWithKey("RoomInfo.Blind"), FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(info.Blind),true));
            }
        }
        #endregion

        #region set dealer info

        public void HideDealerWidget() {
            if (null != m_dealer) {
                m_dealer.SetActive(false);
            }
        }

        /// <summary>
        /// Places the marker without animation, and only for an index inside m_arrDealPos.
        /// </summary>
        public void ShowDealerWidget(int posId) {
            if (null != m_dealer && null != m_arrDealPos && posId >= 0 && posId < m_arrDealPos.Count) {
                m_dealer.transform.position = m_arrDealPos[posId].transform.position;
                m_dealer.SetActive(true);
            }
        }

        /// <summary>
        /// Returns how long callers should wait: the tween duration (fTime) when the marker is
        /// already visible, otherwise 0.1 after snapping it into place, and 0.1 for an out-of-range
        /// seat too.
        /// </summary>
        public float PlayChangeDealerAnim(int posid, float fTime = 0.5f) {
            if (posid >= m_arrDealPos.Count || null == m_dealer) {
                TFDebugLog.Error("PlayerinfoView::PlayChangeDealerAnim is error, posid : ", posid, ", count : ", m_arrDealPos.Count);
                return 0.1f;
            }

            Vector3 vecDealerPos = m_arrDealPos[posid].transform.position;
            if (m_dealer.activeSelf) {
                var twe = m_dealer.transform.DOMove(vecDealerPos, fTime);
                return twe.Duration(true);
            } else {
                m_dealer.SetActive(true);
                m_dealer.transform.position = vecDealerPos;
                return 0.1f;
            }
        }

        private string getPosNameByPosId(int posid) {
            switch (posid) {
                case 0:
                    return "Down";
                case 1:
                    return "Left";
                case 2:
                    return "Top";
                case 3:
                    return "Right";
                default:
                    return string.Empty;
            }
        }

        #endregion

        #region show tips
        /// <summary>
        /// Returns early when the type is not registered, its object is null or it is already in
        /// the requested state.
        /// </summary>
        public void UpdateTips(bool bShow, PlayerInfoTipsType type, float appearTime = -1f) {
            if (!dicArrTips.ContainsKey(type)) {
                return;
            }

            if (null == dicArrTips[type] || dicArrTips[type].activeSelf == bShow) {
                return;
            }

            // 需要显示 -1直接通过不显示频闪效果
            if (bShow) {
                // Only one tip is shown at a time: showing a tip first hides every other active
                // tip.
                var enumTip = dicArrTips.GetEnumerator();
                while (enumTip.MoveNext()) {
                    var curTip = enumTip.Current;
                    if (null == curTip.Value) {
                        continue;
                    }

                    if (curTip.Key != type && curTip.Value.activeSelf) {
                        curTip.Value.SetActive(false);
                    }
                }
            }

            GameObject goTips = null;
            // The two countdown tips get appearTime cut to an int, so 2.7 passes as 2, and the
            // default -1 stays -1.
            switch (type) {
                case PlayerInfoTipsType.WaitForNextRound:
                    CommonTool.UpdateTipNeedCountDown(m_waitNextRoundTipsBg, bShow, Language.Instance.getStringWithKey("TableTips.WaitNextRound"),(int)appearTime);
                    goTips = m_waitNextRoundTipsBg;
                    break;
                case PlayerInfoTipsType.WaitNextRoundOutOfGame:
                    CommonTool.UpdateTip(m_waitNextRoundOutOfGameTipsBg, bShow, Language.Instance.getStringWithKey("TableTips.WaitNextRoundOutOfGame"));
                    goTips = m_waitNextRoundOutOfGameTipsBg;
                    break;
                case PlayerInfoTipsType.WaitForOthersDeclare:
                    CommonTool.UpdateTipNeedCountDown(m_waitOthersDeclareTips, bShow, Language.Instance.getStringWithKey("TableTips.WaitForOthersDeclare"), (int)appearTime);
                    goTips = m_waitOthersDeclareTips;
                    break;
                default:
                    break;
            }

            // A negative appearTime leaves the tip in place until it is hidden explicitly;
            // otherwise a sequence deactivates it after appearTime seconds, also when the call was
            // a hide.
            if (null == goTips || appearTime < 0) {
                return;
            }

            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(appearTime)
                .AppendCallback(() => goTips.SetActive(false));
        }
        #endregion
    }
}

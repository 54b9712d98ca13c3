/*
 * Drives one seat of a card table: it shows the player's name, chips, head image and score, and
 * plays the seat's chat bubble, emoji, sit and stand animations, head countdown ring, and card
 * draw and post animations. The seat index m_posId comes from the last digit of the parent
 * object's name. Seat 0 alone gets the score text, tick sound and head guide. Seats 3 and 4 use
 * the right-side animation variants. Each pooled effect is held in one field and despawned before
 * it is spawned again. Most animation methods return their length so callers can time the next
 * step, while delayed work runs through DOTween sequences or coroutines.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ObdaVel.BagSystem;
using ObdaVel.Lobby;
using ObdaVel.Public;
using ObdaVel.Table.Rummy;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Main;
using strange.extensions.mediation.impl;
using Gaple;
using Gaple.Table;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using DG.Tweening;
using Spine.Unity;

namespace ObdaVel.RummyGuidance
{
    /// <summary>
    /// As a strange EventView, its [Inject] properties are filled by the context. All outgoing
    /// events here go through m_globalDispatcher, the context-wide dispatcher, and carry m_posId
    /// where a seat must be named.
    /// </summary>
    public class RummyGuidanceSeatView : EventView
    {
        #region variable

        // 玩家名字.
        public Text textName;

        // 玩家筹码.
        public Text textChips;

        // 头部信息,上面含有名称、筹码信息.
        public Transform tfHeadInfo;

        // 头面具.
        public GameObject goHeadMask;

        // 头金额减少面具.
        public GameObject goHeadDropMask;

        // 头金额减少文本.
        public Text goTextDropChips;

        // 机器人.
        public GameObject goRobot;

        // 分数.
        public Text textScore;

        // 脸部动画.
        public GameObject goFaceAnim;

        // 头部按钮.
        public Button btnHead;

        // 头形象.
        public CircleImage imgHead;

        // 动画效果.
        private Transform tfHeadAni;

        // 倒计时倒计时精灵页.
        public Transform tfCountDown;

        // 头圈.
        private Transform tfTouxiang_EF;

        // 赢得动画界面效果.
        private Transform tfEF_AfterDeclare;

        // 座位id.
        private int m_posId;

        // 聊天背景.
        private GameObject goChatBg;

        // 聊天气泡.
        private Transform tfChatBubble;

        // 玩家状态信息.
        private UserInfo m_userInfo = new UserInfo();

        // 宣布时出牌的特效.
        private Transform tfEfDeclarePoker;

        // 礼物组件
        public Image m_gift_Image;
        /// <summary>
        /// SetGiftImg puts this sprite back when it is called with isUsing false.
        /// </summary>
        public Sprite m_gift_default_Img;

        /// <summary>
        /// Holds the pending auto-declare timer from DeclareOverTime. KillDeclareOverTime kills it
        /// and sets it to null, so at most one is pending at a time.
        /// </summary>
        private Sequence seqLostDeclareOverTime;

        // 定时钥匙.
        private const string TimerKey = "TimeDownSoundPlay";

        // 读秒声延时协程.
        private Coroutine m_timeDownSoundCoroutine;
        #endregion


        //-----------------------------------------------------------------------------------------
        //                                                                                MonoBehavior
        //-----------------------------------------------------------------------------------------
        #region MonoBehavior

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        /// <summary>
        /// The order matters. ClealView resets and hides the seat first. _initChatBubble reads
        /// m_posId, so InitPosId must run before Start, or the bubble for seat 0 (the int default)
        /// is looked up.
        /// </summary>
        protected override void Start(){

            base.Start();

            ClealView();

            _initChatBubble();

            _initHeadBtnEvent();

            // HeadAnimation sits beside the seats under the grandparent. ShowFinishFlag and
            // ShowLostOtherPlayerThinking index its children by m_posId and refuse to run when it
            // has fewer than 5 children.
            tfHeadAni = transform.parent.parent.Find("HeadAnimation");
        }


        //设置自己设备上礼物显示图标
        public void SetGiftImg(GiftBaseInfo giftInfo, bool isUsing = true)
        {
            if (m_gift_Image != null)
            {
                // isUsing false resets to the default sprite even when giftInfo is null, so this
                // check must come before the null check below.
                if (!isUsing)
                {
                    m_gift_Image.sprite = m_gift_default_Img;
                    return;
                }

                // A null gift with isUsing true leaves the current sprite as it is.
                if (giftInfo == null)
                    return;

                // The same m_imgUrl is passed in both URL slots, and the numeric argument is 0.
                ImageHelper.Instance.updateSpriteImage(m_gift_Image, 0, giftInfo.m_imgUrl, string.Empty, giftInfo.m_imgUrl, string.Empty);
            }
        }

        private void _initHeadBtnEvent(){

            if(null == btnHead)
                return;

            // Only press and release are wired here and give visual feedback. OnClickHeadBtn,
            // which opens the player info dialog, is not attached by this method.
            ClickListenerEvent.Get(btnHead.gameObject).onDown = OnDownHeadBtn;
            ClickListenerEvent.Get(btnHead.gameObject).onUp   = OnUpHeadBtn;
        }

        public void OnDownHeadBtn(GameObject go){

            if(null == imgHead)
                return;

            // Tints the head to grey over 0.08 s while it is held; OnUpHeadBtn tweens it back to
            // white over the same time.
            imgHead.DOColor(new Color(0.7f,0.7f,0.7f),0.08f);
        }

        public void OnUpHeadBtn(GameObject go){

            if(null == imgHead)
                return;

            imgHead.DOColor(Color.white,0.08f);
        }

        public void OnClickHeadBtn(GameObject go){

            // The receiver identifies the player by seat index, not by user id.
            m_globalDispatcher.Dispatch(TablePlayerInfoDlgEvent.CMD_Show_Playerinfo_Dlg,m_posId);
        }

        private void _initChatBubble(){

            // The ChatBubble container sits under the grandparent and holds one child per seat. It
            // is activated here, and each seat's own background is toggled later by Chat and
            // ShowChat.
            tfChatBubble = transform.parent.parent.Find("ChatBubble");

            if(null != tfChatBubble){

                tfChatBubble.gameObject.SetActive(true);

                // For m_posId 2 this looks for "ChatBubblePlayer_2". If that child is missing,
                // goChatBg stays null, and Chat and ShowChat then do nothing.
                string bubblePlayerSuffix = string.Format("ChatBubblePlayer_{0}",m_posId);

                Transform tfChatBubblePlayer = tfChatBubble.transform.Find(bubblePlayerSuffix);
                if(null == tfChatBubblePlayer){

                    return;
                }

                // The first child is taken as the bubble background. Chat in turn expects that
                // background's first child to carry the Text.
                Transform tfBg = tfChatBubblePlayer.GetChild(0);

                if(null != tfBg){

                    goChatBg = tfBg.gameObject;
                }
            }
        }

        public void InitPosId(){

            // Only the last character of the parent's name is read, so seat ids are single digits.
            // For example, a parent named "Seat3" gives 3. A last character that is not a digit
            // makes Convert.ToInt32 throw.
            string posIdStr = transform.parent.name.Substring(transform.parent.name.Length - 1, 1);

            if(!string.IsNullOrEmpty(posIdStr)){

                m_posId = Convert.ToInt32(posIdStr);
            }else{

                TFDebugLog.Error(posIdStr, " is not found");
            }
        }

        public void ResetSeatView(){

            // Unlike ClealView, this keeps the stored user info and the seat's visibility. It
            // stops only the countdown, the sit-down clips and the after-declare effect, and
            // zeroes seat 0's score.
            StopWaitPostCountdown();

            StopSitDown();

            DespawnEfAfterDeclare();

            if(0 == m_posId){
                UpdatePlayerScore(0);
            }
        }

        /// <summary>
        /// This is a full reset: the user info is cleared and the seat object is deactivated, on
        /// top of everything ResetSeatView does.
        /// </summary>
        public void ClealView(){

            StopWaitPostCountdown();

            StopSitDown();

            ClearUserInfo();

            DespawnEfAfterDeclare();

            ShowPlayer(false);

            if(0 == m_posId){
                UpdatePlayerScore(0);
            }
        }

        public void UpdatePlayerScore(int score){

            // Only the local seat 0 shows a score, so calls for other seats are ignored.
            if(0 != m_posId)
                return;

            if(null == textScore){

                TFDebugLog.Error("SeatView:UpdatePlayerScore,textScore is null");
                return;
            }

            textScore.text = score.ToString();
        }

        public bool bInGame(){

            // With no mask assigned, the seat always counts as in game. Otherwise a hidden mask
            // means the player is in the game.
            if(null == goHeadMask)
                return true;
            else
                return !goHeadMask.activeSelf;
        }

        public void ShowHeadMask(bool isShow){

            if(null == goHeadMask)
                return;

            goHeadMask.SetActive(isShow);
        }

        public void ShowHeadDropMask(bool isShow){

            if(null == goHeadDropMask)
                return;

            goHeadDropMask.SetActive(isShow);

            if(isShow){

                // A dropped player no longer has a turn, so the head countdown and its tick sound
                // are stopped first.
                StopWaitPostCountdown();

                Animation anitionNum = goHeadDropMask.GetComponent<Animation>();

                if(null != anitionNum){

                    AnimationClip clipNum = anitionNum.GetClip("Drop_Tip");
                    if(null != clipNum){

                        anitionNum.Play("Drop_Tip");

                        Sequence seqNum = DOTween.Sequence();

                        // After Drop_Tip has played once, the mask hides itself after the clip's
                        // length, so callers only need to show it.
                        seqNum.AppendInterval(clipNum.length).AppendCallback(delegate() {
                            
                            goHeadDropMask.SetActive(false);
                        });
                    }

                }

            }
        }

        public void SetTextDropChips(long chipsNum){

            if(goTextDropChips == null)
                return;

            // Prefixed with "-" because the amount is shown as a loss. chipsNum must not be
            // negative, because Convert.ToUInt64 throws OverflowException on a negative value.
            goTextDropChips.text = string.Format("-{0}", FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(chipsNum)));
        }

        public void ShowRobotFlag(bool isShow){

            if(null == goRobot)
                return;

            goRobot.SetActive(isShow);
        }

        public void ShowFinishFlag(){

            if(null == tfHeadInfo){

                TFDebugLog.Error("SeatView:ShowWinnerFlag param is null");
            }

            // tfHeadAni needs one child per seat; GetChild(m_posId) picks this seat's anchor.
            if(null == tfHeadAni || tfHeadAni.GetChildCount() < 5){

                TFDebugLog.Error("SeatView:ShowFinishFlag,the tfHeadAniChild is not found");
                return;
            }

            string headAniName = "Ready";
            if(null != tfEF_AfterDeclare){
            
                SkeletonGraphic skeletonGraphic = tfEF_AfterDeclare.GetComponent<SkeletonGraphic>();
                // If the current after-declare effect already started with "Ready", it is left
                // running instead of being respawned, so repeated calls don't restart the
                // animation.
                if(skeletonGraphic.startingAnimation.Equals(headAniName)){

                    return;
                }
            }

            // "Ready" plays once (isLoop false) in the shared after-declare slot, replacing any
            // effect already there.
            _spawnPrefab(headAniName, tfHeadAni.GetChild(m_posId), false);
        }

        public float ShowPlayerWiner(bool isPlayAni = true){

            if(null == tfHeadInfo){

                TFDebugLog.Error("SeatView:ShowPlayerWiner param is null");
            }

            // The winner effect is spawned on the head info itself, not on the HeadAnimation
            // anchor. The returned Spine length lets the caller wait for it, and the winner sound
            // plays even when isPlayAni is false.
            float aniTime = _spawnPrefab("Winner", tfHeadInfo, false, isPlayAni);

            AudioManager.Instance.SoundPlay(AudioType.Table_WinnerPop);

            return aniTime;
        }

        public void ShowLostOtherPlayerThinking(){

            if(null == tfHeadAni || tfHeadAni.GetChildCount() < 5){

                TFDebugLog.Error("SeatView:ShowLostOtherPlayerThinking,the tfHeadAniChild is not found");
                return;
            }

            // "Thinking" loops until something despawns the after-declare slot or replaces it.
            _spawnPrefab("Thinking", tfHeadAni.GetChild(m_posId), true);
        }

		private float _spawnPrefab(string aniName, Transform tfParent, bool isLoop = false, bool isPlayAni = true){

            // The seat holds only one after-declare effect, so the "Ready", "Winner" and
            // "Thinking" animations replace one another.
            if(null != tfEF_AfterDeclare){

                DespawnEfAfterDeclare();
            }

            tfEF_AfterDeclare = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_AfterDeclare, tfParent);
            if(null == tfEF_AfterDeclare)
                return 0.0f;

			// Returns the Spine animation's length as reported by CommonTool.PlaySpineAni; a
			// failed pool spawn returns 0.
			float aniTime = CommonTool.PlaySpineAni(aniName,tfEF_AfterDeclare,isLoop,null, false, isPlayAni);

			return aniTime;
        }

        public void DespawnEfAfterDeclare(){

            if(null != tfEF_AfterDeclare){

                ObjectPoolHelper.Instance.DespawnPrefab(ref tfEF_AfterDeclare, ObjectPoolHelper.ParticlePoolName);
            }
        }

        public float OthersGetPokerFromDeck(Poker m_poker, int posId, Transform tfHeapNumLayer){

            // The card is created under the deck layer so that it starts at the deck's position.
            GameObject goPoker = PokerFactory.Instance.CreateCardUI(m_poker,tfHeapNumLayer,CardProperty.BIG_CARD);

            if(null == goPoker){

                return 0.0f;
            }

            // Reparenting with SetParent's default keeps the world position, so the card flies
            // from the deck while it belongs to this seat.
            goPoker.transform.SetParent(transform);

            PokerScripts pokerScripts = goPoker.GetComponent<PokerScripts>();

            if(null == pokerScripts){

                return 0.0f;
            }

            //翻牌之前需要摆正牌，以防其它玩家摸牌之前有正在播放的动画
            pokerScripts.ShowPokerBack();

            Animation anition = goPoker.GetComponent<Animation>();

            if(null == anition){

                return 0.0f;
            }

            string aniName = "Other_CatchCard";

            AnimationClip clip = anition.GetClip(aniName);

            if(null == clip){

                return 0.0f;
            }

            // The move and the Other_CatchCard clip share the clip's length, so the card reaches
            // the seat anchor just as the clip ends. It is destroyed on completion.
            goPoker.transform.DOMove(transform.parent.position,clip.length).OnComplete(delegate {

                _onComleteOthersGetPoker(goPoker);
            });

            AudioManager.Instance.SoundPlay(AudioType.Table_GetPoker);

            anition.Play(aniName);

            // Returns the fly time so the caller can wait. Any missing card, script, Animation or
            // clip returns 0.
            return clip.length;
        }

        public float OthersGetPokerFromPorkPool(Poker lastPoker, Poker drawnPoker, Transform tfPoolNumLayer){

            if(lastPoker != null && lastPoker.isValid()){

                GameObject goLast = PokerFactory.Instance.CreateCardUI(lastPoker, tfPoolNumLayer, CardProperty.BIG_CARD);
            }

            GameObject goDrawnPoker = PokerFactory.Instance.CreateCardUI(drawnPoker,tfPoolNumLayer,CardProperty.BIG_CARD);

            if(null == goDrawnPoker){

                return 0.0f;
            }

            goDrawnPoker.transform.SetParent(transform);

            PokerScripts pokerScripts = goDrawnPoker.GetComponent<PokerScripts>();

            if(null == pokerScripts){

                return 0.0f;
            }

            // A card taken from the discard pool is public, so it is shown face up during the
            // flight.
            pokerScripts.ShowPokerFace();

            string aniName = "Other_CatchCard";

            Animation anition = goDrawnPoker.GetComponent<Animation>();

            if(null == anition){

                return 0.0f;
            }

            AnimationClip clip = anition.GetClip(aniName);

            if(null == clip){

                return 0.0f;
            }

            // Same flight as the deck draw: it moves to the seat's parent position over the clip
            // length, then _onComleteOthersGetPoker destroys the card UI.
            goDrawnPoker.transform.DOMove(transform.parent.position,clip.length).OnComplete(delegate {

                _onComleteOthersGetPoker(goDrawnPoker);
            });

            AudioManager.Instance.SoundPlay(AudioType.Table_GetPoker);

            anition.Play("Other_CatchCard");

            return clip.length;
        }

        private void _onComleteOthersGetPoker(GameObject goDrawnPoker){

            PokerFactory.Instance.DestroyCardUI(goDrawnPoker);
        }

        public void Chat(string content){

            if(null == goChatBg){

                return;
            }

            //第二次点击的时候刷新动画
            DOTweenAnimation[] arDTAni = goChatBg.GetComponents<DOTweenAnimation>();
            // Completing the running bubble tweens jumps them to their end state, so a new message
            // can restart the animation from the beginning.
            if(arDTAni.Length > 0){

                for(int i = 0;i < arDTAni.Length; i++){

                    arDTAni[i].DOComplete();
                }
            }

            goChatBg.SetActive(true);

            GameObject goText = goChatBg.transform.GetChild(0).gameObject;

            goText.SetActive(true);

            //第二次点击的时候刷新动画
            DOTweenAnimation[] tAniText = goText.GetComponents<DOTweenAnimation>();
            if(tAniText.Length > 0){

                for(int i = 0;i < tAniText.Length; i++){

                    tAniText[i].DOComplete();
                }
            }

            // The Text must sit on the background's first child, which is the one activated above.
            Text textChat = goText.GetComponent<Text>();
            if(null != textChat){

                textChat.text = content;

                RectTransform rtg = goChatBg.GetComponent<RectTransform>();
                Vector2 size = rtg.sizeDelta;

                // The width is the text's preferred width plus 20 padding, kept between 180 and
                // 360. At 100 the result is 120, so the bubble gets the 180 minimum and is
                // centred. At 250 it is 270 and left-aligned. At 400 it is capped at 360 and
                // left-aligned.
                if(textChat.preferredWidth + 20 < 180){

                    rtg.sizeDelta = new Vector2(180,size.y);
                    textChat.alignment = TextAnchor.MiddleCenter;
                    goChatBg.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
                }else{

                    textChat.alignment = TextAnchor.MiddleLeft;
                    goChatBg.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleLeft;

                    if(textChat.preferredWidth + 20 < 360){

                        rtg.sizeDelta = new Vector2(textChat.preferredWidth + 20,size.y);
                    }else{

                        rtg.sizeDelta = new Vector2(360,size.y);
                    }
                }
            }

            if(arDTAni.Length > 0){

                float time = 0;

                for(int i = 0;i < arDTAni.Length; i++){

                    // CreateTween rebuilds each DOTweenAnimation, which replays the bubble's show
                    // animation for the new text.
                    arDTAni[i].CreateTween();

                    float itemTime = arDTAni[i].delay + arDTAni[i].duration;

                    if(itemTime > time){

                        time = itemTime;
                    }
                }

            }

            if(tAniText.Length > 0){

                for(int i = 0;i < tAniText.Length; i++){

                    tAniText[i].CreateTween();
                }
            }
        }

        public void ShowChat(bool isShow){

            if(null == goChatBg)
                return;

            goChatBg.SetActive(isShow);
        }

        //表情号
        public void Face(int nFaceId){

            if(null == goFaceAnim){

                return;
            }

            ShowFace(true);

            // The Spine animation name is built from the id; for example, nFaceId 3 plays
            // "Emoji_3" once. The completion callback does nothing.
            CommonTool.PlaySpineAni("Emoji_"+nFaceId.ToString(),goFaceAnim.transform,false,_onCompleteCallFaceAniCallBack);
        }

        private void _onCompleteCallFaceAniCallBack(Spine.TrackEntry t){

        }

        public void ShowFace(bool isShow){

            if(null == goFaceAnim){

                return;
            }

            goFaceAnim.SetActive(isShow);
        }

        public float PlayStandUp(){

            float time = 0.0f;

            // User info is cleared at once, before the animation, so GetUserInfo is empty while
            // the seat is still visibly standing up.
            ClearUserInfo();

            Animation tableSeatAni = GetComponent<Animation>();
            if(null == tableSeatAni){

                return 0f;
            }

            tableSeatAni.Stop();

            string aniName = "Other_StandUp_Left";
            // Seats 3 and 4 stand up toward the right and all other seats toward the left,
            // matching the left/right split in PlayerPostCard.
            if(m_posId == 3 || m_posId == 4)
                aniName = "Other_StandUp_Right";

            if(!tableSeatAni.IsPlaying(aniName)){

                AnimationClip clip = tableSeatAni.GetClip(aniName);
                if(null != clip){

                    tableSeatAni.Play(aniName);

                    time = clip.length;

                    Sequence sequence = DOTween.Sequence();

                    // The seat hides itself only after the stand-up clip has finished. The
                    // returned clip length lets callers wait for that moment, and 0 means nothing
                    // was played.
                    sequence.AppendInterval(time).AppendCallback(delegate() {

                        //  站起的动画播完后，关闭此位置显示
                        ShowPlayer(false);
                    });
                }
            }

            return time;
        }

        public void StopStandUp(){

            Animation tableSeatAni = GetComponent<Animation>();
            if(null == tableSeatAni){

                return;
            }

            tableSeatAni.Stop();
        }

        public void ShowPlayer(bool isShow){

            gameObject.SetActive(isShow);
        }

        public void ResetPlayerState(bool isMyself = false){

            if(null != tfHeadInfo)
                tfHeadInfo.localPosition = Vector3.zero;

            if(null != imgHead)
                imgHead.DOFade(1,0);

            Transform tfParent = tfHeadInfo.parent;

            // Passing true includes inactive children, so elements shown later also come back
            // fully opaque.
            Image[] arImage = tfParent.GetComponentsInChildren<Image>(true);
            Text[] arText   = tfParent.GetComponentsInChildren<Text>(true);

            for(int i = 0; i < arImage.Length;i ++){

                // DOFade with duration 0 sets the alpha straight to 1 and undoes any earlier
                // fade-out.
                arImage[i].DOFade(1,0);
            }

            for(int i = 0; i < arText.Length;i ++){

                arText[i].DOFade(1,0);
            }

            if(isMyself){

                // The local player's head block gets a fixed 186×130 size, and its name and score
                // children are moved to fixed local positions below.
                tfHeadInfo.GetComponent<RectTransform>().sizeDelta = new Vector2(186, 130);

                Transform tfName = tfParent.Find("Name");
                if(null != tfName){

                    tfName.localPosition = new Vector3(0,78.4f,0);
                }

                Transform tfTextName = tfParent.Find("Name/Text_Name");
                if(null != tfTextName){

                    tfTextName.localPosition = Vector3.zero;
                }

                Transform tfPoint = tfParent.Find("Poin/Image_PoinBg");
                if(null != tfPoint){

                    tfPoint.localPosition = new Vector3(8.625f * 12,0,0);
                    tfPoint.localScale = Vector3.one;
                }
            }
        }

        // 本人坐下。
        public float PlayMySelfSitDown()
        {
            Animation tableSeatAni = GetComponent<Animation>();

            if (null == tableSeatAni)
            {
                return 0f;
            }

            string aniSittingDownName = "MySelf_SitDown";

            // Stopping first cuts any stand-up or other seat clip, so the sit-down starts from
            // frame 0. The clip length is returned for sequencing, and 0 means there was no clip.
            AnimationClip clip = tableSeatAni.GetClip(aniSittingDownName);

            if (null != clip)
            {
                tableSeatAni.Stop();

                tableSeatAni.Play(aniSittingDownName);

                return clip.length;
            }

            return 0f;
        }

        // 其他座位玩家坐下。
        public float PlayOtherSitDown()
        {
            Animation tableSeatAni = GetComponent<Animation>();

            if (null == tableSeatAni)
            {
                return 0f;
            }

            string aniSittingDownName = "Other_SitDown";

            AnimationClip clip = tableSeatAni.GetClip(aniSittingDownName);

            if (null != clip)
            {
                tableSeatAni.Stop();
                tableSeatAni.Play(aniSittingDownName);

                return clip.length;
            }

            return 0f;
        }

        public void StopSitDown()
        {
            Animation tableSeatAni = GetComponent<Animation>();

            if (null == tableSeatAni)
            {
                return;
            }

            // Only the two sit-down clips are stopped, so a stand-up animation that is playing
            // keeps running.
            tableSeatAni.Stop("Other_SitDown");
            tableSeatAni.Stop("MySelf_SitDown");
        }

        public UserInfo GetUserInfo(){

            // Callers get a new UserInfo built from the stored one, not the field itself, so
            // m_userInfo can't be changed through the result.
            return new UserInfo(m_userInfo);
        }

        public void ClearUserInfo(){

            m_userInfo.clear();
        }

        public void UpdatePlayerChips(long chips){

            if(null != textChips){

                textChips.text = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(chips));
            }
        }

        public void UpdateInfo(UserInfo info){

            // The stored info is refreshed before the labels. info.amount must not be negative
            // because of Convert.ToUInt64.
            m_userInfo.copy(info);

            if(null != textName){

                textName.text = FormatUtility.GetOmitedName(info.userName);
            }

            if(null != textChips){

                textChips.text = FormatUtility.GetFormatOmitChipsNum(Convert.ToUInt64(info.amount));
            }

            _UpdateHeadImg(info.headid,info.headurl,info.userid);
        }

        private void _UpdateHeadImg(int headid, string headUrl,int uid){

            // The CircleImage is looked up fresh on the "Image_Head" child instead of using the
            // imgHead field.
            Transform tfHead = tfHeadInfo.Find("Image_Head");

            CircleImage imgHead = tfHead.GetComponent<CircleImage>();

            if(null != imgHead){

                ImageHelper.Instance.updateUserHeadCirclrImage(imgHead, headid, uid, headUrl);
            }
        }

        //---------------------------------------------------
        //
        //  玩家等待宣布输赢
        //
        //---------------------------------------------------
        #region 玩家宣布输赢

        //重置黄色按钮的点亮颜色
        private void ResetYellowBtnColor(GameObject go){

            if(go == null){

                return;
            }

            // Puts back the default highlight look: a white background, plus a fixed gradient and
            // outline colour on the highlight text.
            Image imgBg = go.transform.Find("Image_Highlight").GetComponent<Image>();
            GameObject goText = go.transform.Find("Text_Highlight").gameObject;

            if(null != imgBg && null != goText){

                imgBg.color = Color.white;
                goText.GetComponent<GradientColor>().firstColor = new Color(252 / 255f,255 / 255f,227 / 255f,1f);
                goText.GetComponent<GradientColor>().secondColor = new Color(252 / 255f,205 / 255f,158 / 255f,1f);

                goText.GetComponent<Outline>().effectColor = new Color(165 / 255f,57 / 255f,9 / 255f,140 / 255f);
            }
        }
        #endregion

        //---------------------------------------------------
        //
        //  其他
        //
        //---------------------------------------------------
        #region 其他

        public int getSeatPositionId(){

            return m_posId;
        }

        public float PlayWaitDeclareCountDown(float curRemainPlayTime){
                
            // The countdown always runs as if 15 time units remained, stretched over the real
            // remaining time. With curRemainPlayTime 30, changeModulus is 0.5, so the CountDown
            // clip plays at half speed from the point 15 units before its end.
            return PlayHeadCountdown(curRemainPlayTime, false, 15f / curRemainPlayTime);
        }

        public void DeclareOverTime(float curRemainPlayTime)
        {

            // Cancels any earlier timer, so only the latest remaining time triggers the declare.
            KillDeclareOverTime();

            seqLostDeclareOverTime = DOTween.Sequence();
            // If nothing cancels it first, the seat sends the apply-declare command once the
            // remaining time has passed.
            seqLostDeclareOverTime.AppendInterval(curRemainPlayTime).AppendCallback(delegate
            {
                m_globalDispatcher.Dispatch(ButtonCtrlEvent.CMD_APPLY_DECLARE);

            });

        }

        public void KillDeclareOverTime()
        {
            if (seqLostDeclareOverTime != null)
            {
                seqLostDeclareOverTime.Kill();
                seqLostDeclareOverTime = null;
            }
        }

        public void PlayWaitPostCardCountdown(float curRemainPlayTime){

            // The ring may have been despawned by StopWaitPostCountdown, so it is spawned again
            // when it is missing.
            if(null == tfTouxiang_EF){

                _spawnTouxiangEF();
            }

            if(null == tfTouxiang_EF){

                TFDebugLog.Error("SeatView:PlayHeadCountdown,tfTouxiang_EF is null");
                return;
            }

            _closeHeadEfRoute();

            Transform tfImgCountDown = tfTouxiang_EF.Find("Image_CountDown");

            if(null == tfImgCountDown)
                return;

            Image imgCountDown = tfImgCountDown.GetComponent<Image>();

            if(null == imgCountDown)
                return;

            // The ring fills back to full over 0.2 s before the countdown starts. isPostCard true
            // skips the CountDown_Appear intro, and the returned total time is discarded.
            imgCountDown.DOFillAmount(1f,0.2f).OnComplete(delegate() {
            
                PlayHeadCountdown(curRemainPlayTime,true);
            });
        }
            
        public float PlayHeadGuideAnime(){
            float delayPlayTime = 0.0f;
            // Only the local seat 0 shows the head guide; other seats return 0 straight away.
            if(m_posId != 0)
            {
                return delayPlayTime;
            }
            // This instance is loaded, not taken from the pool, and it is destroyed after 2
            // seconds whatever the clip's length.
            GameObject goTouxiang_EF = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.Head_Effect_Name,PrefabName.Rummy_Effect_Path,ResourceType.Dynamic,true);

            if(null == goTouxiang_EF){

                TFDebugLog.Error("SeatView:PlayHeadGuideAnime,touxiang_EF is null");
                return delayPlayTime;
            }

			goTouxiang_EF.transform.SetParent(tfHeadInfo);
			goTouxiang_EF.transform.localPosition = Vector3.zero;
			goTouxiang_EF.transform.localEulerAngles = Vector3.zero;
			goTouxiang_EF.transform.localScale = Vector3.one;

            Animation animation = goTouxiang_EF.GetComponent<Animation>();

            if(null == animation){

                return delayPlayTime;
            }

            AnimationClip clip = animation.GetClip("Novice_Guide_Head");

            if(null == clip){

                return delayPlayTime;
            }

            // Stops the pooled ring's animations and hides its Route child so they don't overlap
            // the guide.
            _closeHeadEfRoute();

            // Rewinding to 0 makes a replay start from the first frame.
            animation[clip.name].normalizedTime = 0;

            animation.Play("Novice_Guide_Head");
            Destroy(goTouxiang_EF,2);
            
            return clip.length;
        }
        
        public float PlayHeadCountdown(float curRemainPlayTime,bool isPostCard = false,float changeModulus = 1.0f){

            float delayPlayTime = 0.0f;

			if (null == tfTouxiang_EF) 
			{
					_spawnTouxiangEF();

				if (null == tfTouxiang_EF) 
				{
					TFDebugLog.Error ("SeatView:PlayHeadCountdown,tfTouxiang_EF is null");
					return delayPlayTime;
				}
			}


            _closeHeadEfRoute();

            Transform tfImgCountDown = tfTouxiang_EF.transform.Find("Image_CountDown");

            if(null == tfImgCountDown)
                return delayPlayTime;

            Image imgCountDown = tfImgCountDown.GetComponent<Image>();

            if(null == imgCountDown)
                return delayPlayTime;

            // The ring is reset to full and opaque before the animation takes over, so a ring
            // reused from the pool or faded earlier starts clean.
            imgCountDown.fillAmount = 1f;
            imgCountDown.color = new Color(imgCountDown.color.r,imgCountDown.color.g,imgCountDown.color.b,1);

            Animation anition = tfTouxiang_EF.GetComponent<Animation>();

            if(null == anition){

                return delayPlayTime;
            }

            AnimationClip clipCountDown = anition.GetClip("CountDown");
            if(null == clipCountDown){

                return delayPlayTime;
            }

            // This is the point where CountDown starts. For a clip of length 15 with 6 remaining
            // and changeModulus 1, it is (15 − 6) / 15 = 0.6, so the ring starts 60% done.
            float curPlayPercent = (clipCountDown.length - curRemainPlayTime * changeModulus) / clipCountDown.length;

            // A nearly full turn (within 0.1 of the clip length) plays the appear intro first. A
            // countdown joined part-way starts directly.
            bool isPlayCountDownAppear = curRemainPlayTime * changeModulus >= (clipCountDown.length - 0.1f);

            AnimationClip aniClipCountDownAppear = anition.GetClip("CountDown_Appear");
            if (isPlayCountDownAppear && !isPostCard)
			{
                if (null == aniClipCountDownAppear)
				{
                    return delayPlayTime;
                }

                anition.Play("CountDown_Appear");
                // The CountDown clip then waits until the intro has finished.
                delayPlayTime = aniClipCountDownAppear.length;
            }else{
            	delayPlayTime = 0;
            }

            Sequence seq = DOTween.Sequence();

            seq.AppendInterval(delayPlayTime).AppendCallback(delegate {

                // With no intro played, the ring is posed at the intro's last frame, so it looks
                // fully appeared before CountDown begins.
                if(delayPlayTime == 0){

                    aniClipCountDownAppear.SampleAnimation(tfTouxiang_EF.gameObject,aniClipCountDownAppear.length);
                }

                anition.Play("CountDown");
                // normalizedTime sets the starting point after Play, and speed sets how fast the
                // clip runs. For example, speed 0.5 stretches a clip of length 15 over 30.
                anition["CountDown"].normalizedTime = curPlayPercent;
                anition["CountDown"].speed = changeModulus;
            });

            // 停止读秒声
            StopTimeDownSound ();

            // 倒计时滴答声：只有当前玩家倒计时进度框会有读数声提示
            if (getSeatPositionId () == 0) {
                // Only seat 0 schedules the tick sound.
                m_timeDownSoundCoroutine = StartCoroutine (TimeDownSoundPlay (curRemainPlayTime));
            }

            // This is the total time until the ring ends: the intro delay plus the real remaining
            // time.
            return delayPlayTime + curRemainPlayTime;
        }

        // 读秒声延时操作
        IEnumerator TimeDownSoundPlay (float curRemainPlayTime){

            // The remaining time is split into whole seconds and the fraction. For example, 7.4
            // gives 7 ticks after a 0.4 s wait, so the ticks line up with whole seconds of the
            // real countdown.
            int icurRemainPlayTime = (int)curRemainPlayTime;

            // 小数部分
            float dt = curRemainPlayTime - (float)icurRemainPlayTime;

            // 开始的读数声使用 dt 延时
            yield return Yielders.GetWaitForSeconds(dt);

            // 停止读秒声
            TimerManager.Instance.UnRegister (TimerKey);

            // Registers a timer named by TimerKey with the whole-second count and a 1 s interval.
            // It is unregistered first, so only one timer exists under that key.
            TimerManager.Instance.Register (
                TimerKey,
                icurRemainPlayTime,
                1.0f,
                TimeDownTick,
                () => {
                }
            );
        }

        private void TimeDownTick (int time) {

            // The tick sound plays only for values below 5 passed in by the timer.
            if (time < 5) {

                AudioManager.Instance.SoundPlay(AudioType.Table_TimeDowm);
            }
        }

        private void _resetHeadCountDown(){

            if(null == tfTouxiang_EF)
                return;

            // The ring is put back to its default sizes (8×16 for the shine, 8×17 for the fill),
            // opacity and fill before it is despawned, so the instance goes back to the pool with
            // no countdown state left in it.
            Transform tfImgShine = tfTouxiang_EF.transform.Find("Image_CountDownShine");
            if(null != tfImgShine){

                RectTransform rtfImgShine = tfImgShine.GetComponent<RectTransform>();

                if(null != rtfImgShine){

                    rtfImgShine.sizeDelta = new Vector2(8 * 16,8 * 16);
                }

                Image imgShine = tfImgShine.GetComponent<Image>();
                if(null != imgShine){

                    imgShine.DOFade(1,0);
                }

                tfImgShine.localScale = Vector3.one;
            }

            Transform tfImgCountDown = tfTouxiang_EF.transform.Find("Image_CountDown");
            if(null != tfImgCountDown){

                RectTransform rtfImgCountDown = tfImgCountDown.GetComponent<RectTransform>();

                if(null != rtfImgCountDown){

                    rtfImgCountDown.sizeDelta = new Vector2(8 * 17,8 * 17);
                }

                Image imgCountDown = tfImgCountDown.GetComponent<Image>();
                if(null != imgCountDown){

                    imgCountDown.fillAmount = 1;
                }
            }
        }

        /// <summary>
        /// Stops the tick sound: its start if still waiting, and its timer.
        /// </summary>
        private void StopTimeDownSound ()
        {
            // Stops a tick coroutine that is still waiting out its fractional delay. UnRegister
            // then stops the timer that may already be running.
            if (null != m_timeDownSoundCoroutine) {
                StopCoroutine (m_timeDownSoundCoroutine);
                m_timeDownSoundCoroutine = null;
            }
            TimerManager.Instance.UnRegister (TimerKey);
        }

        public void StopWaitPostCountdown(){

            // 停止读秒声
            if(getSeatPositionId() == 0)
            {
                StopTimeDownSound ();
            }


            // The order is reset, then stop the animations, then return the ring to the pool.
            // After this, tfTouxiang_EF is handled as absent, and the countdown methods spawn it
            // again.
            if(null != tfTouxiang_EF){
                
                _resetHeadCountDown();

                _closeHeadEfRoute();

                _despawnTouxiangEF();
            }
        }

        private void _spawnTouxiangEF(){

            // Only one ring exists per seat; an existing one goes back to the pool before a new
            // one is spawned under tfHeadInfo.
            if(null != tfTouxiang_EF){
                
                _despawnTouxiangEF();
            }

            tfTouxiang_EF = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.Head_Effect_Name, tfHeadInfo);
            if(null == tfTouxiang_EF)
                return;
        }

        private void _despawnTouxiangEF(){

            ObjectPoolHelper.Instance.DespawnPrefab(ref tfTouxiang_EF, ObjectPoolHelper.ParticlePoolName);
        }
        
        private void _closeHeadEfRoute(){

            if(null == tfTouxiang_EF)
                return;

            Animation ani = tfTouxiang_EF.GetComponent<Animation>();
            if(null == ani)
                return;

            // Stopping every clip freezes the ring. Route is then zeroed and hidden, so a fresh
            // countdown starts with no leftover rotation.
            ani.Stop();

            Transform tfRoute = tfTouxiang_EF.Find("Route");
            if(null != tfRoute){

                tfRoute.localEulerAngles = Vector3.zero;
                tfRoute.gameObject.SetActive(false);
            }
        }
        
        #endregion

        //---------------------------------------------------
        //
        //  显示添加新玩家向导
        //
        //---------------------------------------------------
        #region 添加新玩家向导

        public void ShowAddFriendGuide(){

            TableGuideView.TextType textType = TableGuideView.TextType.Left;

            Vector3 vPos;

            // Seats 1 and 2 place the guide 50 units to the right and all other seats 50 to the
            // left.
            if(m_posId == 1 || m_posId == 2){

                textType = TableGuideView.TextType.Left;
                vPos = new Vector3(50f,0,0);

            }else{

                textType = TableGuideView.TextType.Right;
                vPos = new Vector3(-50f,0,0);
            }

            GameObject goTableGuider = LoadResourcePrefabHelper.Instance().LoadPrefab(PrefabName.TableGuiderName,PrefabName.TableGuiderPath,ResourceType.Dynamic,true);

            TableGuideView tcView = goTableGuider.GetComponent<TableGuideView>();

            goTableGuider.transform.SetParent(transform);

            // Made the first sibling, the guide draws behind the seat's own UI.
            goTableGuider.transform.SetAsFirstSibling();

            goTableGuider.transform.localPosition = vPos;
        }
        #endregion

        #region 暂时不用的方法
        public void OnHeadBtnCallback(GameObject go){}
        #endregion

        //---------------------------------------------------
        //
        //  玩家出牌的动作实现过程开始
        //
        //---------------------------------------------------
        #region 出牌的动作实现过程

        public float PlayerPostCard(Poker poker, Transform tfPokerPoolParent, int posId,bool isDeclare = false){

            // The card is created under the pool's parent, not the pool itself. It joins the pool
            // only in _playerPostCardComplete, once it has landed.
            GameObject goCard = PokerFactory.Instance.CreateCardUI(poker,tfPokerPoolParent.parent,CardProperty.BIG_CARD);

            if(null == goCard){

                return 0.0f;
            }

            // The flight starts at the seat anchor, which is the point cards fly to when drawn.
            goCard.transform.position = transform.parent.position;

            string aniPlayCardName = "Other_PlayCard_Left";
            // Seats 3 and 4 use the right-side throw and all other seats the left.
            if(posId == 3 || posId == 4)
                aniPlayCardName = "Other_PlayCard_Right";

            Animation anition = goCard.GetComponent<Animation>();
            if(null == anition){

                return 0.0f;
            }

            AnimationClip clip = anition.GetClip(aniPlayCardName);
            if(null == clip){

                return 0.0f;
            }

            float animTime = clip.length;

            float playDeclareFallTime = 0.0f;

            if(isDeclare){

                string aniCardDown = "Declare_PostPoker";

                Animation declareAni = goCard.transform.GetComponent<Animation>();

                if(null != declareAni){

                    // For a declare, the fall clip's length is added to the returned time, because
                    // the fall plays after the card lands.
                    playDeclareFallTime = declareAni[aniCardDown].clip.length;
                }
                    

                PokerScripts pokerScripts = goCard.GetComponent<PokerScripts>();
                if(null == pokerScripts){

                    return 0.0f;
                }

                if(null == pokerScripts.goPokerFace || null == pokerScripts.goPanel){

                    return 0.0f;
                }

                // During the flight the card's face and panel move to fixed inner offsets, taking
                // the same time as the move.
                pokerScripts.goPokerFace.transform.DOLocalMove(new Vector3(5f, 22.3f, 0),animTime);
                pokerScripts.goPanel.transform.DOLocalMove(new Vector3(5.8f, 21.7f, 0),animTime);

            }else{

                // Only a normal post plays the post sound here; a declare sounds later, during the
                // fall animation.
                AudioManager.Instance.SoundPlay(AudioType.Table_PostPoker);
            }

            // The move and the throw clip share animTime. Completion hands the card over to the
            // pool.
            goCard.transform.DOMove(tfPokerPoolParent.position, animTime).OnComplete(delegate() {
                
                _playerPostCardComplete(goCard, tfPokerPoolParent, isDeclare);
            });

            anition.Play(aniPlayCardName);
           
            // This is the full time until the card settles: flight plus the fall, when it is a
            // declare.
            return animTime + playDeclareFallTime;
        }

        private void _playerPostCardComplete(GameObject goPoker, Transform tfPokerPoolParent, bool isDeclare){

            float playDeclareFallTime = 0.0f;

            if(isDeclare){

                // A declare plays the fall animation first and waits its length before the card
                // joins the pool.
                playDeclareFallTime = _playDeclareFallPokerAni(goPoker.transform);
            }

            Sequence seq = DOTween.Sequence();

            seq.AppendInterval(playDeclareFallTime).AppendCallback(delegate() {

                // The pool layer event is sent before the card is reparented into the pool.
                m_globalDispatcher.Dispatch(HandCardCtrlEvent.CMD_CHANGE_POOL_NUM_LAYER_AFTER_POST_POKER,tfPokerPoolParent);

                goPoker.transform.SetParent(tfPokerPoolParent);
                goPoker.transform.localPosition = Vector3.zero;
                goPoker.transform.localEulerAngles = Vector3.zero;
                goPoker.transform.localScale = Vector3.one;

                // Every other card under the pool is destroyed, so only the card just posted stays
                // shown on top of the pool.
                PokerScripts[] arPokerScripts = tfPokerPoolParent.GetComponentsInChildren<PokerScripts>();
                for(int i = 0;i < arPokerScripts.Length; i++){

                    if(arPokerScripts[i].gameObject == goPoker)
                        continue;

                    PokerFactory.Instance.DestroyCardUI(arPokerScripts[i].gameObject);
                }
            });
        }

        public float _playDeclareFallPokerAni(Transform tfCard){

            Animation aniCard = tfCard.GetComponent<Animation>();
            if(null == aniCard){

                return 0.0f;
            }

            string aniFallPoker = "Declare_PostPoker";

            AnimationClip aniFallPokerClip = aniCard.GetClip(aniFallPoker);
            if(null == aniFallPokerClip){

                return 0.0f;
            }

            aniCard.Play(aniFallPoker);

            // The sound is timed 0.1 s before the clip ends and the effect at its end. For
            // example, with a clip of 0.8 s the sound plays at 0.7 and the effect at 0.8.
            StartCoroutine(waitPlayDeclarePostPokerFinish(aniFallPokerClip.length - 0.1f,tfCard));

            return aniFallPokerClip.length;
        }

        private IEnumerator waitPlayDeclarePostPokerFinish(float waitTime,Transform tfCard){

            yield return Yielders.GetWaitForSeconds(waitTime);

            AudioManager.Instance.SoundPlay(AudioType.Table_DeclarePokerPoker);

            yield return Yielders.GetWaitForSeconds(0.1f);

            _showDeclarePokerEffect(tfCard);
        }

        public void _showDeclarePokerEffect(Transform tfCard){

            // Only one declare card effect exists per seat; an earlier one is despawned first.
            if(null != tfEfDeclarePoker){

                _despawnDeclarePokerEffect();
            }

            if(null == tfCard)
                return;

            Transform tfBg = tfCard.transform.Find("Image_PokerFace");

            if(null == tfBg)
                return;

            // The effect is attached to the card's "Image_PokerFace" child, so it follows the
            // card.
            tfEfDeclarePoker = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_DeclarePoker_Name, tfBg);
            if(null == tfEfDeclarePoker)
                return;

            Sequence seq = DOTween.Sequence();

            // The effect goes back to the pool after a fixed 1.5 s, whatever its own length.
            seq.AppendInterval(1.5f).AppendCallback(delegate() {
                        
                _despawnDeclarePokerEffect();
            });
        }

        private void _despawnDeclarePokerEffect(){

            ObjectPoolHelper.Instance.DespawnPrefab(ref tfEfDeclarePoker, ObjectPoolHelper.ParticlePoolName);
        }


        // 点击礼物
        public void OnClickGiftBtn()
        {
            // The gift store is opened for this seat's index.
            m_globalDispatcher.Dispatch(GiftStoreEvent.CMD_Player_Open_Gift_Store, m_posId);
        }
        #endregion
        //---------------------------------------------------
        //
        //  玩家出牌的动作实现过程结束
        //
        //---------------------------------------------------
        #endregion
    }
}

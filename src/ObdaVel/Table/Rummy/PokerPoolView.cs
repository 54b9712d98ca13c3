/*
 * Drives the draw pile, discard pool, Joker card and dealer marker of a Rummy table as a
 * StrangeIoC EventView. Start calls Init, which clears every pile and effect and then sends the
 * pile transforms to a controller through the global dispatcher. Most public Play methods start
 * Animation clips and DOTween sequences, and return a duration in seconds that a caller can wait
 * on. Delayed callbacks read shared fields such as goPoolTopPoker, goJokerPoker and the pooled
 * effect transforms, and ClearView puts all of that state back to its empty default. Button clicks
 * leave as draw requests on the same dispatcher.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using ObdaVel.Poker_Card.Rummy;
using DG.Tweening;
using Gaple;
using Gaple.Table;

namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// Cards are created through PokerFactory under the scene transforms below. Effects come from
    /// ObjectPoolHelper's particle pool and are held in private Transform fields so they can be
    /// returned to it.
    /// </summary>
    public class PokerPoolView : EventView
    {
        #region "MVC参数"
        /// <summary>
        /// Set by injection, not in the Inspector. Init and the click handlers dispatch through it.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get;set;}
        #endregion

        #region "Poker 对象"
        public Transform tfPokerHeapAnim;       //牌堆牌模型（用于放整堆卡牌，用于做动画）
        public Animation aniTablePoker;         //牌桌堆牌动画
        public Transform tfPokerPoolAni;        //池子牌模型（用于放池子牌）
        public Animation aniDiscardPoker;       //弃牌堆牌动画
        public Transform tfDealer;              //庄家
        #endregion

        #region "位置数据"
        /// <summary>
        /// PlayChangeDealerAnim and UpdateDealerPos index this array by seat id. UpdateDealerPos
        /// ignores ids outside 0..Length-1.
        /// </summary>
        public Transform[] tfsDealerPos;        //庄家显示位置（0底部，1上部，2右侧，3左侧）
        #endregion

        #region "界面"
        public GameObject goTablePoker;         //游戏牌桌模型
        public GameObject goPokerHeap;          //牌堆
        public GameObject goPokerPool;          //池子
        /// <summary>
        /// ShowDefaultNumLayer keeps exactly one entry of each layer array active. The count label
        /// and shuffle code skip their work unless an array has at least five entries.
        /// </summary>
        public Transform[] tfPokerHeapNumLayers;    //牌堆牌堆层次数数量数组，0-没有牌，4-最多牌
        public Transform[] tfPokerPoolNumLayers;    //池子牌牌堆层次数数量数组，0-没有牌，4-最多牌
        public Text textLeftPokerNum;           //剩余牌堆数量
        public Button btnPokerHeap;             //牌堆点击按钮
        public Button btnPokerPool;             //池子点击按钮
        public Transform tfJokerPokerPoint;     //Joker显示点
        public Transform tfPokerHeapBack;       //牌堆背面
        public Transform tfEffectPokerHeapLightTipPoint;//牌堆发牌提示显示点
        public Transform tfEffectPokerPoolLightTipPoint;//池子牌发牌提示显示点
        /// <summary>
        /// These three are found by child name in Init. Each stays null if its point or child is
        /// missing, and then the matching Show...LightTip call does nothing.
        /// </summary>
        private Transform tfEffectPokerHeapLightTip;    //牌堆发牌提示
        private Transform tfEffectPokerPoolLightTip;    //池子牌发牌提示
        private Transform tfSpecialEffectPokerPoolLightTip;    //池子牌特殊提示
        public GameObject goDrawJokerTips;      //Joker提示
        #endregion

        #region "数据"
        /// <summary>
        /// Captured in Start after Init. When both pile models exist, ClearView has already reset
        /// tfPokerHeapAnim to (3.7, -3.3, 0), so that rest pose is what gets saved.
        /// </summary>
        private Vector3 v3SavePokerHeapAnimPos = Vector3.zero;  //保存牌堆模型的动作
        //游戏结算倒计时
        private int countDownTime;
        private int curPokerPoolNumLayer;
        /// <summary>
        /// The Joker card instance, created by PlayOpenJokerCardAni or UpdateJokerPoker. ClearView
        /// destroys it through PokerFactory and sets the field to null.
        /// </summary>
        private GameObject goJokerPoker;
        /// <summary>
        /// Pending sequence that finishes the Joker flop. It is kept so a new flop or ClearView can
        /// kill it before its callback runs.
        /// </summary>
        private Sequence seqOpenJokerCardAni;
        /// <summary>
        /// Top card of the discard pool. UpdatePokerPoolView reuses it while it is set, and
        /// ClearPokerPoolPoker sets it to null after destroying the pool cards.
        /// </summary>
        private GameObject goPoolTopPoker;
        /// <summary>
        /// Pooled Joker particle effect parented to the Joker card. It is returned to the pool when
        /// the card starts its move, or on ClearView.
        /// </summary>
        private Transform tfEF_Joker;
        private Transform tfEF_AfterDeclare;        //宣牌后效果
        private Transform tfEfPoolPokerLight;       //池子牌高亮效果
        /// <summary>
        /// When false, a pool click shows the Joker tip instead of sending a draw request.
        /// ClearView sets it back to true.
        /// </summary>
        private bool bEnableDrawJokerPoker = true;  //是否可以抽Joker卡牌
        #endregion

        protected override void Start()
        {
            // Init dispatches through the injected m_globalDispatcher, so base.Start runs first.
            base.Start();

            Init();

            if (null != tfPokerHeapAnim)
            {
                v3SavePokerHeapAnimPos = tfPokerHeapAnim.localPosition;
            }
        }

        public void Init()
        {
            // ShowDealerObj runs before ClearView, so the dealer marker is hidden on every Init.
            ShowDealerObj(false);
            ClearView();
            // ClearView has already run, so the controller receives the transforms in their
            // emptied state with the default layers shown. The payload is an object[] in this
            // fixed order: heap model, pool model, heap layers, pool layers, count label.
            m_globalDispatcher.Dispatch(PokerPoolCtrlEvent.CMD_SAVE_POKER_POINT_DATA, new object[] {
                tfPokerHeapAnim,
                tfPokerPoolAni,
                tfPokerHeapNumLayers,
                tfPokerPoolNumLayers,
                textLeftPokerNum.transform});
            if (null != tfEffectPokerHeapLightTipPoint)
            {
                // Transform.Find with a plain name looks only at direct children, so each effect
                // must sit directly under its point.
                tfEffectPokerHeapLightTip = tfEffectPokerHeapLightTipPoint.transform.Find("EF_PokerTip_Table_Normal");
            }
            if (null != tfEffectPokerPoolLightTipPoint)
            {
                tfEffectPokerPoolLightTip = tfEffectPokerPoolLightTipPoint.transform.Find("EF_PokerTip_Table_Normal");
            }
            if (null != tfEffectPokerPoolLightTipPoint)
            {
                // The pool point holds two effect children, a normal tip and a highlight, looked
                // up separately.
                tfSpecialEffectPokerPoolLightTip = tfEffectPokerPoolLightTipPoint.transform.Find("EF_PokerTip_Table_Highlight");
            }
        }

        /// <summary>
        /// 显示牌堆提示光圈特效
        /// </summary>
        public void ShowPokerHeapLightTip(bool isShow)
        {
            if (null == tfEffectPokerHeapLightTip)
            {
                return;
            }
            tfEffectPokerHeapLightTip.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// 显示池子牌提示光圈特效
        /// </summary>
        /// <param name="isShowNormalLight">If set to <c>true</c> show the normal light.</param>
        /// <param name="isShowSpecialLight">If set to <c>true</c> show the special light instead.</param>
        public void ShowPokerPoolLightTip(bool isShowNormalLight, bool isShowSpecialLight = false)
        {
            if (null == tfEffectPokerPoolLightTip)
            {
                return;
            }
            // The special light wins. For example, (true, true) hides the normal tip and shows
            // only the highlight.
            if (isShowSpecialLight)
            {
                isShowNormalLight = false;
            }
            tfEffectPokerPoolLightTip.gameObject.SetActive(isShowNormalLight);
            // Without a highlight child, the card glow below is neither spawned nor despawned.
            if (null == tfSpecialEffectPokerPoolLightTip)
            {
                return;
            }
            tfSpecialEffectPokerPoolLightTip.gameObject.SetActive(isShowSpecialLight);
            // Showing the highlight also puts a separate glow on the top pool card, and hiding it
            // takes that glow away.
            if (isShowSpecialLight)
            {
                SpawnPoolPokerLight();
            }
            else
            {
                DespawnPoolPokerLight();
            }
        }

        /// <summary>
        /// 在池子顶部卡牌上生成高亮特效
        /// </summary>
        public void SpawnPoolPokerLight()
        {
            // Despawns first so repeated calls do not stack two glows.
            DespawnPoolPokerLight();
            int activeLayer = 0;
            // Uses the first active layer in index order. If no layer is active, index 0 is used.
            for (int i = 0; i < tfPokerPoolNumLayers.Length; i++)
            {
                Transform tfLayer = tfPokerPoolNumLayers[i];
                if (null == tfLayer)
                {
                    continue;
                }
                if (tfLayer.gameObject.activeSelf)
                {
                    activeLayer = i;
                    break;
                }
            }
            PokerScripts scriptPoker = tfPokerPoolNumLayers[activeLayer].GetComponentInChildren<PokerScripts>();
            // The glow is parented to the card, so it moves with the card until
            // DespawnPoolPokerLight returns it.
            tfEfPoolPokerLight = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_HandCardGroupLight_Name, scriptPoker.transform);
        }

        /// <summary>
        /// 回收池子卡牌高亮特效
        /// </summary>
        public void DespawnPoolPokerLight()
        {
            ObjectPoolHelper.Instance.DespawnPrefab(ref tfEfPoolPokerLight, ObjectPoolHelper.ParticlePoolName);
        }
        #region 牌相关操作

        /// <summary>
        /// 播放点击左上角牌组出左上角牌的动画
        /// </summary>
        /// <returns>The poker heap appear ani.</returns>
        public float PlayPokerHeapAppearAni(int heapNum)
        {
            // Returns 0 and plays nothing when the component or the PokerHeap_Appear clip is
            // missing.
            if (null == aniTablePoker)
            {
                TFDebugLog.Error("PlayerinfoView::PlayPokerHeapAppearAni aniTablePoker is null");
                return 0f;
            }
            AnimationClip aniClip = aniTablePoker.GetClip("PokerHeap_Appear");
            if (null == aniClip)
            {
                return 0f;
            }
            aniTablePoker.Play(aniClip.name);
            // The count label counts up over the same length as the clip, and that length is what
            // the caller gets back.
            PlayPokerHeapNumAppearAni(heapNum, aniClip.length);
            return aniClip.length;
        }

        /// <summary>
        /// 播放牌堆数量显示动画
        /// </summary>
        /// <param name="heapNum">Heap number.</param>
        public void PlayPokerHeapNumAppearAni(int heapNum, float aniTime)
        {
            int curHeapNum = 0;
            // Tweens a local int from 0 to heapNum and redraws the label on every update. For
            // example, heapNum 40 over 0.5 s shows 20 at 0.25 s. While the value is still 0,
            // ShowPokerHeapLeftCardNum keeps the label hidden.
            DOTween.To(() => curHeapNum, x => curHeapNum = x, heapNum, aniTime)
                .SetEase(Ease.Linear)
                .OnUpdate(() =>
                {
                    ShowPokerHeapLeftCardNum(curHeapNum);
                })
                .OnComplete(_onCompletePokerHeapNumAppearAni);
        }

        private void _onCompletePokerHeapNumAppearAni()
        {
            // After the count-up, moves the label onto the last heap layer's position. It needs at
            // least five layers, matching the 0 to 4 layer scheme.
            if (null == textLeftPokerNum || tfPokerHeapNumLayers == null || tfPokerHeapNumLayers.Length < 5)
            {
                return;
            }
            textLeftPokerNum.transform.position = tfPokerHeapNumLayers[tfPokerHeapNumLayers.Length - 1].position;
        }

        /// <summary>
        /// 设置是否可以抽池子/牌堆顶部的牌
        /// </summary>
        /// <param name="isEnable">If set to <c>true</c> is enable.</param>
        public void SetDrawPokerEnable(bool isEnable)
        {
            // One switch for both piles. The two methods below enable only one pile.
            SetPokerHeapDrawPokerEnable(isEnable);
            SetPokerPoolDrawPokerEnable(isEnable);
        }

        public void SetPokerHeapDrawPokerEnable(bool isEnable)
        {
            if (null == btnPokerHeap)
            {
                TFDebugLog.Error("PlayerinfoView::SetPokerHeapDrawPokerEnable btnPokerHeap is null");
                return;
            }
            // Hides the whole button object rather than its interactable flag, so the click area
            // goes away as well.
            btnPokerHeap.gameObject.SetActive(isEnable);
        }

        public void SetPokerPoolDrawPokerEnable(bool isEnable)
        {
            if (null == btnPokerPool)
            {
                TFDebugLog.Error("PlayerinfoView::SetPokerHeapDrawPokerEnable btnPokerPool is null");
                return;
            }
            btnPokerPool.gameObject.SetActive(isEnable);
        }


        /// <summary>
        /// 设置弃牌堆顶部卡牌抽取状态
        /// </summary>
        /// <param name="isEnableDraw">If set to <c>true</c> is enable draw.</param>
        public void SetPokerPoolTopPokerDrawState(bool isEnableDraw)
        {
            // Read only by OnClickPokerPoolBtn.
            bEnableDrawJokerPoker = isEnableDraw;
        }
        /// <summary>
        /// 是否显示牌堆牌堆数量标记
        /// </summary>
        /// <param name="isShow">If set to <c>true</c> is show.</param>
        public void ShowPokerHeapLeftCardNumObj(bool isShow)
        {
            if (null == textLeftPokerNum)
            {
                TFDebugLog.Error("PlayerinfoView::ShowPokerHeapLeftCardNumObj textLeftPokerNum is null");
                return;
            }
            textLeftPokerNum.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// 显示牌堆牌堆数量
        /// </summary>
        /// <param name="num">牌堆牌堆数量，小于1时隐藏界面</param>
        public void ShowPokerHeapLeftCardNum(int num)
        {
            if (null == textLeftPokerNum)
            {
                TFDebugLog.Error("PlayerinfoView::ShowPokerHeapLeftCardNum  param is null");
                return;
            }
            // A count of 0 or below hides the label instead of showing the number.
            if (num < 1)
            {
                ShowPokerHeapLeftCardNumObj(false);
            }
            else
            {
                // Shows the label again if an earlier zero hid it.
                if (!textLeftPokerNum.gameObject.activeSelf)
                {
                    ShowPokerHeapLeftCardNumObj(true);
                }
                textLeftPokerNum.text = num.ToString();
            }
        }

        /// <summary>
        /// 播放洗牌动画
        /// </summary>
        /// <returns>The shuffle card ani.</returns>
        /// <param name="curPokerPoolNumLayer">Current poker pool number layer.</param>
        public float PlayShuffleCardAni(int curPokerPoolNumLayer, int heapNum)
        {
            // Needs the table animation and at least five pool layers.
            if (null == aniTablePoker || tfPokerPoolNumLayers == null || tfPokerPoolNumLayers.Length < 5)
            {
                return 0f;
            }
            PokerScripts scriptsCurPoker = null;
            // The moving card is the first PokerScripts found when scanning layers from index 0.
            for (int i = 0; i < tfPokerPoolNumLayers.Length; i++)
            {
                scriptsCurPoker = tfPokerPoolNumLayers[i].GetComponentInChildren<PokerScripts>();
                if (null != scriptsCurPoker)
                {
                    break;
                }
            }
            if (null == scriptsCurPoker)
            {
                return 0f;
            }
            Transform tfCurPoker = scriptsCurPoker.transform;
            tfCurPoker.localPosition = Vector3.zero;
            tfCurPoker.localEulerAngles = Vector3.zero;
            tfCurPoker.localScale = Vector3.one;
            float waitTimse = 0f;
            // The card starts under the topmost layer, then steps down one layer every
            // oneMoveTime.
            SetPokerNewTransform(tfCurPoker, tfPokerPoolNumLayers[tfPokerPoolNumLayers.Length - 1]);
            float totalMoveTime = 0.35f;
            // With five layers the loop visits layers 3, 2 and 1 at about 0.117 s, 0.233 s and
            // 0.35 s. Dividing by 3 spreads those three steps evenly across totalMoveTime.
            float oneMoveTime = totalMoveTime / 3f;
            for (int i = tfPokerPoolNumLayers.Length - 2; i >= 1; i--)
            {
                waitTimse += oneMoveTime;
                StartShuffleCard(waitTimse, tfCurPoker, tfPokerPoolNumLayers[i]);
            }
            PlayPokerHeapNumAppearAni(heapNum, totalMoveTime);
            // A separate sequence applies layer 1 again at totalMoveTime, the same moment as the
            // last step, so the card ends under layer 1.
            Sequence seqMoveTime = DOTween.Sequence();
            seqMoveTime.AppendInterval(totalMoveTime)
                .AppendCallback(() =>
                 {
                     SetPokerNewTransform(tfCurPoker, tfPokerPoolNumLayers[1]);
                 });

            // The card steps and the count-up are already scheduled here, so they still run if the
            // Shuffle clip is missing and 0 is returned. The value returned is the clip's length,
            // not totalMoveTime.
            AnimationClip aniClip = aniTablePoker.GetClip("Shuffle");
            if (null == aniClip)
            {
                return 0f;
            }
            aniTablePoker.Play(aniClip.name);
            return aniClip.length;
        }

        /// <summary>
        /// 开始洗牌
        /// </summary>
        /// <param name="waitTime">等待时间</param>
        /// <param name="tfCurPoker">Tf current poker.</param>
        /// <param name="tfParent">Tf parent.</param>
        public void StartShuffleCard(float waitTime, Transform tfCurPoker, Transform tfParent)
        {
            // Each call builds its own sequence and keeps no handle to it. Steps for one card are
            // ordered only by their wait times.
            Sequence seqParent = DOTween.Sequence();
            seqParent.AppendInterval(waitTime)
                .AppendCallback(() =>
                {
                    SetPokerNewTransform(tfCurPoker, tfParent);
                });
        }

        /// <summary>
        /// 设置父节点并初始化转向
        /// </summary>
        /// <param name="tfCurPoker">Tf current poker.</param>
        /// <param name="tfParent">Tf parent.</param>
        public void SetPokerNewTransform(Transform tfCurPoker, Transform tfParent)
        {
            // SetParent keeps the world pose by default. Zeroing local position, rotation and
            // scale afterwards snaps the card exactly onto the parent.
            tfCurPoker.SetParent(tfParent);
            tfCurPoker.localPosition = Vector3.zero;
            tfCurPoker.localEulerAngles = Vector3.zero;
            tfCurPoker.localScale = Vector3.one;
        }

        /// <summary>
        /// 清除界面状态
        /// </summary>
        public void ClearView()
        {
            // If either pile model is missing, the method returns before changing anything.
            if (null == tfPokerPoolAni ||
                null == tfPokerHeapAnim)
            {
                TFDebugLog.Error("PlayerinfoView::ClearView  param is null");
                return;
            }

            // Card objects go back through PokerFactory before flags, buttons and layers are
            // reset.
            _clearPokerHeapPoker();
            ClearPokerPoolPoker();
            if (null != goJokerPoker)
            {
                PokerFactory.Instance.DestroyCardUI(goJokerPoker);
                goJokerPoker = null;
            }
            ShowPokerHeapBack(false);
            ShowJokerPokerArea(false);
            SetDrawPokerEnable(false);
            ShowPokerPool(false);
            ShowPokerHeapLightTip(false);
            ShowPokerPoolLightTip(false, false);
            // The heap is shown at layer 4 (full) and the pool at layer 0 (empty).
            ShowDefaultNumLayer(tfPokerHeapNumLayers, 4);
            ShowDefaultNumLayer(tfPokerPoolNumLayers, 0);
            textLeftPokerNum.text = string.Empty;
            bEnableDrawJokerPoker = true;
            ShowDrawJokerTips(false);
            // Effects and the pending Joker flop sequence are cleared last. Killing the sequence
            // stops WaitFinishPlayFlopJokerAni from running against the Joker card destroyed
            // above.
            _despawnJokerEffect();
            _resetOpenJokerCardAniState();
            DespawnPoolPokerLight();
        }

        /// <summary>
        /// 清除牌堆顶部的卡牌
        /// </summary>
        private void _clearPokerHeapPoker()
        {
            // Passing true includes inactive children, so hidden cards are destroyed too.
            PokerScripts[] pokers = tfPokerHeapAnim.GetComponentsInChildren<PokerScripts>(true);
            foreach (PokerScripts script in pokers)
            {
                if (null != script)
                {
                    PokerFactory.Instance.DestroyCardUI(script.gameObject);
                }
            }
        }

        /// <summary>
        /// 清除池子顶部的卡牌
        /// </summary>
        public void ClearPokerPoolPoker()
        {
            PokerScripts[] pokers = tfPokerPoolAni.GetComponentsInChildren<PokerScripts>(true);
            foreach (PokerScripts script in pokers)
            {
                if (null != script)
                {
                    PokerFactory.Instance.DestroyCardUI(script.gameObject);
                }
            }
            // Once this is null, the next UpdatePokerPoolView creates a new card instead of
            // reusing a destroyed one.
            goPoolTopPoker = null;
        }

        /// <summary>
        /// 显示牌堆或者池子显示层次数
        /// </summary>
        /// <param name="tfNumLayers">Tf num layers.</param>
        /// <param name="layer">Layer.</param>
        public void ShowDefaultNumLayer(Transform[] tfNumLayers, int layer = 0)
        {
            if (tfNumLayers == null)
            {
                return;
            }
            for (int i = 0; i < tfNumLayers.Length; i++)
            {
                // If layer is out of range, the method returns on the first pass and leaves every
                // layer as it was. A negative layer hides them all. Otherwise only that one index
                // stays active.
                if (layer >= tfNumLayers.Length)
                {
                    return;
                }
                tfNumLayers[i].gameObject.SetActive(i == layer);
            }
        }

        public void ShowJokerPokerArea(bool isShow)
        {
            if (null == tfJokerPokerPoint)
            {
                return;
            }
            tfJokerPokerPoint.gameObject.SetActive(isShow);
        }

        public void ShowPokerPool(bool isShow)
        {
            if (null == goPokerPool)
            {
                return;
            }
            goPokerPool.SetActive(isShow);
        }
        #endregion

        #region "按钮事件"
        public void OnClickPokerHeapBtn(GameObject go)
        {
            // Deck draws are sent without checking bEnableDrawJokerPoker, which guards only the
            // pool button.
            m_globalDispatcher.Dispatch(PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD, DrawCardType.Deck);
        }
        public void OnClickPokerPoolBtn(GameObject go)
        {
            if (bEnableDrawJokerPoker)
            {
                m_globalDispatcher.Dispatch(PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD, DrawCardType.PokerPool);
            }
            else
            {
                //提示禁止抽牌
               ShowDrawJokerTips(2f);
            }
        }
        #endregion

        #region "Joker feature"
        /// <summary>
        /// Shows the draw joker tips.
        /// </summary>
        /// <returns>The draw joker tips.</returns>
        /// <param name="appearTime">Appear time.</param>
        public float ShowDrawJokerTips(float appearTime = 2f)
        {
            if (null == goDrawJokerTips)
            {
                TFDebugLog.Error("PokerPoolView:ShowDrawJokerTips,goDrawJokerTips is null");
                return 0f;
            }
            // A tip already on screen is not restarted, and the call returns 0.
            if (goDrawJokerTips.activeSelf)
            {
                //提示已经显示
                return 0f;
            }
            // The bool literal picks the bool overload below, which sets the localized text
            // through CommonTool.UpdateTip.
            ShowDrawJokerTips(true);
            Animation aniDraw = goDrawJokerTips.GetComponent<Animation>();
            if (null == aniDraw)
            {
                return 0f;
            }
            float waitTime = aniDraw.clip.length > appearTime ? aniDraw.clip.length : appearTime - aniDraw.clip.length;
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(waitTime)
                .AppendCallback(() =>
                    {
                        ShowDrawJokerTips(false);
                    });
            return appearTime;
        }

        public void ShowDrawJokerTips(bool isShow)
        {
            // Used both to show and to hide the tip. ClearView and the delayed callback pass
            // false.
            CommonTool.UpdateTip(goDrawJokerTips, 
                                 isShow, 
                                 Language.Instance.getStringWithKey("TableTips.DrawJokerPokerTips"));
        }

        /// <summary>
        /// 翻开牌堆的最上面那张牌
        /// </summary>
        /// <returns>The open joker card ani.</returns>
        /// <param name="m_poker">M poker.</param>
        public float PlayOpenJokerCardAni(Poker m_poker)
        {
            string jokerAni = "Joker_Flop";
            // The card is created under tfPokerHeapAnim so it moves with the table animation.
            // goJokerPoker is assigned before the PokerScripts check, so ClearView can still
            // destroy it if 0 is returned.
            goJokerPoker = PokerFactory.Instance.CreateCardUI(m_poker, tfPokerHeapAnim, CardProperty.BIG_CARD);
            PokerScripts scriptPoker = goJokerPoker.GetComponent<PokerScripts>();
            if (null == scriptPoker)
            {
                return 0f;
            }
            AudioManager.Instance.SoundPlay(AudioType.Table_CreatJoker, 1f);
            //播放特效
            Sequence seqFlopDelay = DOTween.Sequence();
            // The Joker particle spawns 0.9 s in, and only if aniTablePoker is still playing at
            // that moment.
            seqFlopDelay.AppendInterval(0.9f)
                .AppendCallback(() =>
                    {
                        //这里需要判断一下动画是否正常播放，否则动画未播放其粒子效果会在地图出播放
                        if (aniTablePoker.isPlaying)
                        {
                            tfEF_Joker = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_Joker, goJokerPoker.transform);
                        }
                    });
            // Temporary canvases lift the card above the table: sorting order 3 for the face, 4
            // for the card root and the Joker image. WaitFinishPlayFlopJokerAni removes them.
            AddCanvas(scriptPoker.goPokerFace, 3);
            AddCanvas(goJokerPoker, 4);
            AddCanvas(scriptPoker.goImageJoker, 4);
            AnimationClip clipJokerFlop = aniTablePoker.GetClip(jokerAni);
            if (clipJokerFlop != null)
            {
                // Stops any running clip and toggles the animation object off and on, so
                // Joker_Flop is played from a stopped state.
                aniTablePoker.Stop();
                aniTablePoker.gameObject.SetActive(false);
                aniTablePoker.gameObject.SetActive(true);
                aniTablePoker.Play(jokerAni);
                float moveTime = 0.25f;	//Joker移动时间
                // Any earlier flop sequence is killed first, so only the newest card gets the
                // finishing move.
                _killSeqOpenJokerCardAni();
                seqOpenJokerCardAni = DOTween.Sequence();
                seqOpenJokerCardAni.AppendInterval(clipJokerFlop.length).AppendCallback(()=>{
                    WaitFinishPlayFlopJokerAni(clipJokerFlop, goJokerPoker, moveTime);
                });
                // The duration covers the flop plus the 0.25 s move. For example, a 1.5 s clip
                // returns 1.75 s.
                return clipJokerFlop.length + moveTime;
            }
            return 0f;
        }
        /// <summary>
        /// Used by ClearView: stops the table animation, puts the heap model back in its rest pose
        /// and drops any pending flop callback.
        /// </summary>
        private void _resetOpenJokerCardAniState()
        {
            if(null != aniTablePoker && aniTablePoker.isPlaying)
            {
                aniTablePoker.Stop();
            }
            _resetTfPokerHeapAnimPos();
            _killSeqOpenJokerCardAni();
        }
        private void _killSeqOpenJokerCardAni()
        {
            if(null == seqOpenJokerCardAni)
            {
                return;
            }
            if(TweenExtensions.IsActive(seqOpenJokerCardAni))
            {
                //需要杀死tween动画回调，避免destroy的物体还会受到这个回调使用，导致被意外销毁
                TweenExtensions.Kill(seqOpenJokerCardAni, false);
            }
            seqOpenJokerCardAni = null;
        }

        /// <summary>
        /// 增加显示层级
        /// </summary>
        /// <param name="go">GameObject.</param>
        /// <param name="layer">Layer.</param>
        private void AddCanvas(GameObject go, int layer)
        {
            if (null == go)
            {
                return;
            }
            Canvas layerCanvas = go.AddComponent<Canvas>();
            // overrideSorting makes this nested canvas sort on its own sortingOrder instead of
            // inheriting its parent canvas's order.
            layerCanvas.overrideSorting = true;
            layerCanvas.sortingOrder = layer;
        }

        /// <summary>
        /// 移除添加的显示层级
        /// </summary>
        /// <param name="go">GameObject.</param>
        private void RemoveCanvas(GameObject go)
        {
            if (null == go)
            {
                return;
            }
            Canvas layerCanvas = go.GetComponent<Canvas>();
            if (null == layerCanvas)
            {
                return;
            }
            // DestroyImmediate removes the canvas at once, so the card returns to its parent's
            // sorting before it is reparented and moved in the same call.
            GameObject.DestroyImmediate(layerCanvas);
        }
        /// <summary>
        /// Jonker翻牌播放完成回调
        /// </summary>
        /// <param name="aniClip">Animation clip.</param>
        /// <param name="goPoker">GameObject poker.</param>
        private void WaitFinishPlayFlopJokerAni(AnimationClip aniClip,//播放的动画
                                                        GameObject goPoker,//播放的牌
                                                        float aniTime)//尾部播放时间
        {
            if (null == goPoker)
            {
                return;
            }

            //移除层级设置
            PokerScripts scriptPoker = goPoker.GetComponent<PokerScripts>();
            if (null == scriptPoker)
            {
                return;
            }
            // Removes the three sorting canvases that PlayOpenJokerCardAni added.
            RemoveCanvas(scriptPoker.goPokerFace);
            RemoveCanvas(goPoker);
            RemoveCanvas(scriptPoker.goImageJoker);
            //Jonker移动动画
            goPoker.transform.SetParent(tfJokerPokerPoint);
            goPoker.transform.DOLocalMove(new Vector3(-58.6f, -11.4f, 0), aniTime)
                .OnComplete(_onCompletePlayFlopJokerAni);
            //销毁特效对象
            _despawnJokerEffect();
        }

        private void _despawnJokerEffect()
        {
            if (null != tfEF_Joker)
            {
                ObjectPoolHelper.Instance.DespawnPrefab(ref tfEF_Joker, ObjectPoolHelper.ParticlePoolName);
            }
        }

        /// <summary>
        /// 播放joker动画完成回调
        /// </summary>
        private void _onCompletePlayFlopJokerAni()
        {
            // Puts the heap model back in its rest pose after the flop animation has moved it,
            // then pins the Joker card to its final local pose.
            _resetTfPokerHeapAnimPos();
            _resetJokerPokerTransform();
        }

        /// <summary>
        /// 重置Joker卡牌坐标信息
        /// </summary>
        private void _resetJokerPokerTransform()
        {
            if (null == goJokerPoker)
            {
                return;
            }
            // This position must match the DOLocalMove target in WaitFinishPlayFlopJokerAni.
            // UpdateJokerPoker also applies this pose to a newly created card.
            goJokerPoker.transform.localPosition = new Vector3(-58.6f, -11.4f, 0);
            goJokerPoker.transform.localEulerAngles = new Vector3(174.8f, 180f, -90f);
            goJokerPoker.transform.localScale = Vector3.one;
        }

        private void _resetTfPokerHeapAnimPos()
        {
            if (null != tfPokerHeapAnim)
            {
                // This is the same rest pose that Start saves into v3SavePokerHeapAnimPos.
                tfPokerHeapAnim.localPosition = new Vector3(3.7f, -3.3f, 0);
                tfPokerHeapAnim.localEulerAngles = new Vector3(5.2f, 0f, 0f);
                tfPokerHeapAnim.localScale = new Vector3(0.99f, 0.94f, 1f);
            }
        }


        /// <summary>
        /// 归位卡牌点中出现的
        /// </summary>
        /// <returns>The star appear ani.</returns>
        public float PlayStarAppearAni()
        {
            float waitTimse = 0f;
            // Only a wildcard top pool card gets the star. Otherwise the method returns 0 and
            // schedules nothing.
            if (_isWildcardFirstCard())
            {
                if (null == goPoolTopPoker)
                {
                    return 0f;
                }
                PokerScripts poolTopPokerScripts = goPoolTopPoker.GetComponent<PokerScripts>();
                if (null == poolTopPokerScripts)
                {
                    return 0f;
                }
                // Waits for the length of the Star_Appear Spine clip. Then _completeStarAni shows
                // the Joker image that FirstCard hid and returns the effect to the pool.
                waitTimse = _spawnPrefab("Star_Appear", poolTopPokerScripts.goImageJoker.transform);
                Sequence seqStar = DOTween.Sequence();
                seqStar.AppendInterval(waitTimse)
                   .AppendCallback(_completeStarAni);
            }
            return waitTimse;
        }

        private void _completeStarAni()
        {
            _showFirstCardStar(true);
            _despawnPrefab();
        }

        /// <summary>
        /// 生成一个预制件
        /// </summary>
        /// <returns>时间</returns>
        /// <param name="aniName">Ani name.</param>
        private float _spawnPrefab(string aniName, Transform tfParent, bool isLoop = false)
        {
            // Only one EF_AfterDeclare instance is kept, so a previous one is returned to the pool
            // first.
            if (null != tfEF_AfterDeclare)
            {
                _despawnPrefab();
            }
            tfEF_AfterDeclare = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName,
                PrefabName.EF_AfterDeclare, tfParent);
            if (null == tfEF_AfterDeclare)
            {
                return 0f;
            }
            // The duration comes from CommonTool.PlaySpineAni. If the spawn fails, 0 is returned
            // before this point.
            float fTime = CommonTool.PlaySpineAni(aniName, tfEF_AfterDeclare, isLoop);
            return fTime;
        }

        /// <summary>
        /// 销毁生成的预制件
        /// </summary>
        private void _despawnPrefab()
        {
            if (null != tfEF_AfterDeclare)
            {
                ObjectPoolHelper.Instance.DespawnPrefab(ref tfEF_AfterDeclare, ObjectPoolHelper.ParticlePoolName);
            }
        }

        /// <summary>
        /// 翻开第一张弃牌
        /// </summary>
        /// <returns>The card.</returns>
        /// <param name="m_poker">M poker.</param>
        public float FirstCard(Poker m_poker)
        {
            if (tfPokerPoolNumLayers == null || tfPokerPoolNumLayers.Length == 0)
            {
                return 0f;
            }
            // The first discard is placed under pool layer 0.
            goPoolTopPoker = PokerFactory.Instance.CreateCardUI(m_poker,
                tfPokerPoolNumLayers[0],
                CardProperty.BIG_CARD);
            if (null == goPoolTopPoker)
            {
                return 0f;
            }
            // A wildcard starts with its Joker image hidden, and PlayStarAppearAni reveals it
            // later.
            if (_isWildcardFirstCard())
            {
                _showFirstCardStar(false);
            }
            string jokerAni = "Flop";
            AnimationClip clipJokerFlop = aniDiscardPoker.GetClip(jokerAni);
            // If the Flop clip is missing, the card stays created and 0 is returned without the
            // sound.
            if (null == clipJokerFlop)
            {
                return 0f;
            }
            AudioManager.Instance.SoundPlay(AudioType.Table_FlopFirstPoker, 1f);
            aniDiscardPoker.Play(jokerAni);
            Sequence seqFlop = DOTween.Sequence();
            // After the clip's length, the card's local pose is zeroed so it lies under layer 0
            // the same way UpdatePokerPoolView places cards.
            seqFlop.AppendInterval(clipJokerFlop.length)
                .AppendCallback(() =>
                    {
                        goPoolTopPoker.transform.localPosition = Vector3.zero;
                        goPoolTopPoker.transform.localEulerAngles = Vector3.zero;
                        goPoolTopPoker.transform.localScale = Vector3.one;
                    });
            return clipJokerFlop.length;
        }

        private bool _isWildcardFirstCard()
        {
            if (null == goPoolTopPoker)
            {
                return false;
            }
            PokerScripts scriptPoker = goPoolTopPoker.GetComponent<PokerScripts>();
            if (null == scriptPoker)
            {
                return false;
            }
            // Reads the card data held on PokerScripts. Returns false when there is no top card or
            // no script.
            return scriptPoker.m_poker.IsWildcardPoker;
        }

        private void _showFirstCardStar(bool isShow)
        {
            if (null == goPoolTopPoker)
            {
                return;
            }
            PokerScripts scriptPoker = goPoolTopPoker.GetComponent<PokerScripts>();
            if (null == scriptPoker)
            {
                return;
            }
            scriptPoker.ShowImgJoker(isShow);
        }
        #endregion

        #region "其他"
        /// <summary>
        /// 更新庄家位置
        /// </summary>
        /// <returns>庄家动画时间.</returns>
        /// <param name="posid">庄家坐标.</param>
        /// <param name="fTime">时间.</param>
        public float PlayChangeDealerAnim(int posid, float fTime = 0.5f)
        {
            if (tfsDealerPos == null)
            {
                return 0f;
            }
            // A posid past the end, or a missing marker, is logged and returns 0.
            if (posid >= tfsDealerPos.Length || null == tfDealer)
            {
                TFDebugLog.Error("PlayerinfoView::PlayChangeDealerAnim is error, posid : ",
                    posid,
                    ", count : ",
                    tfsDealerPos.Length);
                return 0f;
            }
            Vector3 endPos = tfsDealerPos[posid].position;
            // A visible marker slides from where it is. Duration(true) includes loops, so for this
            // single tween it equals fTime, for example 0.5 s.
            if(tfDealer.gameObject.activeSelf)
            {
                Tweener toAnim = tfDealer.DOMove(endPos, fTime);
                return toAnim.Duration(true);
            }
            // A hidden marker is shown and placed directly, so its first placement has no tween
            // and returns 0.
            ShowDealerObj(true);
            tfDealer.position = endPos;
            return 0f;
        }

        public void UpdatePokerPoolView(Poker m_poolTopPoker, int poolNum, Transform tfPoolNumLayer)
        {
            // After a clear, the first call creates the card. Later calls reuse it: reparent it to
            // the given layer, swap its card data and zero its local pose.
            if (null == goPoolTopPoker)
            {
                goPoolTopPoker = PokerFactory.Instance.CreateCardUI(m_poolTopPoker,
                    tfPoolNumLayer,
                    CardProperty.BIG_CARD);
            }
            else
            {
                goPoolTopPoker.transform.SetParent(tfPoolNumLayer);
                PokerScripts scriptPoker = goPoolTopPoker.GetComponent<PokerScripts>();
                if (null != scriptPoker)
                {
                    scriptPoker.UpdatePokerInfo(m_poolTopPoker, CardProperty.BIG_CARD);
                }
                goPoolTopPoker.transform.localPosition = Vector3.zero;
                goPoolTopPoker.transform.localEulerAngles = Vector3.zero;
                goPoolTopPoker.transform.localScale = Vector3.one;
            }
        }

        public void UpdateJokerPoker(Poker m_jokerPoker)
        {
            // An existing Joker card gets new card data but is not moved. A new one is created at
            // the Joker point and given the fixed final pose; if the point is missing, nothing is
            // created.
            if (null == goJokerPoker)
            {
                if (null == tfJokerPokerPoint)
                {
                    return;
                }
                goJokerPoker = PokerFactory.Instance.CreateCardUI(m_jokerPoker,
                    tfJokerPokerPoint,
                    CardProperty.BIG_CARD);
                _resetJokerPokerTransform();
            }
            else
            {
                PokerScripts scriptPoker = goJokerPoker.GetComponent<PokerScripts>();
                if (null != scriptPoker)
                {
                    scriptPoker.UpdatePokerInfo(m_jokerPoker, CardProperty.BIG_CARD);
                }
            }
        }

        /// <summary>
        /// 直接跳转到庄家位置（用于游戏中断之后重连）
        /// </summary>
        /// <param name="posId">庄家坐标.</param>
        public void UpdateDealerPos(int posId)
        {
            // Snaps the marker into place without a tween and checks both ends of the range before
            // showing it.
            if (null != tfDealer && tfsDealerPos != null && posId >= 0 && posId < tfsDealerPos.Length)
            {
                tfDealer.position = tfsDealerPos[posId].position;
                ShowDealerObj(true);
            }
        }
        /// <summary>
        /// 显示庄家显示标志
        /// </summary>
        /// <param name="isShow">If set to <c>true</c> is show.</param>
        public void ShowDealerObj(bool isShow)
        {
            if (null == tfDealer)
            {
                TFDebugLog.Error("PokerPoolView:ShowDealerObj,tfDealer is null");
            }
            tfDealer.gameObject.SetActive(isShow);
        }
        public bool IsDealerObjActive()
        {
            if (null == tfDealer)
            {
                TFDebugLog.Error("PokerPoolView:ShowDealerObj,tfDealer is null");
            }
            return tfDealer.gameObject.activeSelf;
        }

        /// <summary>
        /// 显示牌堆顶部的背面
        /// </summary>
        /// <param name="isShow">If set to <c>true</c> is show.</param>
        public void ShowPokerHeapBack(bool isShow)
        {
            if (null == tfPokerHeapBack)
            {
                TFDebugLog.DebugLog("PokerPoolView:ShowPokerHeapBack,tfPokerHeapBack is null");
                return;
            }
            // Hiding the heap back also hides the count label, and showing it shows the label with
            // whatever text it holds.
            tfPokerHeapBack.gameObject.SetActive(isShow);
            //隐藏上方牌堆牌堆数量
            ShowPokerHeapLeftCardNumObj(isShow);
        }
        #endregion
    }
}

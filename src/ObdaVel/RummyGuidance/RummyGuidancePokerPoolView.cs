/*
 * Drives the draw area of a rummy guidance table: the face-down heap, the face-up pool, the joker
 * slot and the dealer marker. Start runs Init, which clears the view, sends the key transforms
 * over the global dispatcher and looks up the light-tip effects. Most play methods start a legacy
 * Animation clip, schedule the follow-up steps with DOTween sequences, and return the clip length
 * so the caller can wait. Shared references (goJokerPoker, goPoolTopPoker and the pooled effect
 * transforms) carry state between calls, and ClearView destroys or releases them and restores the
 * default layout. Button clicks do not change the view; they dispatch CMD_APPLY_DRAW_CARD, and the
 * pool click is gated by a flag the caller sets.
 */
using DG.Tweening;
using Gaple;
using Gaple.Table;
using ObdaVel.Poker_Card.Rummy;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaVel.RummyGuidance
{
    /// <summary>
    /// Every public field is an inspector reference; the private ones are created or found at
    /// runtime and reset by ClearView.
    /// </summary>
    public class RummyGuidancePokerPoolView : EventView
    {
        //暗牌动画Node
        public Transform tfPokerHeapAnim;
        //桌面暗牌动画
        public Animation aniTablePoker;
        // 明牌动画
        public Transform tfPokerPoolAni;
        // 弃牌动画
        public Animation aniDiscardPoker;
        //庄家对象
        public Transform tfDealer;
        //庄家位置点
        public Transform[] tfsDealerPos;
        //桌面牌组
        public GameObject goTablePoker;
        //暗牌
        public GameObject goPokerHeap;
        //明牌
        public GameObject goPokerPool;
        //暗牌背面层数
        public Transform[] tfPokerHeapNumLayers;
        //明牌背面层数
        public Transform[] tfPokerPoolNumLayers;
        //剩余牌个数
        public Text textLeftPokerNum;
        // 暗牌按扭
        public Button btnPokerHeap;
        // 明牌按扭
        public Button btnPokerPool;
        //王牌显示位置
        public Transform tfJokerPokerPoint;
        //暗牌背面
        public Transform tfPokerHeapBack;
        //暗牌入口特效
        public Transform tfEffectPokerHeapLightTipPoint;
        //明牌入口特效
        public Transform tfEffectPokerPoolLightTipPoint;
        // 摸王牌限制提示
        public GameObject goDrawJokerTips;
        //暗牌入口特效
        Transform tfEffectPokerHeapLightTip;
        //明牌入口特效
        Transform tfEffectPokerPoolLightTip;
        // 明牌特殊入口特效（宣告赢牌后可用，光圈暗示可出牌）
        Transform tfSpecialEffectPokerPoolLightTip;
        // 王牌
        private GameObject goJokerPoker;
        // 最上面公开的明牌
        private GameObject goPoolTopPoker;
        // 翻开时的闪亮特效
        Transform tfEF_Joker;
        //翻开后的闪亮特效
        Transform tfEF_AfterDeclare;
        //桌牌的倒计时时间
        private int countDownTime;
        //当前poker pool显示的背面层数
        private int curPokerPoolNumLayer;
        // 翻开万能王动画Sequence
        Sequence seqOpenJokerCardAni;
        /// <summary>
        /// Pooled highlight spawned under the pool card while the special pool tip is shown;
        /// DespawnPrefab receives it by ref so the helper can clear the field.
        /// </summary>
        Transform tfEfPoolPokerLight;
        /// <summary>
        /// Local position of tfPokerHeapAnim captured in Start after Init has run.
        /// </summary>
        private Vector3 v3SavePokerHeapAnimPos = Vector3.zero;
        // 可否摸王牌状态
        bool bEnableDrawJokerPoker = true;
      
        /// <summary>
        /// Injected by the Strange context; Init and the click handlers call it directly, so it
        /// must be set before Start reaches Init.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        /// <summary>
        /// base.Start runs first so the view is set up before Init uses the injected dispatcher.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Init();
            if (null != tfPokerHeapAnim)
            {
                // Captured after Init, so when ClearView ran fully this holds the fixed pose from
                // _resetTfPokerHeapAnimPos, (3.7, -3.3, 0).
                v3SavePokerHeapAnimPos = tfPokerHeapAnim.localPosition;
            }
        }

        /// <summary>
        /// Resets the view, publishes the anchor transforms and caches the tip effects; Start calls
        /// it, and it can be called again for a fresh table.
        /// </summary>
        public void Init()
        {
            ShowDealerObj(false);
            ClearView();
            // The five transforms go in a fixed order, so whatever handles this event depends on
            // that order; textLeftPokerNum is read without a null check and must be assigned.
            m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.PokerPoolCtrlEvent.CMD_SAVE_POKER_POINT_DATA, new object[] { tfPokerHeapAnim, tfPokerPoolAni, tfPokerHeapNumLayers, tfPokerPoolNumLayers, textLeftPokerNum.transform });
            if (null != tfEffectPokerHeapLightTipPoint)
            {
                tfEffectPokerHeapLightTip = tfEffectPokerHeapLightTipPoint.transform.Find("EF_PokerTip_Table_Normal");
            }
            if (null != tfEffectPokerPoolLightTipPoint)
            {
                // The normal and highlight effects are both children of the pool tip point;
                // ShowPokerPoolLightTip keeps at most one of them on.
                tfEffectPokerPoolLightTip = tfEffectPokerPoolLightTipPoint.transform.Find("EF_PokerTip_Table_Normal");
            }
            if (null != tfEffectPokerPoolLightTipPoint)
            {
                tfSpecialEffectPokerPoolLightTip = tfEffectPokerPoolLightTipPoint.transform.Find("EF_PokerTip_Table_Highlight");
            }
        }

        #region 触发操作选项提示光效

        // 显示暗牌操作光效
        public void ShowPokerHeapLightTip(bool isShow)
        {
            // If the effect child was not found in Init, the call does nothing.
            if (null == tfEffectPokerHeapLightTip)
            {
                return;
            }
            tfEffectPokerHeapLightTip.gameObject.SetActive(isShow);
        }

        // 显示明牌操作光效
        public void ShowPokerPoolLightTip(bool isShowNormalLight, bool isShowSpecialLight = false)
        {
            if (null == tfEffectPokerPoolLightTip)
            {
                return;
            }
            //特殊光效和正常光效不能同存，优先级：specialTip -> normalTip
            if (isShowSpecialLight)
            {
                // Example: (true, true) turns the normal tip off, the highlight on and spawns the
                // card light; (true, false) shows only the normal tip and releases the light.
                isShowNormalLight = false;
            }
            tfEffectPokerPoolLightTip.gameObject.SetActive(isShowNormalLight);
            // Without a highlight child the special state and the card light are skipped, even
            // when isShowSpecialLight is true.
            if (null == tfSpecialEffectPokerPoolLightTip)
            {
                return;
            }
            tfSpecialEffectPokerPoolLightTip.gameObject.SetActive(isShowSpecialLight);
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
        /// Puts the pooled highlight on the card in the first active pool layer; if no layer is
        /// active, pokerLayer stays 0 and layer 0 is used.
        /// </summary>
        public void SpawnPoolPokerLight()
        {
            // Releasing first keeps at most one light alive, because the field would otherwise
            // lose track of the earlier spawn.
            DespawnPoolPokerLight();
            int pokerLayer = 0;
            for (int i = 0; i < tfPokerPoolNumLayers.Length; i++)
            {
                var curPoolPokerLayer = tfPokerPoolNumLayers[i];
                if (null == curPoolPokerLayer)
                {
                    continue;
                }
                if (curPoolPokerLayer.gameObject.activeSelf)
                {
                    pokerLayer = i;
                    break;
                }
            }
            // The light is parented to the card itself, so it follows the card when it is moved.
            var pokerCtrl = tfPokerPoolNumLayers[pokerLayer].GetComponentInChildren<ObdaVel.Table.Rummy.PokerScripts>();
            tfEfPoolPokerLight = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_HandCardGroupLight_Name, pokerCtrl.transform);
        }

        public void DespawnPoolPokerLight()
        {
            ObjectPoolHelper.Instance.DespawnPrefab(ref tfEfPoolPokerLight, ObjectPoolHelper.ParticlePoolName);
        }
        #endregion

        #region 扑克显示、隐藏处理

        /// <summary>
        /// 发牌
        /// </summary>
        public float PlayPokerHeapAppearAni(int heapNum)
        {
            // Returns the clip length so the caller can wait for the heap to finish appearing;
            // returns 0 when the Animation or the PokerHeap_Appear clip is missing.
            if (null == aniTablePoker)
            {
                TFDebugLog.Error("PlayerinfoView::PlayPokerHeapAppearAni aniTablePoker is null");
                return 0;
            }

            AnimationClip aniClip = aniTablePoker.GetClip("PokerHeap_Appear");
            if (null == aniClip)
            {
                return 0;
            }
            aniTablePoker.Play(aniClip.name);
            // The counter runs for the same length as the clip, so the number climbs while the
            // heap appears.
            PlayPokerHeapNumAppearAni(heapNum, aniClip.length);
            return aniClip.length;
        }

        /// <summary>
        /// 牌层数显示
        /// </summary>
        /// <param name="heapNum">总层数</param>
        /// <param name="aniTime">变化时间</param>
        public void PlayPokerHeapNumAppearAni(int heapNum, float aniTime)
        {
            int curHeapNum = 0;
            // Tweens an integer from 0 to heapNum linearly; for heapNum 52 over 1 s it shows about
            // 26 at 0.5 s. The first updates at 0 hide the label, because ShowPokerHeapLeftCardNum
            // treats values below 1 as empty.
            DOTween.To(() => curHeapNum, x => curHeapNum = x, heapNum, aniTime).SetEase(Ease.Linear).OnUpdate(() =>
            {
                ShowPokerHeapLeftCardNum(curHeapNum);
            }).OnComplete(_onCompletePokerHeapNumAppearAni);
        }
        private void _onCompletePokerHeapNumAppearAni()
        {
            // Needs at least five heap layers; with fewer the label stays where it is.
            if (null == textLeftPokerNum || tfPokerHeapNumLayers == null || tfPokerHeapNumLayers.Length < 5)
            {
                return;
            }

            // Moves the label to the world position of the last heap layer once the count has
            // finished.
            textLeftPokerNum.transform.position = tfPokerHeapNumLayers[tfPokerHeapNumLayers.Length - 1].position;
        }

        // 设置抓牌是否可用
        public void SetDrawPokerEnable(bool isEnable)
        {
            // 暗牌抓牌按钮
            SetPokerHeapDrawPokerEnable(isEnable);
            // 明牌抓牌按钮
            SetPokerPoolDrawPokerEnable(isEnable);
        }

        /// <summary>
        /// Toggles the whole button object, so a disabled heap button is hidden rather than greyed
        /// out.
        /// </summary>
        public void SetPokerHeapDrawPokerEnable(bool isEnable)
        {
            if (null == btnPokerHeap)
            {

                TFDebugLog.Error("PlayerinfoView::SetPokerHeapDrawPokerEnable btnPokerHeap is null");
                return;
            }
            btnPokerHeap.gameObject.SetActive(isEnable);
        }

        public void SetPokerPoolDrawPokerEnable(bool isEnable)
        {
            // Same as the heap button, but for the pool button.
            if (null == btnPokerPool)
            {
                TFDebugLog.Error("PlayerinfoView::SetPokerHeapDrawPokerEnable btnPokerPool is null");
                return;
            }
            btnPokerPool.gameObject.SetActive(isEnable);
        }

        /// <summary>
        /// 明牌顶层牌是否可抓
        /// 顶层公牌获取方式：明牌倒数第二层底下的卡牌
        /// 有机会获取万能王的卡牌
        /// </summary>
        public void SetPokerPoolTopPokerDrawState(bool isEnableDraw)
        {
            // Read only by OnClickPokerPoolBtn; ClearView sets it back to true.
            bEnableDrawJokerPoker = isEnableDraw;
        }

        // 显示暗牌背面数量
        public void ShowPokerHeapLeftCardNumObj(bool isShow)
        {
            if (null == textLeftPokerNum)
            {
                TFDebugLog.Error("PlayerinfoView::ShowPokerHeapLeftCardNumObj textLeftPokerNum is null");
                return;
            }
            textLeftPokerNum.gameObject.SetActive(isShow); ;
        }

        public void ShowPokerHeapLeftCardNum(int num)
        {
            if (null == textLeftPokerNum)
            {
                TFDebugLog.Error("PlayerinfoView::ShowPokerHeapLeftCardNum  param is null");
                return;
            }
            // Zero and negative counts both hide the label; a positive count re-enables it before
            // writing the text.
            if (num < 1) // 传入数量为0，隐藏显示层.
            {
                ShowPokerHeapLeftCardNumObj(false);
            }
            else // 设置剩余数量
            {
                if (!textLeftPokerNum.gameObject.activeSelf)
                {
                    ShowPokerHeapLeftCardNumObj(true);
                }
                textLeftPokerNum.text = num.ToString();
            }
        }
 
        /// <summary>
        /// 洗明牌到暗牌的动画
        /// </summary>
        public float PlayShuffleCardAni(int curPokerPoolNumLayer, int heapNum)
        {
            // Needs the Animation and at least five pool layers, otherwise nothing moves and 0 is
            // returned.
            if (null == aniTablePoker || tfPokerPoolNumLayers == null || tfPokerPoolNumLayers.Length < 5)
            {
                return 0;
            }
            //获取当前明牌实例
            ObdaVel.Table.Rummy.PokerScripts tpCtrlPoker = null;
            // Takes the card from the first layer that holds one; the search stops at the first
            // match.
            for (int i = 0; i < tfPokerPoolNumLayers.Length; i++)
            {
                tpCtrlPoker = tfPokerPoolNumLayers[i].GetComponentInChildren<ObdaVel.Table.Rummy.PokerScripts>();
                if (null != tpCtrlPoker)
                {
                    break;
                }
            }

            if (null == tpCtrlPoker)
            {
                return 0;
            }

            Transform tfCurPoker = tpCtrlPoker.transform;
            // The card's pose is zeroed before it is parented to the top layer, so it starts the
            // steps from a known state.
            tfCurPoker.localPosition = Vector3.zero;
            tfCurPoker.localEulerAngles = Vector3.zero;
            tfCurPoker.localScale = Vector3.one;

            //当前牌原始面板是第一层
            float waitTime = 0;
            // The card first jumps to the last (topmost) pool layer and then steps down one layer
            // at a time.
            SetPokerNewTransform(tfCurPoker, tfPokerPoolNumLayers[tfPokerPoolNumLayers.Length - 1]);
            float delayTime = 0.35f;
            float timeInterval = delayTime / 3;
            // With five layers and 0.35 s, the steps fire at about 0.117 s (layer 3), 0.233 s
            // (layer 2) and 0.35 s (layer 1).
            for (int i = tfPokerPoolNumLayers.Length - 2; i >= 1; i--)
            {
                waitTime += timeInterval;
                StartShuffleCard(waitTime, tfCurPoker, tfPokerPoolNumLayers[i]);
            }
            //最后一个
            PlayPokerHeapNumAppearAni(heapNum, delayTime);
            // At 0.35 s, the same moment the heap counter reaches heapNum, the card is parented to
            // layer 1 once more.
            Sequence seqShuffleCardAni = DOTween.Sequence();
            seqShuffleCardAni.AppendInterval(delayTime).AppendCallback(() =>
            {
                SetPokerNewTransform(tfCurPoker, tfPokerPoolNumLayers[1]);
            });

            // The return value is the Shuffle clip length, not the 0.35 s of the card steps; if
            // the clip is missing, the steps already scheduled still run but 0 is returned.
            AnimationClip aniClip = aniTablePoker.GetClip("Shuffle");
            if (null == aniClip)
            {
                return 0;
            }
            aniTablePoker.Play(aniClip.name);
            return aniClip.length;
        }

        //条牌到明牌最顶层
        public void StartShuffleCard(float waitTime, Transform tfCurPoker, Transform tfParent)
        {
            // Fire-and-forget: the sequence is not stored, so ClearView does not stop it.
            Sequence seqStartShuffleCard = DOTween.Sequence();
            seqStartShuffleCard.AppendInterval(waitTime).AppendCallback(() =>
            {
                SetPokerNewTransform(tfCurPoker, tfParent);
            });
        }
        /// <summary>
        /// Reparents the card and zeroes its local pose so it sits exactly on the layer anchor.
        /// </summary>
        public void SetPokerNewTransform(Transform tfCurPoker, Transform tfParent)
        {
            tfCurPoker.SetParent(tfParent);
            tfCurPoker.localPosition = Vector3.zero;
            tfCurPoker.localEulerAngles = Vector3.zero;
            tfCurPoker.localScale = Vector3.one;
        }

        #endregion 扑克显示、隐藏处理


        #region 清理扑克处理

        public void ClearView()
        {
            // Both animation roots are needed for the child searches below; if either is missing,
            // nothing at all is reset.
            if (null == tfPokerPoolAni || null == tfPokerHeapAnim)
            {
                TFDebugLog.Error("PlayerinfoView::ClearView  param is null");
                return;
            }

            // 清空卡牌
            _clearPokerHeapPoker();
            ClearPokerPoolPoker();
            // The joker card is destroyed through PokerFactory, and the reference is cleared so
            // UpdateJokerPoker and PlayOpenJokerCardAni create a new one.
            if (null != goJokerPoker)
            {
                ObdaVel.Table.Rummy.PokerFactory.Instance.DestroyCardUI(goJokerPoker);
                goJokerPoker = null;
            }
            // 隐藏暗牌牌背和显示数
            ShowPokerHeapBack(false);
            // 隐藏王牌区域
            ShowJokerPokerArea(false);
            // 抓牌是按钮隐藏
            SetDrawPokerEnable(false);
            ShowPokerPool(false);
            // 提示光效
            ShowPokerHeapLightTip(false);
            ShowPokerPoolLightTip(false, false);
            //重置层数
            ShowDefaultNumLayer(tfPokerHeapNumLayers, 4);
            ShowDefaultNumLayer(tfPokerPoolNumLayers, 0);
            // The text is cleared so an old count does not flash when the label is shown again.
            textLeftPokerNum.text = string.Empty;
            // 抓牌启用状态
            bEnableDrawJokerPoker = true;

            // Stops the sparkle, the table animation and the pending joker hand-off so a queued
            // callback cannot move a card that was just destroyed.
            _despawnJokerEffect();
            _resetOpenJokerCardAniState();
            DespawnPoolPokerLight();
        }

        private void _clearPokerHeapPoker()
        {
            // includeInactive is true so hidden cards under the heap root are destroyed too.
            var pokerArr = tfPokerHeapAnim.GetComponentsInChildren<ObdaVel.Table.Rummy.PokerScripts>(true);
            foreach (var item in pokerArr)
            {
                if (null != item)
                {
                    ObdaVel.Table.Rummy.PokerFactory.Instance.DestroyCardUI(item.gameObject);
                }
            }
        }

        // 重置明牌区域
        public void ClearPokerPoolPoker()
        {
            // Destroys every card found under the pool animation root, including inactive ones.
            var pokerArr = tfPokerPoolAni.GetComponentsInChildren<ObdaVel.Table.Rummy.PokerScripts>(true);
            foreach (var item in pokerArr)
            {
                if (null != item)
                {
                    ObdaVel.Table.Rummy.PokerFactory.Instance.DestroyCardUI(item.gameObject);
                }
            }
            // Dropping the reference makes FirstCard and UpdatePokerPoolView create a new top card
            // instead of reusing an old one.
            goPoolTopPoker = null;
        }

        //重置区域
        public void ShowDefaultNumLayer(Transform[] tfNumLayers, int layer = 0)
        {
            // Leaves exactly one layer active, the one at index layer; a negative index hides all
            // of them.
            if (tfNumLayers == null)
            {
                return;
            }
            for (int i = 0; i < tfNumLayers.Length; i++)
            {
                // The bound does not depend on i, so an out-of-range layer returns on the first
                // pass and nothing is changed.
                if (layer >= tfNumLayers.Length)
                {
                    return;
                }
                tfNumLayers[i].gameObject.SetActive(i == layer);
            }
        }

            #endregion 清理扑克处理

        #region 王牌和明牌区

        // 显示王牌区域
        public void ShowJokerPokerArea(bool isShow)
        {
            if (null == tfJokerPokerPoint)
            {
                return;
            }
            tfJokerPokerPoint.gameObject.SetActive(isShow);
        }

        // 显示明牌根对象
        public void ShowPokerPool(bool isShow)
        {
            if (null == goPokerPool)
            {
                return;
            }
            goPokerPool.SetActive(isShow);
        }

        public void OnClickPokerHeapBtn(GameObject go)
        {
            // A heap click only requests a draw of type Deck; the view changes later, when the
            // result arrives.
            m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD, new object[] { ObdaVel.Table.Rummy.DrawCardType.Deck, 0 });
        }

        public void OnClickPokerPoolBtn(GameObject go)
        {
            // With joker drawing disabled, the pool click shows the limit tip instead of
            // requesting a draw.
            if (bEnableDrawJokerPoker)
            {
                m_globalDispatcher.Dispatch(ObdaVel.Table.Rummy.PokerPoolCtrlEvent.CMD_APPLY_DRAW_CARD,
                    new object[] { ObdaVel.Table.Rummy.DrawCardType.PokerPool, 0 });
            }
            else
            {
                ShowDrawJokerTips();
            }
        }

        public float ShowDrawJokerTips(float appearTime = 2f)
        {
            if (null == goDrawJokerTips)
            {
                TFDebugLog.Error("PokerPoolView:ShowDrawJokerTips,goDrawJokerTips is null");
                return 0;
            }

            // A tip already showing is left alone, so repeated clicks do not stack hide timers.
            if (goDrawJokerTips.activeSelf)
            {
                return 0;
            }

            // The tip is shown before the Animation is checked; without an Animation it stays
            // visible and 0 is returned.
            ShowDrawJokerTips(true);

            var ani = goDrawJokerTips.GetComponent<Animation>();
            if (null == ani)
            {
                return 0;
            }
            // The tip hides after the clip length when the clip is longer than appearTime,
            // otherwise after appearTime minus the clip length; for clip 0.5 s and appearTime 2 s
            // it hides at 1.5 s, for a 3 s clip at 3 s.
            float delayTime = ani.clip.length > appearTime ? ani.clip.length : (appearTime - ani.clip.length);
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(delayTime)
                .AppendCallback(() =>
                {
                    ShowDrawJokerTips(false);
                });
            return appearTime;
        }

        public void ShowDrawJokerTips(bool isShow)
        {
            // The overload with a bool shows or hides the tip and sets its localized text from the
            // DrawJokerPokerTips key.
            CommonTool.UpdateTip(goDrawJokerTips, isShow, Language.Instance.getStringWithKey("TableTips.DrawJokerPokerTips"));
        }
         
        /// <summary>
        /// 开万能王的动画
        /// </summary>
        public float PlayOpenJokerCardAni(Poker_Card.Rummy.Poker m_poker)
        {
            // The joker card is created under tfPokerHeapAnim so it moves with the flop animation,
            // then it is handed off to the joker slot. The method returns the clip length plus the
            // 0.25 s move.
            var ani = aniTablePoker;
            var aniName = "Joker_Flop";
            goJokerPoker = ObdaVel.Table.Rummy.PokerFactory.Instance.CreateCardUI(m_poker, tfPokerHeapAnim, ObdaVel.Table.Rummy.CardProperty.BIG_CARD);
            var pokerCtrl = goJokerPoker.GetComponent<ObdaVel.Table.Rummy.PokerScripts>();
            if (null == pokerCtrl)
            {
                return 0;
            }
            AudioManager.Instance.SoundPlay(AudioType.Table_CreatJoker);

            var seq = DOTween.Sequence();

            // After 0.9 s the sparkle is spawned on the card, but only if the table animation is
            // still playing at that moment.
            seq.AppendInterval(0.9f).AppendCallback(() =>
            {
                if (ani.isPlaying)
                {
                    tfEF_Joker = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName,
                       PrefabName.EF_Joker, goJokerPoker.transform);
                }
            });
            // Override-sorting canvases lift the face to order 3 and the card and joker image to
            // order 4 during the flip; WaitFinishPlayFlopJokerAni removes them again.
            AddCanvas(pokerCtrl.goPokerFace, 3);
            AddCanvas(goJokerPoker, 4);
            AddCanvas(pokerCtrl.goImageJoker, 4);
            AnimationClip clipJokerFlop = ani.GetClip(aniName);

            if (clipJokerFlop != null)
            {
                // The table animation is stopped and its object toggled off and on before
                // Joker_Flop is played.
                ani.Stop();
                ani.gameObject.SetActive(false);
                ani.gameObject.SetActive(true);
                ani.Play(aniName);

                float moveTime = 0.25f;
                // Kills any earlier hand-off so only one pending hand-off exists.
                _killSeqOpenJokerCardAni();

                seqOpenJokerCardAni = DOTween.Sequence();
                seqOpenJokerCardAni.AppendInterval(clipJokerFlop.length).AppendCallback(() =>
                {
                    WaitFinishPlayFlopJokerAni(clipJokerFlop, goJokerPoker, moveTime);
                });
                // Example: a 1.2 s Joker_Flop clip returns 1.45 s.
                return clipJokerFlop.length + moveTime;
            }
            // Without the clip, the created card and its canvases stay under the heap root and 0
            // is returned.
            return 0;
        }

        /// <summary>
        /// 动画播放状态回归初始化
        /// </summary>
        private void _resetOpenJokerCardAniState()
        {
            // Stops the table animation, restores the heap root pose and cancels the pending joker
            // hand-off.
            if (null != aniTablePoker && aniTablePoker.isPlaying)
            {
                aniTablePoker.Stop();
            }

            _resetTfPokerHeapAnimPos();
            _killSeqOpenJokerCardAni();
        }

        private void _killSeqOpenJokerCardAni()
        {
            if (null == seqOpenJokerCardAni)
            {
                return;
            }
            // Kill(false) skips completion callbacks, so the hand-off does not run; nulling the
            // field turns repeat calls into no-ops.
            if (seqOpenJokerCardAni.IsActive())
            {
                seqOpenJokerCardAni.Kill(false);
            }
            seqOpenJokerCardAni = null;
        }

        private void AddCanvas(GameObject go, int layer)
        {
            if (null == go)
            {
                return;
            }
            // overrideSorting lets this canvas use its own sortingOrder instead of the parent
            // canvas order.
            Canvas canvas = go.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = layer;
        }

        private void RemoveCanvas(GameObject go)
        {
            if (null == go)
            {
                return;
            }
            Canvas canvas = go.GetComponent<Canvas>();
            if (null == canvas)
            {
                return;
            }
            // DestroyImmediate removes the canvas at once, so the card drops back to normal
            // sorting before it is reparented in the same call.
            GameObject.DestroyImmediate(canvas);
        }

        private void WaitFinishPlayFlopJokerAni(AnimationClip aniClip, GameObject goPoker, float aniTime)
        {
            if (null == goPoker)
            {
                return;
            }
            ObdaVel.Table.Rummy.PokerScripts pokerCtrl = goPoker.GetComponent<ObdaVel.Table.Rummy.PokerScripts>();
            if (null == pokerCtrl)
            {
                return;
            }
            RemoveCanvas(pokerCtrl.goPokerFace);
            RemoveCanvas(goPoker);
            RemoveCanvas(pokerCtrl.goImageJoker);
            // SetParent keeps the world position by default, so the card starts the move from
            // where the flop left it.
            goPoker.transform.SetParent(tfJokerPokerPoint);
            // Moves to the same local point that _resetJokerPokerTransform uses, then sets the
            // final pose on completion.
            goPoker.transform.DOLocalMove(new Vector3(-58.6f, -11.4f, 0f), aniTime).OnComplete(_onCompletePlayFlopJokerAni);
            // The sparkle is released as the hand-off starts, so it does not travel with the card.
            _despawnJokerEffect();
        }

        private void _despawnJokerEffect()
        {
            if (null != tfEF_Joker)
            {
                ObjectPoolHelper.Instance.DespawnPrefab(ref tfEF_Joker, ObjectPoolHelper.ParticlePoolName);
            }
        }

        //动画播放完毕后的回调，重新初始化数据，以确保下次播放动画动画数值准确
        private void _onCompletePlayFlopJokerAni()
        {
            // Restores the fixed heap root pose that the flop clip animated and sets the joker's
            // resting pose.
            _resetTfPokerHeapAnimPos();
            _resetJokerPokerTransform();
        }

        /// <summary>
        /// 重置joker初始姿态
        /// </summary>
        private void _resetJokerPokerTransform()
        {
            if (null == goJokerPoker)
            {
                return;
            }

            // This pose is shared by the hand-off target and by UpdateJokerPoker, so the joker
            // rests the same way however it arrived.
            goJokerPoker.transform.localPosition = new Vector3(-58.6f, -11.4f, 0f);
            goJokerPoker.transform.localEulerAngles = new Vector3(174.8f, 180f, -90f);
            goJokerPoker.transform.localScale = Vector3.one;
        }

        //还原动画所在位置，防止数值被动画控制后不是预置默认值
        private void _resetTfPokerHeapAnimPos()
        {
            if (null != tfPokerHeapAnim)
            {
                // Fixed default pose of the heap root, written after the animation has changed it.
                tfPokerHeapAnim.localPosition = new Vector3(3.7f, -3.3f, 0f);
                tfPokerHeapAnim.localEulerAngles = new Vector3(5.2f, 0f, 0f);
                tfPokerHeapAnim.localScale = new Vector3(0.99f, 0.94f, 1f);
            }
        }

        /// <summary>
        /// 开出万能王后的粒子特效和提示
        /// </summary>
        /// <returns></returns>
        public float PlayStarAppearAni()
        {
            // Only a wildcard first pool card gets the effect; otherwise, or when the card is
            // missing, 0 is returned.
            float aniTime = 0f;
            if (_isWildcardFirstCard())
            {
                // 首张翻牌后的特效
                if (null == goPoolTopPoker)
                {
                    return 0f;
                }
                var pokerCtrl = goPoolTopPoker.GetComponent<ObdaVel.Table.Rummy.PokerScripts>();
                if (null == pokerCtrl)
                {
                    return 0;
                }
                // Plays Star_Appear on the joker image; when it ends, _completeStarAni shows the
                // joker image that FirstCard hid.
                aniTime = _spawnPrefab("Star_Appear", pokerCtrl.goImageJoker.transform);
                var seq = DOTween.Sequence();
                seq.AppendInterval(aniTime).AppendCallback(() =>
                {
                    _completeStarAni();
                });
            }
            return aniTime;
        }

        private void _completeStarAni()
        {
            _showFirstCardStar(true);
            _despawnPrefab();
        }

        /// <summary>
        /// Create Prefab Effect
        /// </summary>
        /// <param name="aniName"></param>
        /// <param name="tfParent"></param>
        /// <returns></returns>
        private float _spawnPrefab(string aniName, Transform tfParent,bool isLoop = false)
        {
            // 防止特效未释放就创建了新的，先释放再创建
            if (null != tfEF_AfterDeclare)
               _despawnPrefab();

            // A single tfEF_AfterDeclare slot is shared, so an effect still alive is released
            // before the next one is spawned.
            tfEF_AfterDeclare = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, PrefabName.EF_AfterDeclare, tfParent);
            if (null == tfEF_AfterDeclare)
            {
                return 0f;
            }

            // The length comes from the Spine clip, so callers wait exactly as long as it plays.
            float aniTime = CommonTool.PlaySpineAni(aniName, tfEF_AfterDeclare, isLoop);
            return aniTime;

        }
        /// <summary>
        /// Purpose : 释放Prefab
        /// </summary>
        private void _despawnPrefab()
        {
            if (null != tfEF_AfterDeclare)
            {
                ObjectPoolHelper.Instance.DespawnPrefab(ref tfEF_AfterDeclare, ObjectPoolHelper.ParticlePoolName);
            }
        }

        /// <summary>
        /// Creates the first pool card in layer 0, plays Flop on the discard animation and returns
        /// its length; 0 when there are no pool layers, the card or the clip is missing.
        /// </summary>
        public float FirstCard(Poker_Card.Rummy.Poker m_poker)
        {
            if (tfPokerPoolNumLayers == null || tfPokerPoolNumLayers.Length == 0)
            {
                return 0;
            }
            goPoolTopPoker = ObdaVel.Table.Rummy.PokerFactory.Instance.CreateCardUI(m_poker, tfPokerPoolNumLayers[0], ObdaVel.Table.Rummy.CardProperty.BIG_CARD);
            if (null == goPoolTopPoker)
            {
                return 0;
            }

            if (_isWildcardFirstCard())
            {
                // A wildcard first card has its joker image hidden here, so PlayStarAppearAni can
                // reveal it with the star effect later.
                _showFirstCardStar(false);
            }

            var aniName = "Flop";
            AnimationClip aniClip = aniDiscardPoker.GetClip(aniName);
            if (null == aniClip)
            {
                return 0;
            }
            AudioManager.Instance.SoundPlay(AudioType.Table_FlopFirstPoker);
            aniDiscardPoker.Play(aniName);

            var seq = DOTween.Sequence();
            // After the clip the card's local pose is zeroed, so it rests exactly on layer 0.
            seq.AppendInterval(aniClip.length).AppendCallback(() =>
            {
                goPoolTopPoker.transform.localPosition = Vector3.zero;
                goPoolTopPoker.transform.localEulerAngles = Vector3.zero;
                goPoolTopPoker.transform.localScale = Vector3.one;
            });
            return aniClip.length;
        }

        // 明牌首张是万能王
        private bool _isWildcardFirstCard()
        {
            if (null == goPoolTopPoker)
            {
                return false;
            }
            var pokerCtrl = goPoolTopPoker.GetComponent<ObdaVel.Table.Rummy.PokerScripts>();
            if (null == pokerCtrl)
            {
                return false;
            }
            // The wildcard check reads the card data on the card's PokerScripts, not any other
            // state.
            return pokerCtrl.m_poker.IsWildcardPoker;
        }

        // 万能王光效 
        void _showFirstCardStar(bool isShow)
        {
            if (null == goPoolTopPoker)
            {
                return;
            }
            var pokerCtrl = goPoolTopPoker.GetComponent<ObdaVel.Table.Rummy.PokerScripts>();
            if (null == pokerCtrl)
            {
                return;
            }
            // 显示光效
            pokerCtrl.ShowImgJoker(isShow);
        }

        /// <summary>
        /// 传入转动庄家的位置，0-上 1-左 2-下 3-右
        /// </summary>
        public float PlayChangeDealerAnim(int posid, float fTime = 0.5F)
        {
            // If the marker is visible it tweens to the new seat and the tween duration is
            // returned; if it is hidden it is shown and snapped there, and 0 is returned.
            if (null == tfsDealerPos)
            {
                return 0;
            }

            if (posid >= tfsDealerPos.Length || null == tfDealer)
            {
                TFDebugLog.Error("PlayerinfoView::PlayChangeDealerAnim is error, posid : ", posid, ", count : ", tfsDealerPos.Length);
                return 0;
            }
            Vector3 newPos = tfsDealerPos[posid].position;
            if (tfDealer.gameObject.activeSelf)
            {
                var newDealerPos = tfDealer.DOMove(newPos, fTime);
                // Duration(true) counts loops; this tween does not loop, so the value equals
                // fTime, 0.5 s by default.
                return newDealerPos.Duration(true);
            }
            else
            {
                ShowDealerObj(true);
                tfDealer.position = newPos;
            }
            return 0;
        }

        /// <summary>
        /// 摸牌成功后刷新明牌显示
        /// </summary>
        public void UpdatePokerPoolView(Poker m_poolTopPoker, int poolNum, Transform tfPoolNumLayer)
        {
            // An existing top card is reused: it is reparented to the given layer, its data is
            // refreshed and its pose zeroed, so no new card UI is created.
            if (null == goPoolTopPoker)
            {
                goPoolTopPoker = ObdaVel.Table.Rummy.PokerFactory.Instance.CreateCardUI(m_poolTopPoker, tfPoolNumLayer, ObdaVel.Table.Rummy.CardProperty.BIG_CARD);
            }
            else
            {
                goPoolTopPoker.transform.SetParent(tfPoolNumLayer);
                var pokerCtrl = goPoolTopPoker.GetComponent<ObdaVel.Table.Rummy.PokerScripts>();
                if (null != pokerCtrl)
                {
                    pokerCtrl.UpdatePokerInfo(m_poolTopPoker, ObdaVel.Table.Rummy.CardProperty.BIG_CARD);
                }
                goPoolTopPoker.transform.localPosition = Vector3.zero;
                goPoolTopPoker.transform.localEulerAngles = Vector3.zero;
                goPoolTopPoker.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// 更新王牌信息
        /// </summary>
        public void UpdateJokerPoker(Poker m_jokerPoker)
        {
            // Creates the joker in the slot with the fixed resting pose when none exists;
            // otherwise only its card data is refreshed and its pose is kept.
            if (null == goJokerPoker)
            {
                if (null == tfJokerPokerPoint)
                {
                    return;
                }
                goJokerPoker = ObdaVel.Table.Rummy.PokerFactory.Instance.CreateCardUI(m_jokerPoker, tfJokerPokerPoint, ObdaVel.Table.Rummy.CardProperty.BIG_CARD);
                _resetJokerPokerTransform();
            }
            else
            {
                ObdaVel.Table.Rummy.PokerScripts pokerCtrl = goJokerPoker.GetComponent<ObdaVel.Table.Rummy.PokerScripts>();
                if (null != pokerCtrl)
                {
                    pokerCtrl.UpdatePokerInfo(m_jokerPoker, ObdaVel.Table.Rummy.CardProperty.BIG_CARD);
                }
            }
        }

        public void UpdateDealerPos(int posId)
        {
            // Ids outside the array are ignored without a log entry, unlike PlayChangeDealerAnim,
            // which logs them.
            if (null != tfDealer && tfsDealerPos != null && posId >= 0 && posId < tfsDealerPos.Length)
            {
                tfDealer.position = tfsDealerPos[posId].position;
                ShowDealerObj(true);
            }
        }

        public void ShowDealerObj(bool isShow)
        {
            if (null == tfDealer)
            {
                TFDebugLog.Error("PokerPoolView:ShowDealerObj,tfDealer is null");
                return;
            }
            tfDealer.gameObject.SetActive(isShow);

        }

        public bool IsDealerObjActive()
        {
            // Returns false both when the marker is hidden and when it is not assigned.
            if (null == tfDealer)
            {
                TFDebugLog.Error("PokerPoolView:ShowDealerObj,tfDealer is null");
                return false;
            }
            return tfDealer.gameObject.activeSelf;
        }


        public void ShowPokerHeapBack(bool isShow)
        {

            if (null == tfPokerHeapBack)
            {
                TFDebugLog.DebugLog("PokerPoolView:ShowPokerHeapBack,tfPokerHeapBack is null");
                return;
            }
            tfPokerHeapBack.gameObject.SetActive(isShow);
            // The heap back and the remaining-count label are shown and hidden together.
            ShowPokerHeapLeftCardNumObj(isShow);
        }
        #endregion
    }
}

/*
 * Draws the tutorial overlay on the rummy table: for each step it clones the real button or cards
 * under this transform at the same world position, hides the original, and shows a mask, an arrow,
 * an animated hand and a localized tip. Every clone, arrow and added Canvas is kept in a list so
 * ClearCopyObjs can destroy them and restore the mask, card input and helpers in one call;
 * clicking a cloned button triggers that cleanup. Start must first cache the fourteen hand-card
 * transforms, since the click-blocking helpers walk that list by index. The mediator calls the
 * public step methods, and some steps dispatch the next step or commands on the injected global
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;
using ObdaVel.Main;

using ObdaVel.Table.Rummy;
using ObdaVel.Utils;
using strange.extensions.context.api;

namespace ObdaVel.RummyGuidance
{
    public class GuidanceMaskView : EventView
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { set; get; }

        public GameObject goArrow;
        public GameObject goHand;

        public TableGuideView tipsView;

        /// <summary>
        /// Pairs a button that gets cloned with an object that is lifted above the mask by an
        /// override-sorting Canvas.
        /// </summary>
        [Serializable]
        public class stHighlight
        {
            public Button m_button;
            public GameObject m_gameObject;
        }

        public stHighlight m_stHeap;
        public stHighlight m_stPool;
        public Button SortBtn;
        public Button DiscardBtn;
        public Button DeclareBtn;
        public Button GroupBtn;
        public Button PoolBtn;
        public Button HeapBtn;

        public GameObject GoPoolBtn;
        public GameObject GoHeapBtn;
        public Button[] GroupCards;

        public GameObject GoMask;
        public GameObject PokerMask;
        /// <summary>
        /// Mask color cached in Start; ShowMask(true) puts it back after ShowMaskWithColor has
        /// changed it.
        /// </summary>
        Color m_MaskOriginColor;
        GameObject m_CpyGroupBtnGo;
        GameObject m_CpyDiscardBtnGo;

        /// <summary>
        /// Set while a cloned card tweens, so clicks during the 0.1 s move are ignored.
        /// </summary>
        bool isInPlayAnimate;

        /// <summary>
        /// Hand slots indexing m_CardLists: cards 10 and 12 stay clickable in the group step and
        /// card 13 in the discard step.
        /// </summary>
        List<int> GroupCardsIndex = new List<int>() { 10, 12 };
        int OutCardIndex = 13;

        /// <summary>
        /// Everything created for the current step, destroyed by ClearCopyObjs.
        /// </summary>
        List<GameObject> m_CopyObjs = new List<GameObject>();
        List<Canvas> m_AddCanvasComps = new List<Canvas>();

        List<Transform> m_SelectCards = new List<Transform>();
        List<GameObject> m_CpySelectCards = new List<GameObject>();
        List<GameObject> m_cpyArrows = new List<GameObject>();
        List<Transform> m_CardLists = new List<Transform>();

        float moveTime = 0.1f;

        Tweener m_Tween;
        protected override void Start()
        {
            base.Start();
            if (PokerMask)
            {
                PokerMask.SetActive(false);
            }
            if (GoMask)
            {
                m_MaskOriginColor = GoMask.GetComponent<Image>().color;
            }
            // With the lists still empty this only hides the mask, arrow, hand and tip;
            // m_CardLists is filled after this call, so no card state is touched yet.
            ClearCopyObjs();

            
            // Caches Poker_0 to Poker_13 from the sibling hand panel by path; the position in this
            // list is the slot number used by GroupCardsIndex and OutCardIndex.
            for (int i = 0; i < 14; i++)
            {
                m_CardLists.Add(transform.parent.Find(string.Format("HandPoker/Panel/Poker_{0}", i)));
            }

            // Freezes the hand animation; OnGroupGuidance sets timeScale back to 1 before playing
            // it.
            Spine.Unity.SkeletonGraphic skeletonGraphic = goHand.GetComponentInChildren<Spine.Unity.SkeletonGraphic>();
            skeletonGraphic.timeScale = 0;
        }

        /// <summary>
        /// Does nothing unless OnPostPokerGuidance has stored a discard clone that ClearCopyObjs
        /// has not yet released.
        /// </summary>
        internal void ShowDiscard(bool isshow)
        {
            if (m_CpyDiscardBtnGo != null)
            {
                m_CpyDiscardBtnGo.SetActive(isshow);
            }

        }

        #region 基础方法

        /// <summary>
        /// Clones the arrow template at a local position under this transform, matches its scale
        /// and tracks it for cleanup.
        /// </summary>
        GameObject CreateArrow(Vector3 pos)
        {
            GameObject newGo = GameObject.Instantiate(goArrow, transform);
            newGo.transform.localPosition = pos;
            newGo.transform.localScale = goArrow.transform.localScale;
            newGo.SetActive(true);
            m_cpyArrows.Add(newGo);
            return newGo;
        }

        void ShowArrow(bool b)
        {
            if (goArrow)
            {
                goArrow.SetActive(b);
            }
        }

        void ShowHand(bool b)
        {
            if (goHand)
            {
                goHand.SetActive(b);
            }

        }

        /// <summary>
        /// Skips the tip silently when no tips view is assigned.
        /// </summary>
        void ShowTips(string txt, TableGuideView.TextType textType, Vector3 vector3)
        {
            if (tipsView == null)
            {
                return;
            }
            tipsView.ShowGuideText(textType, vector3, txt);
            tipsView.gameObject.SetActive(true);
        }
        #endregion

        /// <summary>
        /// The clone is parented here and given the original's world position, so it appears in
        /// place on top of the mask. Its first Button in the hierarchy gets OnClickGuidance, so
        /// pressing it tears down the whole step.
        /// </summary>
        public GameObject CopyBtn(GameObject button)
        {
            GameObject copyButton = GameObject.Instantiate(button, transform);
            copyButton.transform.localScale = button.transform.localScale;
            copyButton.transform.position = button.transform.position;


            Button Button1 = copyButton.GetComponentInChildren<Button>();
            if (Button1 != null)
            {
                Button1.onClick.AddListener(OnClickGuidance);
            }
            m_CopyObjs.Add(copyButton);
            copyButton.SetActive(true);
            // The original is hidden, so only the clone can be pressed while the guide is shown.
            button.SetActive(false);

            ShowMask(true);
            return copyButton;
        }

        void OnClickGuidance()
        {
            ClearCopyObjs();
        }

        /// <summary>
        /// Destroys every tracked clone and added Canvas component (destroying only the Canvas
        /// drops the raised sorting but keeps the object), then hides the mask, re-enables all hand
        /// cards, hides the arrow template, hand and tip, and forgets the discard clone.
        /// </summary>
        public void ClearCopyObjs()
        {
            for (int i = 0; i < m_CopyObjs.Count; i++)
            {
                GameObject.Destroy(m_CopyObjs[i]);
            }
            for (int i = 0; i < m_AddCanvasComps.Count; i++)
            {
                GameObject.Destroy(m_AddCanvasComps[i]);
            }
            for (int i = 0; i < m_CpySelectCards.Count; i++)
            {
                GameObject.Destroy(m_CpySelectCards[i]);
            }
            for (int i = 0; i < m_cpyArrows.Count; i++)
            {
                GameObject.Destroy(m_cpyArrows[i]);
            }

            ShowMask(false);
            m_CopyObjs.Clear();
            m_AddCanvasComps.Clear();
            m_CpySelectCards.Clear();
            EnableClick();
            ShowArrow(false);
            ShowHand(false);
            tipsView.gameObject.SetActive(false);

            m_CpyDiscardBtnGo = null;
        }

        /// <summary>
        /// Clones the Group button but keeps it hidden until OnClickCopyCard sees every copied card
        /// raised. It copies whatever m_SelectCards holds, which OnGroupGuidance fills; an empty
        /// list copies no cards.
        /// </summary>
        public void OnSelcetCardGuidance()
        {
            m_CpyGroupBtnGo = CopyBtn(GroupBtn.gameObject);
            m_CpyGroupBtnGo.SetActive(false);
            CopySelcetCards(m_SelectCards);
        }
        private void CopySelcetCards(List<Transform> transforms)
        {
            for (int i = 0; i < transforms.Count; i++)
            {
                GameObject newGo = GameObject.Instantiate(transforms[i].gameObject, transform);
                newGo.transform.position = transforms[i].gameObject.transform.position;
                m_CpySelectCards.Add(newGo);

                // Only the PokerUI child receives the click handler, and each copy starts in
                // NORMAL state whatever the original's state was.
                Transform uiTran = newGo.transform.Find("PokerUI");
                if (uiTran != null)
                {
                    Button btn = uiTran.GetComponent<Button>();
                    ClickListenerEvent.Get(uiTran.gameObject).onClick = OnClickCopyCard;
                    PokerScripts poker = uiTran.GetComponent<PokerScripts>();
                    if (poker != null)
                    {
                        poker.m_curType = CardType.NORMAL;
                    }
                }
            }
        }

        void ShowSelcetCards(bool isshow)
        {
            for (int i = 0; i < m_SelectCards.Count; i++)
            {
                m_SelectCards[i].gameObject.SetActive(isshow);
            }
        }

        /// <summary>
        /// go is the PokerUI object of a copy. A NORMAL card moves up to local Y 30 and becomes
        /// SINGLECLICK; a SINGLECLICK card moves back to 0 and becomes NORMAL.
        /// </summary>
        void OnClickCopyCard(GameObject go)
        {
            if (isInPlayAnimate)
            {
                return;
            }
            PokerScripts poker = go.GetComponent<PokerScripts>();
            if (poker.m_curType == CardType.SINGLECLICK)
            {
                poker.m_curType = CardType.NORMAL;
                isInPlayAnimate = true;
                go.transform.DOLocalMoveY(0, moveTime).SetEase(Ease.Linear).OnComplete(() => { isInPlayAnimate = false; });
            }
            else if (poker.m_curType == CardType.NORMAL)
            {
                poker.m_curType = CardType.SINGLECLICK;

                isInPlayAnimate = true;
                go.transform.DOLocalMoveY(30, moveTime).SetEase(Ease.Linear).OnComplete(() =>  isInPlayAnimate = false);
            }

            // Counts raised copies; with the two group cards both must be raised (2 == 2) for the
            // Group clone to show, and lowering either hides it again.
            int selctCount = 0;
            for (int i = 0; i < m_CpySelectCards.Count; i++)
            {
                PokerScripts pokerScripts = m_CpySelectCards[i].gameObject.GetComponentInChildren<PokerScripts>();
                if (pokerScripts != null)
                {
                    if (pokerScripts.m_curType == CardType.SINGLECLICK)
                    {
                        selctCount++;
                    }
                }
            }
            m_CpyGroupBtnGo.gameObject.SetActive((selctCount == m_SelectCards.Count));
        }
        /// <summary>
        /// The arrow sits 80 units above the cloned Sort button and the tip 50 units to its right.
        /// </summary>
        public void OnSortGuidance()
        {           
            GameObject goBtn = CopyBtn(SortBtn.gameObject);
            // This local goArrow is the new clone, not the template field.
            GameObject goArrow = CreateArrow(goBtn.transform.localPosition);
            goArrow.transform.localPosition += new Vector3(0, 80);

            // Pressing the clone clears the step through CopyBtn's listener and, after 0.2 s,
            // dispatches the Discard step on the global dispatcher.
            SetButtonEvent(goBtn, () =>
            {
                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(0.2f).AppendCallback(() =>{ m_globalDispatcher.Dispatch(GuidanceMaskMediator.EventType.Discard); });
            });

            string content = Language.Instance.getStringWithKey("Guidance.Sort");
            Vector3 vector31 = new Vector3(50, 0);
            ShowTips(content, TableGuideView.TextType.Left, goBtn.transform.localPosition + vector31);
        }

        /// <summary>
        /// Works on the real cards rather than clones: every card is re-enabled and the looping
        /// hand tween from the discard step is killed, then all slots except 10 and 12 are blocked
        /// and darkened.
        /// </summary>
        public void OnGroupGuidance()
        {           
            EnableClick();
            if (m_Tween != null)
            {
                m_Tween.Kill();
            }

            DisableClickWithout(GroupCardsIndex);

            // Added to the real Group button, so each call adds one more listener; pressing it
            // clears the overlay and dispatches CMD_ACTIVITE_PLAYER with 4.
            GroupBtn.onClick.AddListener(() =>
            {
                ClearCopyObjs();
                m_globalDispatcher.Dispatch(RummyGuidanceEvent.CMD_ACTIVITE_PLAYER, 4);
            });

            m_SelectCards.Clear();
            for (int i = 0; i < GroupCardsIndex.Count; i++)
            {
                m_SelectCards.Add(transform.parent.Find(string.Format("HandPoker/Panel/Poker_{0}", GroupCardsIndex[i])));
            }
            for (int i = 0; i < m_SelectCards.Count; i++)
            {
                Button button = m_SelectCards[i].GetComponentInChildren<Button>();
                if (button)
                {
                    button.onClick.AddListener(OnClickGroupPoker);
                }
            }
            // Group cards stay clickable but cannot be dragged.
            DisablePokerDrag(m_SelectCards);

            Transform uiTran = m_SelectCards[0];

            Vector3 localPos = transform.InverseTransformPoint(uiTran.transform.position);
            Vector3 localPos2 = localPos + new Vector3(0, 100);

            Vector3 localPos3 = localPos + new Vector3(0, 50);

            // The hand points 50 units above the first group card and is drawn last among its
            // siblings; the tip sits 170 units above that card.
            goHand.transform.localPosition = localPos3;
            goHand.transform.SetAsLastSibling();
            Spine.Unity.SkeletonGraphic skeleton = goHand.GetComponentInChildren<Spine.Unity.SkeletonGraphic>();
            skeleton.timeScale = 1;
            skeleton.startingLoop = true;
            Gaple.Table.CommonTool.PlaySpinePartAni("Click_Hand", skeleton.transform, 0, 30, true, 0);
            ShowHand(true);


            string content = Language.Instance.getStringWithKey("Guidance.Group");
            Vector3 vector31 = new Vector3(0, 170);
            ShowTips(content, TableGuideView.TextType.Bottom, localPos + vector31);        
        }

        /// <summary>
        /// After a 0.1 s delay, reads the card states and moves the hand 50 units above the first
        /// group card still in NORMAL state; if every card is selected the hand stays hidden.
        /// </summary>
        void OnClickGroupPoker()
        {
            Sequence seq = DOTween.Sequence();

            seq.AppendInterval(0.1f).AppendCallback(() =>
           {
               ShowHand(false);

               for (int i = 0; i < m_SelectCards.Count; i++)
               {
                   PokerScripts uiComponentt = m_SelectCards[i].GetComponentInChildren<PokerScripts>();
                   if (uiComponentt != null && uiComponentt.m_curType == CardType.NORMAL)
                   {
                       Vector3 localPos = transform.InverseTransformPoint(m_SelectCards[i].transform.position);
                       Vector3 localPos2 = localPos + new Vector3(0, 50);

                       ShowHand(true);

                       goHand.transform.localPosition = localPos2;
                       break;
                   }
               }
           });
        }

        void DisablePokerDrag(List<Transform> pokerList)
        {
            for (int i = 0; i < pokerList.Count; i++)
            {
                PokerScripts cardUi = pokerList[i].GetComponentInChildren<PokerScripts>();
                if (cardUi)
                {
                    cardUi.m_listenState = CardListenState.DISABLE_DRAG_EVENT;
                }
            }

        }
        /// <summary>
        /// For each cached slot not in the list, stops input and shows a dark overlay at
        /// PokerUI/PokerMask, spawning it from the pool and naming it PokerMask the first time so
        /// later calls find and reuse it. Example: { 13 } blocks slots 0 to 12.
        /// </summary>
        void DisableClickWithout(List<int> cardIndexList)
        {
            for (int i = 0; i < m_CardLists.Count; i++)
            {
                if (cardIndexList.Contains(i))
                {
                    continue;
                }
                PokerScripts cardUi = m_CardLists[i].GetComponentInChildren<PokerScripts>();
                if (cardUi)
                {
                    cardUi.m_listenState = CardListenState.DISABLE_LISTEN_EVENT;
                    
                    Transform goMask = m_CardLists[i].Find("PokerUI/PokerMask");
                    if (goMask == null)
                    {
                        Transform uiTran = m_CardLists[i].Find("PokerUI");
                        string name = PrefabName.EF_HandCardGroupDark_Name;
                        Transform tran = ObjectPoolHelper.Instance.SpawnPrefab(ObjectPoolHelper.ParticlePoolName, name, uiTran);
                        tran.transform.localPosition = Vector3.zero;
                        tran.name = "PokerMask";
                        tran.gameObject.SetActive(true);
                    }
                    else
                    {
                        goMask.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Undoes DisableClickWithout for all slots; overlays are only hidden and kept for reuse.
        /// </summary>
        void EnableClick()
        {
            for (int i = 0; i < m_CardLists.Count; i++)
            {
                PokerScripts cardUi = m_CardLists[i].GetComponentInChildren<PokerScripts>();
                if (cardUi)
                {
                    cardUi.m_listenState = CardListenState.ENAABLE_LISTEN_EVENT;
                }
                Transform goMask = m_CardLists[i].Find("PokerUI/PokerMask");
                if (goMask != null)
                {
                    goMask.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Switches from the drag hint to the click hint: hides the real discard button, hand and
        /// tip, puts an arrow 80 units above the discard button and the tip 100 units to its left.
        /// The mask stays active but fully transparent.
        /// </summary>
        public void OnPostPokerByClickGuidance()
        {
            if (DiscardBtn)
            {
                DiscardBtn.gameObject.SetActive(false);
            }


            ShowHand(false);
            tipsView.gameObject.SetActive(false);

            Vector3 localPos = transform.InverseTransformPoint(DiscardBtn.transform.position);
            CreateArrow(localPos + new Vector3(0, 80));

            string tips = Language.Instance.getStringWithKey("Guidance.OutCardByClick");
            Vector3 vector3 = new Vector3(-100, 0);
            ShowTips(tips, TableGuideView.TextType.Right, localPos + vector3);

            ShowMaskWithColor(new Color(1, 1, 1, 0));
        }

        /// <summary>
        /// The discard clone is stored for ShowDiscard and starts hidden with the mask off, so the
        /// drag hint shows first; only slot 13 takes input.
        /// </summary>
        public void OnPostPokerGuidance()
        {
            GameObject goBtn = CopyBtn(DiscardBtn.gameObject);
            m_CpyDiscardBtnGo = goBtn;

            DisableClickWithout(new List<int>() { OutCardIndex });
            // The hand and the clone are both children of this transform, so they share the local
            // position. The hand then moves from there to 50 right and 50 below the pool button
            // over 2 s, restarting forever until m_Tween is killed.
            goHand.transform.localPosition = goBtn.transform.localPosition;

            Vector3 localPos = transform.InverseTransformPoint(PoolBtn.transform.position);
            Vector3 localPos2 = localPos + new Vector3(50, -50);
            m_Tween = goHand.transform.DOLocalMove(localPos2, 2).SetLoops(-1);

            goBtn.SetActive(false);
            ShowMask(false);
            ShowHand(true);

            string tips = Language.Instance.getStringWithKey("Guidance.OutCardByDrag");
            Vector3 vector3 = new Vector3(-100, -50);
            ShowTips(tips, TableGuideView.TextType.Bottom, goBtn.transform.localPosition + vector3);
        }


        /// <summary>
        /// Asks for a draw with the given type and a second argument of 0.
        /// </summary>
        void OnClickGetCard(int type)
        {
            m_globalDispatcher.Dispatch(RummyGuidanceEvent.CMD_DRAW_POKER, new object[] { type, 0 });
        }

        /// <summary>
        /// Looks for the Button on the object itself, not its children; without one the callback is
        /// not attached.
        /// </summary>
        void SetButtonEvent(GameObject go, Utils.Callback callback)
        {

            Button Button1 = go.GetComponent<Button>();
            if (Button1 != null)
            {
                Button1.onClick.AddListener(() =>
                {
                    callback();
                });
            }
        }
        /// <summary>
        /// Wraps OnClickGetCard with type captured, so each callback draws with its own type.
        /// </summary>
        Utils.Callback CreateDrawPokerCallabck(int type)
        {
            return delegate () { OnClickGetCard(type); };
        }

        /// <summary>
        /// Clones the heap and pool buttons and raises their objects with sorting order 10 and
        /// their arrows with 11, so the arrows draw over them; the arrows sit 130 units above each
        /// clone. The tip goes at the midpoint of the two clones minus 130 plus 40, i.e. 90 units
        /// below it.
        /// </summary>
        public void OnDrawPokerGuidance()
        {
            GameObject goBtn1 = CopyBtn(m_stHeap.m_button.gameObject);
            GameObject goBtn2 = CopyBtn(m_stPool.m_button.gameObject);

            AddCanvas(m_stHeap.m_gameObject, 10);
            AddCanvas(m_stPool.m_gameObject, 10);

            Vector3 arrowVector = new Vector3(0, 130, 0);
            Vector3 localPos1 = transform.InverseTransformPoint(goBtn1.transform.position);
            Vector3 localPos2 = transform.InverseTransformPoint(goBtn2.transform.position);

            GameObject goArrow1 = CreateArrow(localPos1 + arrowVector);
            AddCanvas(goArrow1, 11);
            GameObject goArrow2 = CreateArrow(localPos2 + arrowVector);
            AddCanvas(goArrow2, 11);

            Vector3 localPos3 = (localPos1 + localPos2) * 0.5f;

            string tips = Language.Instance.getStringWithKey("Guidance.GetCard");
            ShowTips(tips, TableGuideView.TextType.Top, localPos3 - arrowVector + new Vector3(0, 40));                     
        }

        /// <summary>
        /// Override sorting lifts the object above the mask; the Canvas is tracked so ClearCopyObjs
        /// removes it.
        /// </summary>
        void AddCanvas(GameObject go, int order)
        {
            Canvas uiCanvas = go.AddComponent<Canvas>();
            uiCanvas.overrideSorting = true;
            uiCanvas.sortingOrder = order;
            m_AddCanvasComps.Add(uiCanvas);
        }

        void RemoveCanvas(GameObject go)
        {
            Canvas uiCanvas = go.GetComponent<Canvas>();
            if (uiCanvas != null)
            {
                GameObject.Destroy(uiCanvas);
            }
        }

        /// <summary>
        /// Raises the pool object, clones the Declare button, puts an arrow 80 units above it and a
        /// tip 115 units to its left; the tip text is a literal, not a Language key.
        /// </summary>
        public void OnWinDeclareGuidance()
        {
            AddCanvas(m_stPool.m_gameObject, 10);

            GameObject btn = CopyBtn(DeclareBtn.gameObject);

            Vector3 localPos = transform.InverseTransformPoint(DeclareBtn.transform.position);
            GameObject goArrow1 = CreateArrow(localPos);
            goArrow1.transform.localPosition = localPos + new Vector3(0, 80);

            Vector3 arrowVector = new Vector3(115, 0, 0);
            ShowTips("Finish game after Declare", TableGuideView.TextType.Right, localPos - arrowVector);
        }


        /// <summary>
        /// Showing always restores the cached original color; hiding leaves the color unchanged.
        /// </summary>
        public void ShowMask(bool isShow)
        {
            if (GoMask != null)
            {
                GoMask.SetActive(isShow);
                if (isShow)
                {
                    GoMask.GetComponent<Image>().color = m_MaskOriginColor;
                }
            }
        }

        /// <summary>
        /// Sets the color before activating, so the mask never appears in its previous color.
        /// </summary>
        public void ShowMaskWithColor(Color color)
        {
            if (GoMask != null)
            {
                GoMask.GetComponent<Image>().color = color;
                GoMask.SetActive(true);
            }
        }
    }
}

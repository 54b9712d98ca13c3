/*
 * Drives the message center panel. Start hides the list and empty-state layers, wires the delete
 * button, then OnEnter shows loading, requests messages over HTTP and asks for a red point check.
 * When the enter animation finishes, the view fires the global refresh event; the mediator answers
 * with RefreshList, which ignores any call made before that point. The delete button switches
 * delete mode on every list item and reports the mode to the mediator. After a deletion,
 * UpdateAfterDel slides the lower items up and scrolls the list. Closing resets delete mode,
 * dispatches the close event and returns the view to the dialog pool.
 */
namespace ObdaVel.Lobby
{
    using DG.Tweening;
    using Gaple.Table;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using System.Collections.Generic;
    using ObdaVel.Pattern;
    using UnityEngine;
    using UnityEngine.UI;


    public class MessageCenterView : ObdavelEventView
    {  
        public GameObject m_defaultLayer;
        public ListScrollRect m_listScroll;

        public GameObject m_listVector;

        public GameObject m_listMainNode;

        public GameObject m_explainBg;

        /// <summary>
        /// Delete mode flag. The delete button toggles it and _Reset sets it back to false on
        /// close.
        /// </summary>
        private bool m_bIsDeleted = false;

        public GameObject goDelete;
        /// <summary>
        /// Highlight image under the delete button. It stays null when that child is missing, and
        /// every use checks for null.
        /// </summary>
        GameObject goImgHighlight; 

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher m_globalDispatcher { get; set; }

        [Inject]
        public IMessageCenterModel m_model { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject(ContextKeys.CONTEXT)]
        public IContext m_context { get; set; }

        protected override void Awake()
        {
            base.gameObject.SetActive(true);
        }

        protected override void Start()
        {
            base.Start();
            _Init();
            OnEnter();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            
            // The list is rebuilt but disabled here, and EnterAnimFinished enables it again.
            if (m_listScroll != null)
            {
                m_listScroll.RefreshContent();
                m_listScroll.enabled = false;
            }
           
            ShowLoading(true);
            Singleton<MessageCenterHttpService>.Instance.RequestMessageDatas();
            // Handled by the mediator through the view's own dispatcher.
            dispatcher.Dispatch(MessageCenterEvent.CMD_Check_Red_Point);
        }
        
        void _Init()
        {
            if (m_listMainNode != null)
            {
                m_listMainNode.gameObject.SetActive(false);
            }

            if (m_defaultLayer != null)
            {   
                DOTweenAnimation oAnimation = m_defaultLayer.GetComponent<DOTweenAnimation>();
                if (oAnimation != null)
                {
                    // Autoplay is switched off, so the empty-state animation doesn't start on its
                    // own.
                    oAnimation.autoPlay = false;
                }
                m_defaultLayer.SetActive(false);
            }

            // The highlight and the press callback are wired only when the child "Image_Highlight"
            // exists. Otherwise an error is logged and the button has no press callback.
            if (goDelete != null && goDelete.transform.Find("Image_Highlight") != null)
            {
                goImgHighlight = goDelete.transform.Find("Image_Highlight").gameObject;

                ClickButtonAnmation anim = goDelete.GetComponent<ClickButtonAnmation>();
                if (null != anim)
                {
                    anim.Init(goDelete, DeleteBtnDownCallBack);
                }
            }
            else
            {
                Gaple.TFDebugLog.Error("MessageCenterView::_Init is error, goDelete Or Image_Hightlight is null");
            }
        }
        //参数表示：是否显示加载界面
        public void ShowLoading(bool bShow)
        {
            if(bShow)
            {
                ShowDataLoading();
            }
            else
            {
                HideDataLoading();
            }
            
        }

        protected override void _HideAllView()
        {
            if (m_defaultLayer != null)
            {
                m_defaultLayer.SetActive(false);
            }
            if (m_listScroll != null)
            {
                m_listScroll.gameObject.SetActive(false);
            }
            if (m_explainBg != null)
            {
                m_explainBg.SetActive(false);
            }
        }

        protected override void EnterAnimFinished()
        {
            base.EnterAnimFinished();

            // The refresh is sent only now, because RefreshList returns early until
            // m_bIsEnterAnimFinished is set.
            m_globalDispatcher.Dispatch(MessageCenterEvent.Event_Update_View);
            if (m_listScroll != null)
            {
                m_listScroll.enabled = true;
            }
        }

         /// <summary>
         /// Hides the highlight when the delete button is pressed. _Reset also calls it with null
         /// just to hide it.
         /// </summary>
         void DeleteBtnDownCallBack(GameObject go)
         {
             if(goImgHighlight == null)
             {
                 return;
             }
             goImgHighlight.SetActive(false);
         }

        public override void PlayCloseAnim()
        {
            base.PlayCloseAnim();

            //关闭界面静态共通弹框
            ShowLoading(false);

            // Delete mode is reset before the close event, so the mediator receives delete mode
            // false first.
            _Reset();

            dispatcher.Dispatch(MessageCenterEvent.CMD_Close_View);
            m_manager.CloseView(PoolViewType.Message_View);
        }

        public void OnCloseBtnCallback(GameObject go)
        {
            PlayCloseAnim();
        }

        void _Reset()
        {
            m_bIsDeleted = false;
            // Tells the mediator, and through it the model, that delete mode is off. The following
            // content refresh then builds items whose delete button follows that model flag.
            dispatcher.Dispatch(MessageCenterEvent.CMD_Update_Del_Type, m_bIsDeleted);
            if (m_listScroll != null)
            {
                m_listScroll.RefreshContent();
            }

            DeleteBtnDownCallBack(null);
        }

        public void OnDeleteBtnCallback(GameObject go)
        {
            if (null == m_listVector)
            {
                return;
            }

            for(int i = 0; i < m_listVector.transform.childCount; ++i)
            {
                MessageCenterItem item = m_listVector.transform.GetChild(i).gameObject.GetComponent<MessageCenterItem>();
                if(item != null)
                {
                    // Items switch according to the old flag, which is flipped afterwards. With
                    // the flag false, every item shows its delete state and the flag becomes true.
                    if(m_bIsDeleted)
                    {
                        item.HideDeleteType();
                    }
                    else
                    {
                        item.ShowDeleteType();
                    }
                }
            }

            m_bIsDeleted = !m_bIsDeleted;

            if (null != goImgHighlight)
            {
                List<MessageCenterData> msgDatas = m_model.GetAllMsgDatas();
                // The highlight turns on only when entering delete mode with at least one message.
                // Leaving delete mode, or an empty list, turns it off.
                if (m_bIsDeleted && msgDatas != null && msgDatas.Count > 0)
                {
                    goImgHighlight.SetActive(true);
                }
                else
                {
                    goImgHighlight.SetActive(false);
                }
            }

            // The mediator stores the new mode in the model, and MessageItemFiller reads it to
            // show each item's delete button.
            dispatcher.Dispatch(MessageCenterEvent.CMD_Update_Del_Type, m_bIsDeleted);
        }

        public void SetDefaultLayerShow(bool bIsShow)
        {
            if (null != m_defaultLayer)
            {
                // The empty-state layer and the scroll list are opposites, and the explain
                // background is switched on in both cases.
                m_defaultLayer.gameObject.SetActive(bIsShow);
                if(bIsShow && null != goImgHighlight)
                {
                    goImgHighlight.SetActive(false);
                }
            }

            if (null != m_listScroll)
            {
                m_listScroll.gameObject.SetActive(!bIsShow);
            }

            if (null != m_explainBg)
            {
                m_explainBg.SetActive(true);
            }
        }

        public void RefreshList(bool bIsHasMsg)
        {
            //刷新列表时必须隐藏加载界面
            ShowLoading(false);

            if (null == m_listScroll)
            {
                return;
            }

            // Calls made before the enter animation finishes return here, after loading has
            // already been hidden.
            if(!m_bIsEnterAnimFinished)
            {
                return;
            }
            SetDefaultLayerShow(!bIsHasMsg);

            if (null != m_listMainNode)
            {
                m_listMainNode.gameObject.SetActive(bIsHasMsg);
            }
            m_listScroll.RefreshContent();
        }
       
        public void UpdateAfterDel(string cMsgId)
        {
            //刷新列表时必须隐藏加载界面
            ShowLoading(false);

            if (null == m_listScroll || null == m_listVector)
            {
                return;
            }

            // If no item matches cMsgId, the position stays 0 and the index stays 0.
            float deletedItemPosY = 0f;
            int nIndex = 0;
            m_listScroll.gameObject.SetActive(true);
            for (int i = 0; i  < m_listVector.transform.childCount; ++i)
            {
                GameObject childObject = m_listVector.transform.GetChild(i).gameObject;
                MessageCenterItem item = childObject.GetComponent<MessageCenterItem>();
                if(null == item)
                {
                    continue;
                }
                if(item.m_data.m_cMsgId.Equals(cMsgId))
                {
                    deletedItemPosY = childObject.transform.localPosition.y;
                    nIndex = i;
                    break;
                }
            }

            for (int i = 0; i < m_listVector.transform.childCount; ++i)
            {
                GameObject childObject = m_listVector.transform.GetChild(i).gameObject;
                MessageCenterItem item = childObject.GetComponent<MessageCenterItem>();
                if (null == item || item.m_data.m_cMsgId.Equals(cMsgId))
                {
                    continue;
                }
                 
                // Items whose local y is at or above the deleted item stay put. Each lower item
                // moves up by its own height; for example, with the deleted item at y -200, an
                // item at -300 with height 100 slides to -200.
                if(childObject.transform.localPosition.y >= deletedItemPosY)
                {
                    continue;
                }

                RectTransform itemRect = childObject.GetComponent<RectTransform>();
                Vector3 destPos = childObject.transform.localPosition;
                Vector3 offsetPos = destPos + new Vector3(0f, itemRect.rect.height, 0f);
                childObject.transform.DOLocalMove(offsetPos, 0.5f);
            }

            Sequence s = DOTween.Sequence();
            // The wait of 0.51 s outlasts the 0.5 s moves, so the list jumps only after every item
            // has settled.
            s.AppendInterval(0.51f).AppendCallback(() =>
            {
                _DeleteFinished(nIndex);
            });
        }

        private void _DeleteFinished(int nIndex)
        {
            if (null == m_listScroll || null == m_listVector)
            {
                return;
            }

            m_listScroll.GoToListItem(nIndex);

            // With no children left under the list container, the empty-state layer is shown.
            if (m_listVector.transform.childCount <= 0)
            {
                SetDefaultLayerShow(true);
            }
        }
       
    }
}

/*
 * Drives the chat popup. On start it wires the emotion buttons and a tab control over the chat,
 * emotion and history layers, then plays the appear animation. Clicks become events on the view's
 * local dispatcher or on the context dispatcher, and the mediator turns these into chat and
 * emotion sends and history refreshes. A history refresh is a round trip: the view dispatches
 * CMD_Refresh_History, and the mediator reads the history count and calls RefreshRecord back.
 * Closing plays the disappear clip before the view is handed back to the dialog pool manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ObdaVel.Lobby;
using DG.Tweening;
using ObdaVel.UI;

namespace ObdaVel.Table.Rummy
{
    public class CommunicationView : strange.extensions.mediation.impl.EventView
    {
        public GameObject m_communicationBoard; // 聊天板
        public GameObject m_light; // 高光
        public GameObject m_editLayer; // 编辑
        public GameObject m_sendBtn; // 发送按钮
        public GameObject m_emotionLayer; // 表情面板
        public GameObject m_chatLayer; // 聊天面板
        public GameObject m_historyLayer; // 历史记录面板
        public ListScrollRect m_historyScrollRect; // 历史记录面板
        public List<GameObject> m_arrBtns;
        public List<GameObject> m_arrHilightBtns;
        public List<GameObject> m_arrLayers;
        public List<GameObject> m_arrEmotions;

        /// <summary>
        /// Stays true until the first tab selection, which initTabControl makes, so that selection
        /// plays no switch sound.
        /// </summary>
        bool isFirstClick = true;

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher globalDispatcher { get; set; }

        protected override void Start()
        {
            base.Start();            

            initEmotionLayer();
            initTabControl();

            OnEnter();
        }

        public void OnEnter()
        {
            if (null == m_communicationBoard)
            {
                return;
            }
            base.transform.GetChild(0).gameObject.SetActive(true);
            // While the appear animation plays, the history scroll rect stays disabled if history
            // is open. It is re-enabled 0.1 seconds after the clip ends, or at once when there is
            // no Animation component.
            if(_IsOpenChatHistory())
            {
                m_historyScrollRect.enabled = false;
            }
            _resetSendBtnColor();
            _refreshHistory();

            Animation ani = GetComponent<Animation>();
            if(null == ani)
            {
                m_historyScrollRect.enabled = true;
                return;
            }
            ani.Play("ChatPopup_Appear");
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(ani.GetClip("ChatPopup_Appear").length + 0.1f).AppendCallback(() => 
            {
                m_historyScrollRect.enabled = true;
            });            
        }

        private void _resetSendBtnColor()
        {
            if(null == m_sendBtn)
            {
                return;
            }
            Image img = m_sendBtn.transform.Find("Image_Highlight").GetComponent<Image>();
            GameObject label = m_sendBtn.transform.Find("Text_Highlight").gameObject;
            if(null != img && null != label)
            {
                // Restores the send button's highlight image to white and its label gradient and
                // outline to fixed colours; channel values are given out of 255, so 252/255 is
                // about 0.988.
                img.color = Color.white;
                label.GetComponent<GradientColor>().firstColor = new Color(252 / 255.0f, 1.0f, 227 / 255.0f, 1.0f);
                label.GetComponent<GradientColor>().secondColor = new Color(252 / 255.0f, 205 / 255.0f, 158 / 255.0f, 1.0f);
                label.GetComponent<Outline>().effectColor = new Color(165 / 255.0f, 57 / 255.0f, 9 / 255.0f, 140 / 255.0f);
            }
        }

        private void _refreshHistory()
        {
            // A refresh is requested only while the history layer itself is active; the mediator
            // then answers with RefreshRecord.
            if(m_historyLayer != null && m_historyLayer.activeSelf)
            {
                dispatcher.Dispatch(CommunicationEvent.CMD_Refresh_History);
            }
        }

        void initEmotionLayer()
        {
            if (null == m_emotionLayer || null == m_arrEmotions)
            {
                return;
            }
            for (int i = 0; i < m_arrEmotions.Count; ++i)
            {
                GameObject target = m_arrEmotions[i];
                Button button = target.GetComponent<Button>();
                if (null == button)
                {
                    continue;
                }
                // Existing listeners are cleared first, so calling this again leaves one handler
                // per button.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    // The index is found at click time by searching the list for this button: the
                    // list's third entry gives index 2, which is sent on as emotion 3.
                    int nIndex = 0;
                    for(nIndex = 0; nIndex < m_arrEmotions.Count; ++ nIndex)
                    {
                        if(m_arrEmotions[nIndex] == target)
                        {
                            break;
                        }
                    }
                    onEmotionBtnCallback(nIndex);
                });
            }
        }

        void initTabControl()
        {
            if (null == m_arrBtns || m_arrBtns.Count == 0)
            {
                Gaple.TFDebugLog.Error("CommunicationView::initTabControl m_arrBtns is null");
                return;
            }
            // The tab control is added at runtime, its selection and highlight callbacks route
            // back into this view, and tab 0 is selected straight away.
            BaseTabControl tabController = gameObject.AddComponent<BaseTabControl>();
            tabController.SetItems(m_arrBtns);
            tabController.ItemSelectedCallback = _OnTabSelected;
            tabController.HighlightItemHandler = _OnTabHilightChanged;
            tabController.SetSelectedTab(0, true);
        }

        private void _OnTabHilightChanged(GameObject obj, bool value)
        {
            if (null == m_arrBtns || m_arrBtns.Count == 0)
            {
                Gaple.TFDebugLog.Error("CommunicationView::initTabControl m_arrBtns is null");
                return;
            }
            if (null == m_arrHilightBtns || m_arrHilightBtns.Count == 0)
            {
                Gaple.TFDebugLog.Error("CommunicationView::initTabControl m_arrHilightBtns is null");
                return;
            }
            if (value)
            {
                // The highlight marker jumps to the pressed tab with a zero-length tween.
                m_light.transform.DOLocalMove(obj.transform.localPosition, 0);
                int nIndex = m_arrBtns.IndexOf(obj);
                // At each index the highlighted twin is shown and the plain button hidden, so both
                // lists must be in the same order; a tab that is not found gives -1 and changes
                // nothing.
                if(nIndex >= 0 && nIndex < m_arrHilightBtns.Count)
                {
                    for(int i = 0; i < m_arrHilightBtns.Count; ++ i)
                    {
                        bool bSelected = (i == nIndex);
                        m_arrHilightBtns[i].gameObject.SetActive(bSelected);
                        m_arrBtns[i].gameObject.SetActive(!bSelected);
                    }
                }                
            }
            
        }

        void _OnTabSelected(int nIndex)
        {
            // Shows only the layer at nIndex and hides every other layer.
            if (null == m_arrLayers || nIndex < 0 || nIndex >= m_arrLayers.Count)
            {
                Gaple.TFDebugLog.Error("CommunicationView::onTabSelected is error, index : ", nIndex ,", count : ", m_arrLayers.Count);
                return;
            }
            for (int i = 0; i < m_arrLayers.Count; ++i)
            {
                bool isShow = (i == nIndex);
                m_arrLayers[i].SetActive(isShow);
                if (!isShow)
                {
                    if (!isFirstClick)
                        AudioManager.Instance.SoundPlay(AudioType.Common_SwitchTabBtn, 1f);
                }
                // Showing the history layer asks the mediator to refresh it.
                if (m_arrLayers[i].Equals(m_historyLayer) && isShow)
                {
                    dispatcher.Dispatch(CommunicationEvent.CMD_Refresh_History);
                }
            }
            isFirstClick = false;
        }

        //播放退场动画
        public void ClosePanel()
        {
            if (null == m_communicationBoard)
            {
                return;
            }
            Animation ani = GetComponent<Animation>();
            if(null == ani)
            {
                CloseView();
                return;
            }
            // The popup is returned to the pool only after the disappear clip's length has passed;
            // without an Animation component or that clip, it is returned at once.
            string name = "ChatPopup_Disappear";
            AnimationClip clip = ani.GetClip(name);
            if(null != clip)
            {
                ani.Play(name);
                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(clip.length).AppendCallback(() =>
                {
                    CloseView();
                });
            }
            else
            {
                CloseView();
            }
        }

        public void CloseView()
        {
            m_manager.CloseView(PoolViewType.Communicaton_View);
        }

        public void RefreshRecord(int count)
        {
            if(null == m_historyLayer || !_IsOpenChatHistory())
            {
                return;
            }
            if (m_historyScrollRect != null)
            {
                m_historyScrollRect.RefreshContent();
                // Scrolls to the newest entry, the last index: with 5 records it goes to item 4,
                // and with none it only refreshes the content.
                if (count > 0)
                {
                    m_historyScrollRect.GoToListItem(count - 1);
                }
            }
        }

        // 聊天按钮点击回调
        public void OnChatBtnCallback(string content)
        {
            // The payload is an object array holding the text and false; the mediator forwards it
            // unchanged as CMD_Chat.
            object[] data = new object[] { content, false };
            globalDispatcher.Dispatch(CommunicationEvent.CMD_Chat_Btn_Callback, data);
        }

        // 表情按钮点击回调
        void onEmotionBtnCallback(int nIndex)
        {
            // Emotion ids sent out are one-based, so list index 0 is sent as 1.
            ++nIndex;
            dispatcher.Dispatch(CommunicationEvent.CMD_Emotion_Btn_Callback, nIndex);
        }

        // 发送按钮点击回调
        public void onSendBtnCallback(GameObject go)
        {
            if (null == m_editLayer)
            {
                return;
            }
            InputField field = m_editLayer.GetComponent<InputField>();
            if (null == field)
            {
                return;
            }
            // Empty input sends nothing, and after a send the field is cleared.
            if (string.IsNullOrEmpty(field.text))
            {
                return;
            }

            OnChatBtnCallback(field.text);

            field.text = string.Empty;
        }

        private bool _IsOpenChatHistory()
        {
            // Uses activeInHierarchy, so the layer counts as open only if its parents are active
            // too; a missing layer counts as closed.
            return (null != m_historyLayer ? m_historyLayer.activeInHierarchy : false);
        }
    }
}

/*
 * A chat-style feedback window. On Start it styles the cancel button, fills the message list from
 * the shared model, and picks the placeholder and title for the model's feedback type. It then
 * raises OPEN_FEEDBACK_WINDOW_VIEW so its mediator clears the red point. Sending reads the input
 * field, builds a FeedbackCenterData with type, user id, local time and text, clears the field and
 * dispatches it. The mediator later resets isSending and, on success, requests fresh data, whose
 * arrival rebuilds the list through UpdateFeedbackDataLocal. Each message is a clone of a
 * template, with long text cut into fixed-width lines plus a spacer object for extra height.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using EFunShortAudioID = System.Int32;

using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Public;

namespace ObdaVel.Feedback
{
    public class FeedbackChatWindowView : EventView
    {
        public FeedbackType currentFeedbackType = FeedbackType.NoFeedback;
        /// <summary>
        /// The send lock is true from the moment a message is dispatched until the mediator handles
        /// the send result.
        /// </summary>
        public bool isSending = false;

        public GameObject cancelButton;
        public GameObject myMassageTemplate;
        public GameObject othersMassageTemplate;
        public GameObject spacing;
        public CircleImage myHead;


        private string inputText;

        public GameObject title;

        /// <summary>
        /// Raised on the view's own dispatcher after init; FeedbackChatWindowMediator listens for
        /// it.
        /// </summary>
        internal static string OPEN_FEEDBACK_WINDOW_VIEW = "OPEN_FEEDBACK_WINDOW_VIEW";
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher GlobalDispatcher { get; set; }
        [Inject]
        public IFeedbackCenterModel m_model { get; set; }
        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        public InputField InputMessage;
        public GameObject defaultText;

        public GameObject Content;
        public Transform FeedbackWindowScrollbar;
        /// <summary>
        /// Set after every list rebuild, and cleared only when DragToBottom actually has to move
        /// the scrollbar.
        /// </summary>
        private bool contentChange;

        /// <summary>
        /// The fixed line width in characters used by ChangeLine, which also decides how tall the
        /// spacers get.
        /// </summary>
        private int charNumInEveryLine = 43;

        protected override void Start()
        {
            base.Start();
            OnEnter();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        public void OnEnter()
        {
            _init();
            dispatcher.Dispatch(OPEN_FEEDBACK_WINDOW_VIEW);
        }
        private void _init()
        {
            // Resets the cancel button's highlight image to plain white each time the window
            // opens.
            cancelButton.transform.Find("Image_Highlight").GetComponent<Image>().color = new Color(1f,1f,1f);
            ShowDefaultText(m_model.IsPembarayanRecordEmpty());
            UpdateMyHead();
            UpdateFeedbackDataLocal();
            // Both calls read the type last stored in the model, for example by
            // FeedbackCenterView.OpenFeedbackWindow.
            SelectInputFieldDefaultText(m_model.GetFeedbackType());
            SelectFeedBackWindowTitle(m_model.GetFeedbackType());
        }

        /// <summary>
        /// 关闭当前反馈窗口
        /// </summary>
        public void CloseFeedbackWindow()
        {
            // The pool manager is asked to close the view first. After that, an Animation
            // component is enabled if one is present; without one the method just returns.
            m_manager.CloseView(PoolViewType.FeedbackCenter_Window_View);
            Animation ani = GetComponent<Animation>();
            if (null == ani)
            {
                return;
            }
            ani.enabled = true;
        }
        public void Send()
        {
            SendMyMessageToServer();
        }

        public void SendMyMessageToServer()
        {
            
            // A press while a send is pending clears the lock and drops that press without
            // sending, so the next press can send again.
            if(true == isSending)
            {
                isSending = false;
                return;
            }
            isSending = true;
            inputText = GetlocalText();
            // Null means the field was empty, and GetlocalText has already shown the empty-input
            // tip.
            if(null == inputText)
            {
                isSending = false;
                return;
            }
            // makeFeedbackData reads InputMessage.text itself and then clears the field, so it
            // must run before anything else empties the input.
            FeedbackCenterData sendMessage = makeFeedbackData();
            SendMessageToServer(sendMessage);
            // Scrolls the list to the bottom after a 0.1-second wait.
            StartCoroutine(DeLayToDragBottom());

        }

        private string GetlocalText()
        {
            // Reads the full InputField.text, not only the visible text component.
            if(true == string.IsNullOrEmpty(InputMessage.text))
            {
                TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("FeedbackCenter.SendFeedbackEmpty"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
                return null;
            }

            string text = InputMessage.text;
            return text;
        }

        private FeedbackCenterData makeFeedbackData()
        {
            FeedbackCenterData sendMessage = new FeedbackCenterData();
            sendMessage.DateType = (int)m_model.GetFeedbackType();
            sendMessage.UserID = GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            // Uses local DateTime.Now in the current culture's default string format.
            sendMessage.Time = System.DateTime.Now.ToString();
            sendMessage.Content = InputMessage.text;
            ClearInputField();
            return sendMessage;
        }
        private void SendMessageToServer(FeedbackCenterData theMessage)
        {
            GlobalDispatcher.Dispatch(FeedbackEvent.CMD_SEND_FEEDBACK_DATA, theMessage);
        }

        

        public void OnSendMessageCallBack()
        {
            GlobalDispatcher.Dispatch(FeedbackEvent.CMD_RUQUEST_FEEDBACK_DATA);
            ClearInputField();
        }

        /// <summary>
        /// 更新反馈记录
        /// </summary>
        public void UpdateFeedbackDataLocal()
        {
            // The model sorts its list only while a nonzero pending content type is set.
            if(m_model.GetFeedbackRecontentType() != 0)
            {
                m_model.SortList();
            }

            ClearAllMessageContent();

            // Messages are built in the model's index order, each through
            // CreatMessageInFeedbackWindow.
            for (int i = 0; i < m_model.GetFeedbackContentInTimeOrderListCount(); i++)
            {
                FeedbackContentShowedOnWindow s = m_model.GetFeedbackContent(i);
                CreatMessageInFeedbackWindow(s.content, s.time, s.isMyMessage);
            }
            ShowDefaultText(m_model.IsPembarayanRecordEmpty());
            StartCoroutine(DeLayToDragBottom());
            m_model.SetIsDataChange(false);

            contentChange = true;
        }

        private void ClearAllMessageContent()
        {
            // The first three children of Content are kept and every child from index 3 on is
            // destroyed. Unity's Destroy is deferred to the end of the frame, so childCount does
            // not shrink while this loop runs.
            for (int i = 3; i < Content.transform.childCount; i++)
            {
                Destroy(Content.transform.GetChild(i).gameObject);
            }
          
        }
        /// <summary>
        /// 反馈创建文字
        /// </summary>
        public void CreatMessageInFeedbackWindow(string content, string time, bool isMyMessage = true)
        {
            GameObject Message = CreatMessageOnlocal(isMyMessage);
            Text textComponent = Message.transform.Find("MassageBubble/Text").GetComponent<Text>();
            // ChangeLine rewrites content in place with inserted breaks and returns the line
            // count.
            int Line = ChangeLine(ref content);

            // Line is either 0 or at least 2, so a spacer is added exactly when the text was
            // wrapped.
            if(Line > 1)
            {
                CreatSpacingOnlocal(Line);
            }

            textComponent.text = content;
            // Turns literal backslash-n pairs in the stored text into real line breaks.
            textComponent.text = textComponent.text.Replace("\\n", "\n");
            GetTimeRecord(Message.transform, time);
            Message.SetActive(true);
        }
        /// <summary>
        /// 反馈创建文字框
        /// </summary>
        public GameObject CreatMessageOnlocal(bool isMyMessage = true)
        {
            GameObject Message;
            if (isMyMessage == true)
            {
                 // Clones are placed under the template's own parent; CreatMessageInFeedbackWindow
                 // activates them once their text is filled.
                 Message = GameObject.Instantiate(myMassageTemplate, myMassageTemplate.transform.parent);
                 return Message;
            }
             
            Message  = GameObject.Instantiate(othersMassageTemplate, othersMassageTemplate.transform.parent);
            return Message;
        }

        public GameObject CreatSpacingOnlocal(int Line)
        {
            GameObject Message = GameObject.Instantiate(spacing, spacing.transform.parent);
            // The spacer's height becomes the template height times Line, for example three times
            // for a 3-line message; its width is unchanged.
            Message.GetComponent<RectTransform>().sizeDelta = new Vector2(Message.GetComponent<RectTransform>().sizeDelta.x, 
                                                                Message.GetComponent<RectTransform>().sizeDelta.y* ((Line == 2)? 2 : Line) );
            Message.SetActive(true);
            return Message;
        }
        /// <summary>
        /// 更新自己的头像
        /// </summary>
        public void UpdateMyHead()
        {
            ImageHelper.Instance.UpdateSelfHeadCircleImage(myHead, null, "user_head_img_");
        }



        //参数theMassage为myMassagelayout或othersMassagelayout
        private void GetTimeRecord(Transform theMassage, string time)
        {
            Transform textTime = theMassage.transform.Find("Text_Time");
            // Only the parts before and after the first colon are kept, so "10:30:15" shows as "10
            // :30". A string with no colon makes timeArry[1] throw.
            string[] timeArry = time.Split(':');
            string nowTime = string.Format("{0} :{1}", timeArry[0], timeArry[1]);
            textTime.GetComponent<Text>().text = nowTime;
        }

        //处理长符数文字的换行，并返回换行的次数
        public int ChangeLine(ref string OriginalStr)
        {
            int Line = 0;
            // Text of 43 characters or fewer is left alone and returns 0. For 100 characters, Line
            // is 100/43+1 = 3, and breaks are inserted at 43 and then 87.
            if(OriginalStr.Length > charNumInEveryLine)
            {
                Line = (OriginalStr.Length / charNumInEveryLine) + 1;
                int position = charNumInEveryLine;
                while (position < OriginalStr.Length)
                {
                    OriginalStr = OriginalStr.Insert(position, "\n");
                    // Each step moves past the 43 characters plus the newline just inserted.
                    position += (charNumInEveryLine + 1);
                }
            }
            return Line;

        }

        /// <summary>
        /// 将信息发送出去后，将输入框清空
        /// </summary>
        private void ClearInputField()
        {
            InputMessage.text = string.Empty;
        }

        public void DragToBottom()
        {
            ScrollRect scrollRect = FeedbackWindowScrollbar.GetComponent<ScrollRect>();
            Scrollbar scrollBar = scrollRect.verticalScrollbar;
            // In Unity UI a vertical scrollbar value of 0 is the bottom; contentChange is cleared
            // only when a move was needed.
            if(0 != scrollBar.value)
            {
                scrollBar.value = 0f;
                contentChange = false;
            }
        }

        public IEnumerator DeLayToDragBottom()
        {
            yield return Yielders.GetWaitForSeconds(0.1f);
            DragToBottom();
        }
        private void SelectFeedBackWindowTitle(FeedbackType theType)
        {
            // Every title child is hidden first. Then only the child whose name equals the enum
            // name, for example "Bug", is shown. A type with no matching child leaves all of them
            // hidden.
            for(int i = 0; i < title.transform.childCount; i++)
            {
                title.transform.GetChild(i).gameObject.SetActive(false);
            }

            Transform titleTemp = title.transform.Find(theType.ToString());
            if(null != titleTemp)
            {
                titleTemp.gameObject.SetActive(true);
            }

        }
        private void SelectInputFieldDefaultText(FeedbackType theType)
        {
            GameObject placeHolder = InputMessage.transform.Find("Placeholder").gameObject;
            // NoFeedback empties the placeholder text, and any unlisted enum value keeps the
            // previous text; the placeholder is activated in every case.
            switch (theType)
            {
                case FeedbackType.NoFeedback:
                    placeHolder.GetComponent<Text>().text = string.Empty;
                    break;
                case FeedbackType.PaymentIssue:
                    placeHolder.GetComponent<Text>().text = Language.Instance.getStringWithKey("FeedbackCenter.PaymentFeedBack");
                    break;
                case FeedbackType.AccountIssue:
                    placeHolder.GetComponent<Text>().text = Language.Instance.getStringWithKey("FeedbackCenter.AccountFeedBack");
                    break;
                case FeedbackType.Bug:
                    placeHolder.GetComponent<Text>().text = Language.Instance.getStringWithKey("FeedbackCenter.BugFeedBack");
                    break;
                case FeedbackType.Suggestion:
                    placeHolder.GetComponent<Text>().text = Language.Instance.getStringWithKey("FeedbackCenter.SuggestionFeedBack");
                    break;
                default:
                    break;
            }
            placeHolder.SetActive(true);
        }

        public void ShowDefaultText(bool isRecordEmpty)
        {
            if (isRecordEmpty)
            {
                defaultText.SetActive(true);
            }
            else
            {
                defaultText.SetActive(false);
            }
        }


    }
}

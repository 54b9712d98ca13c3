/*
 * Shows one event in the describe layout. Refresh stores the event, shows each of the two buttons
 * only when its own code is positive, sets their labels and loads the title image. Each click
 * handler reads the stored event, takes a jump string from act_justUrl (the first entry for the
 * left button, the last for the right) and dispatches the goto command with that button's code.
 * Refresh must run with non-null data before a click, or the handler only logs an error.
 */
using UnityEngine;
using UnityEngine.UI;
using ObdaVel.Lobby;
using Gaple;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Main;
using ObdaVel.Public;

namespace ObdaVel.Lobby
{
	/// <summary>
	/// Describe-layout item: two optional buttons that dispatch a goto command with a button code
	/// and jump data.
	/// </summary>
	public class ActivityDescribeItem : EventView
	{
        public Image m_titleImage;
        public GameObject m_leftBtn;
        public Text m_TextLeftBtn;
        public GameObject m_RightBtn;
		public Text m_TextRightBtn;
        /// <summary>
        /// Set only by Refresh and read by both click handlers, so it stays null until the first
        /// non-null Refresh.
        /// </summary>
        private ActivityCenterData m_data;

		/// <summary>
		/// The context-wide dispatcher, so the goto event reaches listeners bound at context level,
		/// not only this view's mediator.
		/// </summary>
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher g_dispatcher { get; set; }

		protected override void Start ()
		{
			base.Start ();
		}

        public void Refresh(ActivityCenterData data)
        {
            // Null data leaves the earlier event and the button states unchanged.
            if (null == data) {
                return;
            }
            m_data = data;
            if(null!=m_leftBtn)
            {
                int nBtnCode = data.act_btnCode;
                // A button code of zero or less hides the button.
                bool bIsShow = nBtnCode > 0 ? true : false;
                m_leftBtn.SetActive(bIsShow);
                if(m_TextLeftBtn!=null)
                {
                    m_TextLeftBtn.text = data.act_leftbtnLabel;
                }
            }

            if(null!=m_RightBtn)
            {
                // The right button has its own code, so either button can show without the other.
                int nBtnCode = data.act_btnCode2;
                bool bIsShow = nBtnCode > 0 ? true : false;
                m_RightBtn.SetActive(bIsShow);
                if (m_TextRightBtn != null)
                {
                    m_TextRightBtn.text = data.act_rightBtnLabel;
                }
            }

            //title图片
            if(m_titleImage!=null)
                ImageHelper.Instance.updateSpriteImage(m_titleImage, 0, data.act_imgUrl,string.Empty, data.act_imgUrl,string.Empty, loadImgCallBack);
        }

        /// <summary>
        /// The image is resized only when the load reports success.
        /// </summary>
        void loadImgCallBack(Image img, bool ret)
        {
            if (img != null && ret)
            {
                img.SetNativeSize();
            }
        }

        public void OnClickLeftBtn(GameObject go)
        {
            if (null == m_data) {
                Gaple.TFDebugLog.Error("ActivityDescribeItem | OnClickLeftBtn() | m_data is null");
                return;
            }

            // Throws if act_justUrl is null. An empty list sends an empty string.
            int nJustUrlCount = m_data.act_justUrl.Count;
            string obj = string.Empty;
            if(nJustUrlCount > 0 ) {
                obj = m_data.act_justUrl[0];
            }
			g_dispatcher.Dispatch(MainEvent.CMD_ACTIVITY_GOTO, new ActivityGotoCommand.stActivityGotoData(){ btnCode = m_data.act_btnCode, data = obj});
        }

        public void OnClickRightBtn(GameObject go)
        {
            if (null == m_data) {
                Gaple.TFDebugLog.Error("ActivityDescribeItem | OnClickRightBtn() | m_data is null");
                return;
            }
            
            int nJustUrlCount = m_data.act_justUrl.Count;
            string obj = string.Empty;
            if (nJustUrlCount > 0) {
                // With a single entry, index 0 is also the last, so both buttons send the same
                // string.
                obj = m_data.act_justUrl[nJustUrlCount - 1];
            }
			// This sends the last entry of act_justUrl, stored in obj, as data.
			g_dispatcher.Dispatch(MainEvent.CMD_ACTIVITY_GOTO, new ActivityGotoCommand.stActivityGotoData(){ btnCode = m_data.act_btnCode2, data = obj});
        }
	}
}

/*
 * Feeds the message scroll list from the model. The item count is the model's message count, and a
 * message's item type is 1 when its button type is positive and 0 otherwise. GetListItem creates
 * or reuses an object for that type and fills it. Start also saves the button prefab's anchored X
 * position into the model.
 */
namespace ObdaVel.Lobby
{
    using UnityEngine;

    public class MessageItemFiller : ContentFillerOne
    {
        [SerializeField]
        GameObject BtnItem;
        [SerializeField]
        GameObject NoBtnItem;

        [Inject]
        public IMessageCenterModel m_model { get; set; }

        protected override void Start()
        {
            base.Start();
            if (m_model != null)
            {
                m_model.listAnchoredPositionX = BtnItem.transform.GetComponent<RectTransform>().anchoredPosition3D.x;
            }
        }

        public override GameObject GetListItem(int index, int itemType, GameObject obj)
        {
            // A new object is created only when no reusable one is passed in. Type 1 uses the
            // button prefab, and any other type uses the plain one.
            if (null == obj)
            {
                if (itemType == 1)
                {
                    obj = Instantiate(BtnItem);
                }
                else 
                {
                    obj = Instantiate(NoBtnItem);
                }
            }

            if (null != obj)
            {
                obj.GetComponent<CanvasGroup>().alpha = 1f;
                // The delete button follows the model's delete mode, so a content refresh after a
                // mode change shows or hides it on every item.
                obj.transform.Find("List/Image_List_Bg/Button_Delete").gameObject.SetActive(m_model.IsDelType());
            }

			MessageCenterData msgData = m_model.GetMsgData(index);
            if (msgData == null)
            {
                return obj;
            }
            MessageCenterItem msgCenterItem = obj.GetComponent<MessageCenterItem>();
            msgCenterItem.Refresh(msgData, m_model.IsDelType());
			return obj;
        }

        public override int GetItemCount()
        {
            if(m_model == null || m_model.GetAllMsgDatas()==null)
            {
                return 0;
            }
			return m_model.GetAllMsgDatas().Count;
        }

		public override int GetItemType(int index)
		{
            if(m_model == null)
            {
                return 0;
            }
            MessageCenterData msgData = m_model.GetMsgData(index);
            if (msgData == null)
            {
                return 0;
            }
            // For example, button type 2 gives type 1 and button type 0 gives type 0. A missing
            // model or missing data also gives 0.
            return msgData.m_nBtnType > 0 ? 1 : 0;
		}
	}

}

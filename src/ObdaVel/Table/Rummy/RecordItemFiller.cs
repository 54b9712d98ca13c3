/*
 * Fills rows of a chat-history list. The list asks for the row count, then each row's type, then a
 * row object, and every answer is read from the injected chat model by index. Own messages use one
 * prefab and everyone else's use another, and a recycled row object is refilled in place rather
 * than rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.UI;

namespace ObdaVel.Table.Rummy
{
    /// <summary>
    /// 作用：记录面板的Item的填充器
    /// </summary>
    public class RecordItemFiller : ContentFillerOne
    {

		[Inject]public IChatModel m_chatModel { get; set; }

        [SerializeField]
        private GameObject OtherPlayerPrefab;

        [SerializeField]
        private GameObject MyselfPrefab;

        public override GameObject GetListItem(int index, int itemType, GameObject obj)
        {
            if (null == obj)
            {
                // Type 1 comes from GetItemType for the player's own messages; any other value,
                // including 2, builds the other-player layout.
                if(itemType == 1)
                    obj = Instantiate(MyselfPrefab);
                else 
                    obj = Instantiate(OtherPlayerPrefab);
            }
			ChatHistoryData data = m_chatModel.GetHistoryData (index);

            // Both prefabs are expected to have the time marker at child 0, the avatar at child 1
            // and the message text at child 2.
            Transform content = obj.transform.GetChild(2);
            if (null != content)
            {
                Text txt_content = content.GetComponent<Text>();
                // Cleared first so a recycled row never keeps the previous message's text.
                txt_content.text = string.Empty;
				if (data!=null) 
			    {
					if (data.m_bIsMyself)
						txt_content.text = data.m_content;
					else
						txt_content.text = "<color=#F7C959FF>"+data.m_name+":    </color>" + data.m_content;				
				}
            }

            Transform ava = obj.transform.GetChild(1);
            if (null != ava)
            {
                CircleImage head_img = ava.gameObject.GetComponent<CircleImage>();
                if (null != head_img)
                {
					ImageHelper.Instance.updateUserHeadCirclrImage(head_img, data.m_headId , data.m_userId , data.m_headUrl);
                }
            }

            Transform time = obj.transform.GetChild(0);
            if (null != time)
            {
                time.gameObject.SetActive(0 != index);
            }

            return obj;
        }

        public override int GetItemCount()
        {
            if (m_chatModel == null)
                return 0;
			return m_chatModel.GetHistoryCount();
        }

        public override int GetItemType(int index)
        {
            if (this.m_chatModel == null) 
                return 0;

			ChatHistoryData data = m_chatModel.GetHistoryData (index);
			return data.m_bIsMyself ? 1 : 2;
        }
    }
}

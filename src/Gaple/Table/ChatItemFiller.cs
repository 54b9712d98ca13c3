/*
 * Supplies the rows of a quick chat phrase list. GetItemCount returns the model's phrase count.
 * GetListItem creates or reuses a row, sets its text, hides the divider on the last row, and wires
 * the row's button to dispatch the chosen phrase.
 */
using UnityEngine;
using ObdaVel.Table.Rummy;
using strange.extensions.dispatcher.api;
using System.Collections.Generic;

namespace Gaple.Table
{
    public class ChatItemFiller : ContentFillerOne
    {
        [Inject]
        public IChatModel m_chatModel { get; set; }
        [UnityEngine.SerializeField]
        private GameObject QuickLanguage;
        /// <summary>
        /// obj is a row to reuse; when it is null, a new row is instantiated from QuickLanguage.
        /// Child 0 must hold the Text and child 1 the divider line.
        /// </summary>
        public override GameObject GetListItem(int index, int itemType,GameObject obj)
        {
            if (null == obj)
            {
                obj = Instantiate(QuickLanguage) as GameObject;
            }
            var mUIText = obj.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();

            List<string> arrChats = m_chatModel.GetChats();
            if(null != arrChats && index >= 0 && index < arrChats.Count)
            {
                // An index outside the list gives empty text.
                mUIText.text = arrChats[index];
            }
            else
            {
                mUIText.text = string.Empty;
            }

            Transform tfLine = obj.transform.GetChild(1);
            if(null != tfLine)
            {
                if (index == arrChats.Count - 1)
                {
                    tfLine.gameObject.SetActive(false);
                }
                else
                {
                    tfLine.gameObject.SetActive(true);
                }
            }

            var btn = obj.GetComponent<UnityEngine.UI.Button>();
            if(null != btn)
            {
                // Rows are reused, so old listeners are removed first; otherwise a click would
                // also dispatch earlier phrases.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(delegate () {
                    // The listener captures index and arrChats and dispatches the phrase with the
                    // flag true.
                    object[] arrParams = { arrChats[index], true };
                    this.globalDispatcher.Dispatch(CommunicationEvent.CMD_Chat_Btn_Callback, arrParams);
                });
            }

            return obj;
        }

        public override int GetItemCount()
        {
            // Returns zero until injection has supplied a model.
            if(null == m_chatModel)
            {
                return 0;
            }
            return m_chatModel.GetChatCount();
        }
    }
}

/*
 * Shows the current user's gifts and links to the stores. OnEnter asks the bag-system HTTP service
 * for the gifts of the user held by GlobalUserBaseInfo, and RefreshGiftsList hands the result to
 * the UserGiftListController. The store buttons dispatch the open-store event on the context
 * dispatcher. The gift store button first closes the panel it was opened from and dispatches the
 * matching gift store entry status.
 */
namespace ObdaVel.Lobby
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Gaple;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    using ObdaVel;
    using ObdaVel.BagSystem;
    using ObdaVel.Main;
    using ObdaVel.Pattern;
    using ObdaVel.Payment;
    using ObdaVel.Public;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class MyGoodsView : EventView
    {
        public UserGiftListController ugListCtl;
        public GameObject goGiftsContent;
        public GameObject GiftBtn;
        public GameObject GiftItem;
        private GameObject giftBtn;
        private List<GameObject> arrGiftObj = new List<GameObject>();

        /// <summary>
        /// Reuses the cached object at index, or instantiates a new one and appends it. Indices are
        /// meant to be requested in order from 0. Example: with three cached items, index 3 creates
        /// a fourth, while index 1 returns the cached second.
        /// </summary>
        private GameObject _CloneGiftItem(int index)
        {
            GameObject obj2 = null;
            if ((this.arrGiftObj.Count - 1) < index)
            {
                obj2 = Instantiate<GameObject>(this.GiftItem);
                this.arrGiftObj.Add(obj2);
            }
            else
            {
                obj2 = this.arrGiftObj[index];
            }
            return obj2;
        }

        private GameObject instantiateGiftBtn()
        {
            // The button is created and wired only once and then reused, so its click listener is
            // never added twice.
            if (this.giftBtn == null)
            {
                this.giftBtn = Instantiate<GameObject>(this.GiftBtn);
                this.giftBtn.GetComponent<Button>().onClick.AddListener(delegate {
                    this.OnClickGiftStoreBtn(this.giftBtn);
                });
            }
            this.giftBtn.SetActive(true);
            this.giftBtn.transform.SetParent(this.goGiftsContent.transform);
            // SetParent keeps the world transform by default, so z position, rotation and scale
            // are reset to make the button sit flat at unit scale inside the content.
            Vector3 localPosition = this.giftBtn.transform.localPosition;
            localPosition.z = 0f;
            this.giftBtn.transform.localPosition = localPosition;
            this.giftBtn.transform.localEulerAngles = Vector3.zero;
            this.giftBtn.transform.localScale = Vector3.one;
            return this.giftBtn;
        }

        public void OnClickChipStoreBtn(GameObject go)
        {
            this.g_dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
        }

        public void OnClickGiftStoreBtn(GameObject sender)
        {
            // Entry statuses other than these two skip the close and the entry update, but the
            // store is still opened below.
            switch (this.m_UserGiftsModel.GetUserGiftsEntry())
            {
                case EntryUserGiftsStatus.Entry_PersonalCenter:
                    this.m_manager.CloseView(PoolViewType.Personal_View);
                    this.g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_MySelf_Lobby);
                    break;

                case EntryUserGiftsStatus.Entry_MySelf_Table:
                    this.m_manager.CloseView(PoolViewType.PlayerInfo_Self_View);
                    // Entry_MySelf_Table is one of the statuses that GiftStoreItemView maps to the
                    // buy popup.
                    this.g_dispatcher.Dispatch(GiftStoreEvent.CMD_Set_Entry_Gift_Store, EntryGiftStoreStatus.Entry_MySelf_Table);
                    break;
            }
            this.g_dispatcher.Dispatch(StoreEvent.CMD_Open_Store_View_Event);
        }

        public void ClickGiftsBtn(GameObject go)
        {
            Toggle component = go.GetComponent<Toggle>();
            if ((null == component) || component.isOn)
            {
                return;
            }
        }

        public void OnCloseUserGiftsPanel()
        {
        }

        public void OnEnter()
        {
            // The ID comes from GlobalUserBaseInfo, so the request is for that user's gifts.
            uint userID = GlobalUserBaseInfo.GetInstance().GetUserInfo().userID;
            Singleton<BagSystemHttpService>.Instance.RequestGiftsDatas(userID);
        }

        public void RefreshGiftsList(List<BagSystem.GiftBaseInfo> datas)
        {
            // Without a list controller, the data is dropped and an error is logged.
            if (this.ugListCtl != null)
            {
                this.ugListCtl.RefreshUserGiftDatas(datas);
            }
            else
            {
                TFDebugLog.Error(new object[] { "MyGoodsView|RefreshGiftsList()|ugListCtl is null" });
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher g_dispatcher { get; set; }

        [Inject]
        public IDialogPoolManager m_manager { get; set; }

        [Inject]
        public IUserGiftsModel m_UserGiftsModel { get; set; }
    }
}

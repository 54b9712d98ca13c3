/*
 * Mediates MyGoodsView. On register it listens for the my-gift refresh event and calls OnEnter,
 * which requests the user's gifts. When that event arrives, it sorts the user-gifts model and
 * passes all gifts to the view. The listener is removed on remove.
 */
namespace ObdaVel.Lobby
{
    using System.Collections.Generic;
    using strange.extensions.mediation.impl;
    using strange.extensions.dispatcher.eventdispatcher.api;

    using ObdaVel.Main;

    public class MyGoodsMediator : EventMediator
    {
        public override void OnRegister()
        {
            base.OnRegister();
            // The listener is added before OnEnter sends the request, so a refresh dispatched
            // after the request is handled.
            this._UpdateListener(true);
            m_view.OnEnter();
        }

        public override void OnRemove()
        {
            base.OnRemove();
            this._UpdateListener(false);
        }

        private void _UpdateListener(bool toAdd)
        {
            base.dispatcher.UpdateListener(toAdd, GiftStoreEvent.Event_Refresh_My_Gift_View, new EventCallback(this._OnRefreshGift));
        }

        private void _OnRefreshGift(IEvent evt)
        {
            // Sorting happens in the model before the gifts are read, so the view receives the
            // sorted list.
            this.m_gift_model.SortAllData();
            List<BagSystem.GiftBaseInfo> data = this.m_gift_model.GetAllGiftsDatas();
            this.m_view.RefreshGiftsList(data);
        }

        [Inject]
        public MyGoodsView m_view { get; set; }

        [Inject]
        public IUserGiftsModel m_gift_model { get; set; }
    }
}

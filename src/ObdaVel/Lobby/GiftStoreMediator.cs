/*
 * Connects GiftStoreView to events on the mediator's dispatcher. A store tab change with payload 1
 * calls OnEnter, while the two refresh events rebuild either the whole view or only the right-hand
 * list. One helper adds the listeners on register and removes them on remove, so both sets always
 * match.
 */
namespace ObdaVel.Lobby
{
    using System.Runtime.CompilerServices;
    using Gaple;
    using strange.extensions.context.api;
    using strange.extensions.dispatcher.eventdispatcher.api;
    using strange.extensions.mediation.impl;
    using ObdaVel.Main;

    public class GiftStoreMediator : EventMediator
    {
        public override void OnRegister()
        {
            base.OnRegister();
            this._updateListener(true);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            // Delegates built from the same method and target compare equal, so this removes
            // exactly the listeners added in OnRegister.
            this._updateListener(false);
        }

        private void _refreshGiftStoreRightView()
        {
            this.m_view.TryRefreshGiftViewRight();
        }

        private void _refreshGiftStoreView()
        {
            this.m_view.RefreshGiftView();
        }

        private void _storeTabChange(IEvent evt)
        {
            if ((evt == null) || (evt.data == null))
            {
                TFDebugLog.Error(new object[] { "_storeTabChange data nil " });
                return;
            }
            // The payload must be a boxed int, since the cast unboxes it. Only the value 1
            // triggers OnEnter, and any other tab value is ignored.
            if ((int) evt.data == 1)
            {
                this.m_view.OnEnter();
            }
        }

        private void _updateListener(bool toAdd)
        {
            base.dispatcher.UpdateListener(toAdd, Payment.StoreEvent.Event_Store_Tab_Change, new EventCallback(this._storeTabChange));
            base.dispatcher.UpdateListener(toAdd, GiftStoreEvent.Event_Refresh_Gift_Store_View, new EmptyCallback(this._refreshGiftStoreView));
            base.dispatcher.UpdateListener(toAdd, GiftStoreEvent.Event_Refresh_Gift_Store_Right_View, new EmptyCallback(this._refreshGiftStoreRightView));
        }

        [Inject(ContextKeys.CROSS_CONTEXT_DISPATCHER)]
        public IEventDispatcher m_crossDispatcher { get; set; }

        [Inject]
        public GiftStoreView m_view { get; set; }

        [Inject]
        public IGiftStoreModel m_storeModel { get; set; }

        [Inject]
        public IUserGiftsModel m_userGiftModel { get; set; }
    }
}

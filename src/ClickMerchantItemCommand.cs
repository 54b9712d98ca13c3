/*
 * When executed, re-dispatches its event data unchanged as StoreEvent.EVENT_CLICK_MERCHANT_ITEM.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using ObdaVel.Payment;
using UnityEngine;

public class ClickMerchantItemCommand : EventCommand {
    public override void Execute() {
        dispatcher.Dispatch(StoreEvent.EVENT_CLICK_MERCHANT_ITEM, evt.data);
    }
}

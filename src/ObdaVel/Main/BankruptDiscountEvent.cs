/*
 * Bankrupt discount events: countdown state, merchant item clicks and updates, showing the offer,
 * refreshing it after a purchase, and finishing it.
 */
namespace ObdaVel.Main
{
	public enum BankruptDiscountEvent
	{
		CMD_CHANGE_BANKRUPT_DISCOUNT_COUNTDOWN_STATE,
		EVENT_CLICK_MERCHANT_ITEM,		// 点击某个商品 
		EVENT_UPDATE_MERCHANT_INFO,
		EVENT_SHOW_BANKRUPT_DISCOUNT_INFO,
		EVENT_UPDATE_BANKRUPT_DISCOUNT_INFO_AFTER_BUG_SUCCESS,
		EVENT_FINISH_BANKRUPT_DISCOUNT,
		EVENT_START_BANKRUPT_DISCOUNT_COUNTDOWN,
	}
}

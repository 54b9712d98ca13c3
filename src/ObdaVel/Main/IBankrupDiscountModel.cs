/*
 * Stores bankrupt discount data, finds merchant info by store merchant type, tracks a countdown
 * and a current out time, and updates an entry by index after a purchase.
 */
using ObdaVel.Payment;

namespace ObdaVel.Main
{
	public interface IBankrupDiscountModel
	{
		void SetBankruptDiscountData(BankrupDiscountData data);

		BankrupDiscountData GetBankruptDiscountData();

		// 根据商品类型获取破产大礼的商品信息
		BankrupDiscountMerchantInfo GetBankruptDiscountDataByMerchantType(StoreMerchantType merchantType);

		// 破产大礼倒计时
		int bankruptDiscountCountDown { get; set; }

		void Clear();

		void SetCurOutTime(int time);

		int GetCurOutTime();

		// 购买成功之后更新信息
		void UpdateInfoAfterBuySuccess(int index);
	}
}

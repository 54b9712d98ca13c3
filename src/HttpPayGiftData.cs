/*
 * Holds one purchasable gift package as read from a server JSON object. Decode fills every field
 * by key and substitutes a default when a key is absent. It builds the payment list by running
 * Payment.p_Decode on each element of the "payment" array. CompareTo orders packages by sale
 * status, so lists sorted with it place lower status values first.
 */
using System.Collections.Generic;
using LitJson;
using ObdaVel.Json;
using ObdaVel.Public;

public class HttpPayGiftData: JsonInterface, System.IComparable<HttpPayGiftData>
{
    public int m_package_id;
	public string m_giftBoxName;
	public string m_giftBoxDes;
	public string m_active_time;//开放时间段数组
	/// <summary>
	/// Decode sets -1 when "countdown" is missing, unlike the constructor's 0. PayGiftView starts a
	/// countdown only when this is above zero.
	/// </summary>
	public int m_restTime;//倒计时
	public int m_rest_limit;//限制剩余数量
	public int m_total_limit;//限制总数

	public string m_icon_img_url;	//图标图片地址
	public string m_image_url;//活动图片
	/// <summary>
	/// Defaults to -1 when the key is missing. A value of 0 makes PayGiftView.SendPurchase return
	/// without buying.
	/// </summary>
	public int m_purchase_limit;//个人限购数量
	public int m_price;//价格
	/// <summary>
	/// PayGiftView reads this as its SellState: 0 selling, 1 waiting, 2 sold out, 3 time over.
	/// </summary>
	public int m_sale_status;//售卖状态
	public List<string> m_openTimeStrV;
    public List<Payment> m_payment = new List<Payment> ();

    public int m_is_time_limit;   //1:活动时间未开放中 等于2时为活动时间 = 限时礼包

    public HttpPayGiftData()
    {
        m_package_id = 0;
		m_giftBoxName = string.Empty;
		m_giftBoxDes = string.Empty;
		m_active_time = string.Empty;//开放时间段数组
		m_restTime = 0;//倒计时
		m_rest_limit = 0;//限制剩余数量
		m_total_limit = 0;//限制总数

		m_icon_img_url = string.Empty;	//图标图片地址
		m_image_url = string.Empty;//活动图片
		m_purchase_limit = 0;//个人限购数量
		m_price = 0;//价格
		m_sale_status = 0;//售卖状态

        m_is_time_limit = 0;
        // Stays null until Decode runs, and Decode always assigns a fresh list.
        m_payment = null;
    }

    #region implement of JsonInterface
    /// <summary>
    /// Returns false only for null input. Any missing key falls back to its default, so partial
    /// objects still decode and return true.
    /// </summary>
    public bool Decode(JsonData data)
    {
        if(null == data)
        {
            return false;
        }
        string jsonKey = "package_id";
        m_package_id = JsonHelper.GetIntFromObj(data, jsonKey, 0);

        jsonKey = "name";
        m_giftBoxName = JsonHelper.GetStringFromObj(data, jsonKey, string.Empty);

        jsonKey = "desc";
        m_giftBoxDes = JsonHelper.GetStringFromObj(data, jsonKey, string.Empty);

        jsonKey = "active_time";
        m_active_time = JsonHelper.GetStringFromObj(data, jsonKey, string.Empty);

        jsonKey = "countdown";
        m_restTime = JsonHelper.GetIntFromObj(data, jsonKey, -1);

        jsonKey = "limit";

        m_total_limit = JsonHelper.GetIntFromObj(data, jsonKey, 0);
        jsonKey = "time_limit";
        m_is_time_limit = JsonHelper.GetIntFromObj(data, jsonKey, 0);

        jsonKey = "rest";
        m_rest_limit = JsonHelper.GetIntFromObj(data, jsonKey, 0);

        jsonKey = "image_url";
        m_image_url = JsonHelper.GetStringFromObj(data, jsonKey, string.Empty);

        jsonKey = "icon_image_url";
        m_icon_img_url = JsonHelper.GetStringFromObj(data, jsonKey, string.Empty);

        jsonKey = "purchase_limit";
        m_purchase_limit = JsonHelper.GetIntFromObj(data, jsonKey, -1);

        jsonKey = "sale_status";
        m_sale_status = JsonHelper.GetIntFromObj(data, jsonKey, 0);

        jsonKey = "start_time";
        List<JsonData> timeArr = JsonHelper.GetListFromObj(data, jsonKey, null);
        List<string> startTimes = new List<string>();


        //支付数据
        jsonKey = "payment";
        List<JsonData> paymentE = JsonHelper.GetListFromObj(data, jsonKey, null);
        List<Payment> pay = new List<Payment>();
		// A missing "payment" key gives null here, which leaves the payment list empty.
		for (int i = 0; paymentE != null && i < paymentE.Count; i++)
		{

			Payment pay1 = new Payment();
			pay1.p_Decode(paymentE[i]);
			pay.Add(pay1);
		}
		//支付赋值
       m_payment = pay;

        return true;
    }

    #endregion implement of JsonInterface end

    #region implement of interface IComparable<HttpPayGiftData>
    /// <summary>
    /// Compares sale status numerically, so a package with status 0 sorts before one with status 2.
    /// </summary>
    public int CompareTo(HttpPayGiftData other)
    {
        if(this.m_sale_status == other.m_sale_status)
        {
            return 1;   //不排序
        }

        return this.m_sale_status.CompareTo(other.m_sale_status);
    }

    #endregion
}

/*
 * Holds one purchasable payment entry and fills it from a LitJson object in p_Decode, reading each
 * field by a fixed key through JsonHelper; ids and types come in as ints, while price, discount
 * and product ids stay strings.
 */
using LitJson;
using ObdaVel.Json;

public class Payment
{
	
	public int m_pay_ID;
	
	public int m_pay_type;
	
	public string m_pay_name;

	public int m_image_id;
	
	public int m_goods_type;
	
	public int m_model_type;
	
	public string m_produst_id;
	
	public string m_product_price;
	
	public int m_goods_num;
	
	public string m_buy_discount;

	public string m_marketProductID;

	public int m_by_merchant;

	public int m_by_channel;

	public int m_tax_rate;
	
	
	public Payment() { 
		
	}
	
	public void p_Decode(JsonData data){
	
        // A null object returns at once, leaving every field at its default or previous value.
        if (data == null)
            return;
		string dataKey = "pay_id";
		m_pay_ID =  JsonHelper.GetIntFromObj(data, dataKey);
		dataKey = "pay_type";
		m_pay_type =  JsonHelper.GetIntFromObj(data, dataKey);
		dataKey = "pay_name";
		m_pay_name =  JsonHelper.GetStringFromObj(data, dataKey);
		dataKey = "image_id";
		m_image_id =  JsonHelper.GetIntFromObj(data, dataKey);
		dataKey = "goods_type";
		m_goods_type =  JsonHelper.GetIntFromObj(data, dataKey);
		dataKey = "model_type";
		m_model_type =  JsonHelper.GetIntFromObj(data, dataKey);
		// Key product_id is stored in m_produst_id.
		dataKey = "product_id";
		m_produst_id =  JsonHelper.GetStringFromObj(data, dataKey);
		dataKey = "product_price";
		m_product_price =  JsonHelper.GetStringFromObj(data, dataKey);
		dataKey = "chips_num";
		// The JSON key chips_num fills m_goods_num, and only this read passes a third argument, 1.
		m_goods_num =  JsonHelper.GetIntFromObj(data, dataKey, 1);
		dataKey = "buy_discount";
		m_buy_discount =  JsonHelper.GetStringFromObj(data, dataKey);
		dataKey = "marketProductID";
		m_marketProductID =  JsonHelper.GetStringFromObj(data, dataKey);
		dataKey = "by_merchant";
		m_by_merchant =  JsonHelper.GetIntFromObj(data, dataKey);
		dataKey = "by_channel";
		m_by_channel =  JsonHelper.GetIntFromObj(data, dataKey);
		dataKey = "tax_rate";
		m_tax_rate =  JsonHelper.GetIntFromObj(data, dataKey);
	}

}

/*
 * Supplies rows for a scrolling list of past purchases held in the payment model. GetItemCount
 * reports how many records there are, and GetListItem fills the row for one index, cloning
 * m_historyItem when no row is passed in for reuse. Each row gets its goods text, price, time and
 * an icon chosen by the record's channel value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Gaple;
using ObdaVel.Payment;
using UnityEngine.UI;
using ObdaVel.Http;

public class StoreHistoryItemFiller : ContentFillerOne {

	[Inject]
	public IPaymentModel m_model { get; set; }

	[SerializeField]
	private GameObject m_historyItem;
	public Sprite sprGoogleIcon;
	public Sprite sprVodafoneIcon;
	public Sprite sprIdeaIcon;
	public Sprite sprTatafoneIcon;
	public Sprite sprAirtelIcon;
	public Sprite sprAircleIcon;
	public Sprite sprBsnIcon;
	private Dictionary<int,Sprite> m_arrIcons;

	/// <summary>
	/// Built on first read from the inspector sprites, using the same int keys as StoreChannelItem;
	/// a table assigned from outside replaces it.
	/// </summary>
	public Dictionary<int,Sprite> ArrIcons{
		set{ 
			m_arrIcons = value;
		}
		get{ 
			if (null == m_arrIcons) {
				m_arrIcons = new Dictionary<int,Sprite> ();
				m_arrIcons [1] = sprGoogleIcon;
				m_arrIcons [350] = sprAirtelIcon;
				m_arrIcons [380] = sprVodafoneIcon;
				m_arrIcons [360] = sprIdeaIcon;
				m_arrIcons [370] = sprTatafoneIcon;
				m_arrIcons [340] = sprAircleIcon;
				m_arrIcons [390] = sprBsnIcon;
			}
			return m_arrIcons;
		}
	}


	#region implemented abstract members of ContentFillerOne
	public override GameObject GetListItem(int index, int itemType,GameObject obj)
	{
		if( null == obj ) {
			obj = GameObject.Instantiate(m_historyItem) as GameObject;
		} 

		List<PayHistoryData> arrData = m_model.GetHistoryDatas();
		// An index outside the data returns the row unfilled, so a reused row keeps its old
		// contents.
		if( index < 0 || index >= arrData.Count) {
			return obj;
		}

		PayHistoryData dataOne = arrData[index];

		Transform trans = null;
		//道具描述
		trans = obj.transform.Find("Text_Item");
		if ((null != trans)) {
			Text chipsNum = trans.GetComponent<Text>();
			if (null != chipsNum) {
				chipsNum.text = dataOne.m_goods_num;
			}
		}

		trans = obj.transform.Find("Text_Price");
		if((null != trans)) {
			Text price = trans.GetComponent<Text>();
			if (null != price) {
				price.text = dataOne.m_goods_price;
			}
		}

		trans = obj.transform.Find("Text_Time");
		if ((null != trans)) {
			Text time = trans.GetComponent<Text>();
			if (null != time) {
				time.text = dataOne.m_buy_time;
			}
		}

		trans = obj.transform.Find ("Image_Icon");
		if (null != trans) {
			Image icon = trans.GetComponent<Image> ();
			// A channel with no entry leaves the icon untouched, so a reused row can still show
			// the previous record's icon.
			if (null != icon && ArrIcons.ContainsKey (dataOne.m_by_channel)) {
				icon.sprite = ArrIcons [dataOne.m_by_channel];
				icon.SetNativeSize ();
			}
		}

		return obj;
	}

	public override int GetItemCount()
	{
		// Returns 0 before injection has set the model.
		if (null == m_model) {
			return 0;
		}
		
		return m_model.GetHistoryDatas().Count;
	}
	#endregion
}

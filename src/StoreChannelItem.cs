/*
 * Drives one entry of the store's payment-channel list: a header that switches between normal and
 * highlighted looks, and a collapsible m_merchant panel of merchant rows below it. A click toggles
 * the header through the isDown flag. It then either animates the panel's height with DOTween or,
 * for the last sibling in the list, shows or hides the panel at once. During the animation the
 * panel's ContentSizeFitter is turned off so the tweened sizeDelta is not overwritten, and its
 * rows are hidden; both are restored when the tween completes. RefreshPayTypeData separately
 * labels the header for a pay type and picks its highlight sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Gaple;
using ObdaVel;
using ObdaVel.Pattern;
using ObdaVel.Main;
using LitJson;
using ObdaVel.Payment;

public class StoreChannelItem : MonoBehaviour {
	public GameObject m_channel;
	public GameObject m_merchant;
	public GameObject m_merchantIcon;
	public GameObject m_selecteIcon;
	public GameObject m_discountIcon;

	public Sprite SpGoogleHilight;
	public Sprite SpGoogleNormal;
	public Sprite SprAirtelHilight;
	public Sprite SprAirtelNormal;
	public Sprite SprVodafoneHilight;
	public Sprite SprVodafoneNormal;
	public Sprite SprIdeaHilight;
	public Sprite SprIdeafoneNormal;
	public Sprite SprTatafoneHilight;
	public Sprite SprTatafoneNormal;
	public Sprite SprAircleHilight;
	public Sprite SprAircleNormal;
	public Sprite SprBsnlHilight;
	public Sprite SprBsnlNormal;
	public GameObject goChannelNormal;
	public GameObject goChannelHighlight;

	/// <summary>
	/// Keyed by the same int values StoreHistoryItemFiller uses for its icons; each value pairs the
	/// highlight sprite (Key) with the normal sprite (Value). Built once by _InitIconSprites from
	/// Start when still null.
	/// </summary>
	public Dictionary<int, KeyValuePair<Sprite,Sprite>> m_arrIconSprites;
	private Sprite m_hilightSprite;
	private Sprite m_normalSprite;

	public Text textNormalPayType;
	public Image imgHighlightPayType;
	public SpriteRenderer sprdHighlightGooglePay;
	public SpriteRenderer sprdHighlightSmsPay;
	public Dictionary<PayType,SpriteRenderer> m_arrPayTypeSprd;

	public enum ItemType{
		PayType = 0,
		MerchantType = 1
	}

	private GameObject m_IconOn;
	private GameObject m_IconOff;

	/// <summary>
	/// Starts true so the first click expands; ShowChannelItem stores the inverse of what it just
	/// showed, so clicks alternate expand and collapse. It only flips when all three references
	/// checked there are set.
	/// </summary>
	private bool isDown = true;
	void Start () {
		if (m_arrIconSprites == null)
			_InitIconSprites ();
	}

	public void OnClickChannelItem(GameObject go){
		bool isShow = isDown;
		ShowChannelItem (isShow);
		SelectChannelItemItem(isShow);
	}

	/**
	 * @brief 显示列表
	 * @param isShow  true:点击后列表展开   false:点击后列表收缩
	 * */
	public void ShowChannelItem(bool isShow){
		if( null == goChannelHighlight || null == goChannelNormal || null == m_merchant ){
			return;
		}
		goChannelNormal.SetActive (!isShow);
		goChannelHighlight.SetActive (isShow);
		isDown = !isShow;
	}

	private void SelectChannelItemItem(bool isShow){
			// When this entry is the last child of its parent (index 2 of 3 children, say), the
			// panel is shown or hidden directly with no height tween.
			int index = this.transform.GetSiblingIndex();
			if(transform.parent.childCount-1 == index){
				ShowMerchantParentPoint (isShow);
			}else{
				_playMerchantItemAni(isShow);
			}
	}

	public void RefreshPayTypeData(PayType type)
	{
		if( null == textNormalPayType || null == imgHighlightPayType ) {
			return;
		}

		string strPayType = string.Empty;
		switch (type) {
		case PayType.PayGoogle:
			strPayType = "Google";
			break;
		case PayType.PaySms:
			strPayType = "SMS";
			break;
		case PayType.PayCard:
			strPayType = "Card";
			break;
		case PayType.PayBank:
			strPayType = "Bank";
			break;
		case PayType.PayWallet:
			strPayType = "Wallet";
			break;
		case PayType.PayApple:
			strPayType = "Apple";
			break;
		default:
			break;
		}
		m_channel.SetActive (true);
		m_merchant.SetActive (false);
		textNormalPayType.text = strPayType;

		// Built lazily and rebuilt when empty. Only Google and SMS get a highlight renderer, so
		// for any other pay type the image keeps whatever sprite it already had.
		if (null == m_arrPayTypeSprd || m_arrPayTypeSprd.Count == 0) {
			m_arrPayTypeSprd = new Dictionary<PayType, SpriteRenderer> ();
			m_arrPayTypeSprd.Add (PayType.PayGoogle, sprdHighlightGooglePay);
			m_arrPayTypeSprd.Add (PayType.PaySms, sprdHighlightSmsPay);
		}

		Dictionary<PayType,SpriteRenderer>.Enumerator enums = m_arrPayTypeSprd.GetEnumerator ();
		while (enums.MoveNext ()) {
			KeyValuePair<PayType,SpriteRenderer> pairType = enums.Current;
			if (pairType.Key == type) {
				SpriteRenderer sprdHighlightType = pairType.Value;
				// A missing renderer for the matching type is skipped, leaving the current
				// highlight sprite in place.
				if (null == sprdHighlightType) {
						continue;
				}
				imgHighlightPayType.sprite = sprdHighlightType.sprite;
			}
		}
	}

	private void _InitIconSprites(){
		m_arrIconSprites = new Dictionary<int, KeyValuePair<Sprite,Sprite>> ();
		m_arrIconSprites [1] = new KeyValuePair<Sprite,Sprite> (SpGoogleHilight, SpGoogleNormal);
		m_arrIconSprites [350] = new KeyValuePair<Sprite,Sprite> (SprAirtelHilight,SprAirtelNormal);
		m_arrIconSprites [380] = new KeyValuePair<Sprite,Sprite> (SprVodafoneHilight,SprVodafoneNormal);
		m_arrIconSprites [360] = new KeyValuePair<Sprite,Sprite> (SprIdeaHilight,SprIdeafoneNormal);
		m_arrIconSprites [370] = new KeyValuePair<Sprite,Sprite> (SprTatafoneHilight,SprTatafoneNormal);
		m_arrIconSprites [340] = new KeyValuePair<Sprite,Sprite> (SprAircleHilight,SprAircleNormal);
		m_arrIconSprites [390] = new KeyValuePair<Sprite,Sprite> (SprBsnlHilight,SprBsnlNormal);
	}
	public void _playMerchantItemAni(bool isShow){

		if (null == m_merchant) {
			return;
		}

		var rect = m_merchant.GetComponent<RectTransform> ();

		if (null == rect) {
			return;
		}

		var viewSize = rect.sizeDelta;

		// The fitter would otherwise resize the panel on every layout pass and override the
		// tweened height; it is re-enabled in the completion callback.
		_controlMerchantItemHeight(false);

		var seq = DOTween.Sequence();
		Tweener tweener = null;
		var duration = 0.3f;

		ShowMerchantItem (false);

		if (isShow) {
			// With no rows there is nothing to size by, so it returns before starting a tween,
			// with the fitter still off and the rows still hidden.
			if (m_merchant.transform.childCount <= 0) {
				return;
			}
			var rectSale = m_merchant.transform.GetChild (0).GetComponent<RectTransform> ();
			var item = rectSale.rect.height;
			// The target height assumes every row is as tall as the first: 4 rows of 60 units give
			// 240.
			viewSize.y = m_merchant.transform.childCount * item;
			tweener = rect.DOSizeDelta (new Vector2 (viewSize.x, viewSize.y), duration);
		} else {
			tweener = rect.DOSizeDelta (new Vector2 (viewSize.x, 0f), duration);
		}
		
		// Rows are made visible again only after an expanding tween ends; a collapse leaves them
		// hidden.
		seq.Append(tweener).OnComplete(()=>{
			_controlMerchantItemHeight(true);
			if (isShow) {
				ShowMerchantParentPoint (true);
			}
		});
		// Runs right away, not on completion, forcing this entry's own fitter to recompute while
		// the panel tween is just starting.
		_reSetItemHeight (this.gameObject);
	}

	public void ShowMerchantItem(bool isShow){
		if( null == m_merchant ){
			return;
		}
		for(int i=0,size=m_merchant.transform.childCount; i<size; ++i){
			var transform = m_merchant.transform.GetChild(i);
			// Skips rows already in the wanted state, so SetActive is only called on rows that
			// change.
			if( transform.gameObject.activeSelf == isShow ){
				continue;
			}
			transform.gameObject.SetActive(isShow);
		}			
	}
	public void ShowMerchantParentPoint(bool isShow){
		if (null == m_merchant) {
				return;
		}
		m_merchant.SetActive (isShow);
		// Rows are always switched on here, even when the panel itself is being hidden.
		ShowMerchantItem (true);
	}

	private void _controlMerchantItemHeight(bool isAutoFit)
	{
		if (null == m_merchant) {
			return;
		}
		var contentSizeFitter = m_merchant.GetComponent<UnityEngine.UI.ContentSizeFitter> ();
		if (null == contentSizeFitter) {
			return;
		}
		contentSizeFitter.enabled = isAutoFit;
	}

	private void _reSetItemHeight(GameObject go)
	{
		var contentSizeFitter = go.GetComponent<UnityEngine.UI.ContentSizeFitter> ();
		if (null != contentSizeFitter) {
			// Disabling and then enabling the fitter makes it mark the layout for rebuild, so the
			// entry's size follows its changed contents.
			contentSizeFitter.enabled = false;
			contentSizeFitter.enabled = true;
		}
	}
}

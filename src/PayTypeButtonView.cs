/*
 * Shows one pay-method button. PayType sets the logo to the sprite named after the payment's image
 * id and keeps the payment's pay ID. OnClick dispatches that ID on the context dispatcher as
 * ONCLICK_PAY_TYPE_EVENT.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using ObdaVel.Lobby;

public class PayTypeButtonView : EventView
{
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher p_Dispatcher { get; set; }

    public GameObject   Pay_Type_Logo;
    public List<Sprite> paySprite = new List<Sprite>();   //支付图片
    public string PayType_ID;

    /// <summary>
    /// Stays 0 until PayType runs, so a click before then dispatches 0.
    /// </summary>
    private int PayID;

    /// <summary>
    /// If no sprite name matches, the logo keeps its previous image, but the pay ID is still
    /// updated.
    /// </summary>
    public void PayType(Payment patType)
	{
		int tatzaoImageId = patType.m_image_id;

		string spriteName = "store_pay_type_light_" + tatzaoImageId;
		for (int i = 0; i < paySprite.Count; i++)
		{
			if (paySprite[i].name == spriteName)
			{
                Transform type = Pay_Type_Logo.transform.Find("Pay_Type_Logo");
                if(null != type)
                {
                    Image img = type.GetComponent<Image>();
                    if(null != img)
                    {
					    img.sprite = paySprite[i];
					    img.SetNativeSize();
                    }
                }
			}
		}

        PayID = patType.m_pay_ID;
	}


    public void OnClick()
    {
        p_Dispatcher.Dispatch(PayGiftActivityEvent.ONCLICK_PAY_TYPE_EVENT, PayID);
    }
}

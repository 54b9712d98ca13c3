/*
 * Drives the gift package popup, which has a left column of package buttons, a right detail panel
 * for the selected package and a pay-method picker. OnEnter asks the activity controller for data.
 * RefreshView then clones buttons as needed, starts a countdown for each package keyed by package
 * id, and fills the right panel for the entry at SelcetIndex. updateRightView stores the shown
 * package in h_paygiftData, which the timer callbacks, SelectPayType and SendPurchase all read, so
 * it must run before them. Buying goes through SendPurchase or OnClickLanjut and ends in
 * _onPayForProduct, which dispatches a store pay event built from the chosen Payment.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using ObdaVel;
using ObdaVel.Public;
using ObdaVel.UI;
using ObdaVel.Payment;
using ObdaVel.Lobby;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;

public class PayGiftView: UIBaseView
{
    #region injection
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher paygiftDispatcher { get; set; }
    [Inject]
    public IPayGiftModel _paygiftData { get; set; }
    [Inject(ContextKeys.CONTEXT)]
    public IContext m_context{ get; set; }
    [Inject]
    public IDialogPoolManager m_manager { get; set; }
	[Inject]
	public IPayGiftActivityController m_GiftActivityController { get; set; }
    #endregion injection

    public GameObject Plan_PayGift_Left_Button;
    public GameObject Plan_payment_Btn;
    public GameObject Image_Banner;
    public GameObject m_Time;
    public GameObject Image_Masih;
    public GameObject Image_Waktu;
    public Text		Image_TimeBack1;
    public Text		Image_TimeBack2;
    public Text		Image_TimeBack3;
    public GameObject Sisa;
    public Text Sisa_Text;
    public Slider Sisa_slider;
    public GameObject Dibatasi;
    public GameObject Button_Pay;
    public GameObject select_Pay;
    public GameObject Button_IDR;
    public GameObject InputField;
    public GameObject Button_IDR2;
    public GameObject Habis;
    public GameObject TimeOver;
    public GameObject Limit;
    /// <summary>
    /// Index of the selected package button. RefreshView uses it to choose which entry fills the
    /// right panel, so a selection survives a data refresh.
    /// </summary>
    private int                 SelcetIndex = 0; 
    public List<GameObject>     Plan_PayGiftBtn = new List<GameObject>(); 
    private List<GameObject>    Plan_paymentBtn = new List<GameObject>(); 
    public List<Sprite>         paySprite= new List<Sprite>();   //支付图片
    private int                 P_typeID = 1;

    /// <summary>
    /// The payment chosen in SelectPayType. SendPurchase, Send and _onPayForProduct read it and
    /// expect it to be set already.
    /// </summary>
    private Payment 			_payType;
    private HttpPayGiftData     h_paygiftData = null;    //活动类型
    private bool                remind = false;              //是否提醒

    /// <summary>
    /// Timer keys set by aboutSell and limitTime. OpenActivityType unregisters both when switching
    /// packages.
    /// </summary>
    private string              CountDownKey = string.Empty;//倒计时Key
    private string              CountDownKeying = string.Empty;//倒计时Key

    public List<Text> m_arrCountText = new List<Text>();

    private const  string		ActivityTimeDownKey = "ActivityTimeDownKey";

    private string              inputText;
    private int                 countDownTime = 0;
    /// <summary>
    /// SetSelfLimit and limitPuantity set this to 1, and aboutSell and limitTime set it to 2.
    /// sellEnd uses it to pick the sold-out or the time-over overlay.
    /// </summary>
    private int activityTypes = -1;     // 1为个数相关  2为时间相关

    private enum SellState
    {
        Selling = 0,
        Wait = 1,
        SellOut = 2,
        TimeOver = 3,
    }

	/// <summary>
	/// Hooks the pay-select overlay's button so it closes the overlay, then runs OnEnter so the
	/// first open also loads data.
	/// </summary>
	protected override void Start()
	{
        base.Start();

        if(null != select_Pay)
        {
            Button selBtn = select_Pay.GetComponent<Button>();
            if(null != selBtn)
            {
                selBtn.onClick.AddListener(_onClosePaySelect);
            }
        }

        OnEnter();
	}
	public void OnEnter()
	{
        //重新播放动画
        Animation ani = GetComponent<Animation>();
        if(null != ani)
        {
            ani.Play("Popup_Appear");
        }

        // Shows the loading indicator before the request; ClosePanl hides it.
        ShowDataLoading(null, false);
		m_GiftActivityController.SendGetActivityDataReq();
	}

	/// <summary>
	/// Returns without touching the UI on null or empty data, so the previous buttons stay shown.
	/// </summary>
	public void RefreshView(List<HttpPayGiftData> data)
    {
		if(null == data || data.Count == 0)
        {
			return;
        }

		Transform parent = Plan_PayGift_Left_Button.transform.parent;

		// Grows the button pool by cloning the template into its own parent. Buttons are only ever
		// hidden, not destroyed, so going from 5 packages to 3 leaves two hidden clones for reuse.
		if(Plan_PayGiftBtn.Count < data.Count)
        {
			for(int i = Plan_PayGiftBtn.Count; i < data.Count; ++i)
            {
				GameObject obj = Instantiate(Plan_PayGift_Left_Button, parent);
				Plan_PayGiftBtn.Add(obj);
			}
		}

		foreach(GameObject obj in Plan_PayGiftBtn)
        {
			obj.SetActive(false);
        }	

		// If SelcetIndex is not below data.Count, no button is selected and the right panel keeps
		// its previous package.
		for(int i = 0; i < data.Count;++i)
        {
			Plan_PayGiftBtn[i].GetComponent<PayGiftBtnView>().UpdateBtnView(data[i]);

			if(i == SelcetIndex)
            {
				Plan_PayGiftBtn[i].GetComponent<PayGiftBtnView>().OnSelect(true);
				updateRightView(data[i]);
			}
            else
            {
				Plan_PayGiftBtn[i].GetComponent<PayGiftBtnView>().OnSelect(false);
			}

			// Restarts the countdown for every package, not only the selected one, so each
			// package's data keeps ticking.
			UpdateActivityTimeDown(data[i]);
			Plan_PayGiftBtn[i].SetActive(true);
		}
    }

    private void _onClosePaySelect()
    {
        if(null != select_Pay)
        {
            select_Pay.SetActive(false);
        }
    }


    //激发礼包
    public void OpenActivityType(HttpPayGiftData data)
    {
        // Reselecting the package already shown does nothing, which keeps its timers and pay
        // choice.
        if(null != h_paygiftData && data.m_package_id == h_paygiftData.m_package_id)
        {
            return;
        }

        // Bounded by both the button pool and the model list, because the pool may hold more
        // hidden clones than there are packages.
        for(int i = 0; i < Plan_PayGiftBtn.Count && i < _paygiftData.m_HttpPayGiftData.Count; ++i)
        {
            PayGiftBtnView payBtnView = Plan_PayGiftBtn[i].GetComponent<PayGiftBtnView>();
            payBtnView.OnSelect(false);

            if(payBtnView.m_payGiftData.m_package_id == data.m_package_id)
            {
                Plan_PayGiftBtn[i].GetComponent<PayGiftBtnView>().OnSelect(true);
                SelcetIndex = i;    //已经选中index, 在数据刷新时起作用!!!
            }
        }

        // Stops the right-panel timers of the previous package. The per-package timers from
        // UpdateActivityTimeDown keep running.
        TimerManager.Instance.UnRegister(CountDownKey);
        TimerManager.Instance.UnRegister(CountDownKeying);

        updateRightView(data);
    }
	//选择支付方式
	public void SelectPayType(int paytype)
	{
		// Needs h_paygiftData, which updateRightView sets. Scans every payment, and if two share
		// the pay ID the last one wins. Merchant type 2 switches to the text-input controls; any
		// other type shows the plain price button. When no payment matches, the image id stays 0.
		int tatzaoImageId = 0;
		for(int i = 0 ;i < h_paygiftData.m_payment.Count;i++)
		{	//根据渠道id获取图片id
			if(h_paygiftData.m_payment[i].m_pay_ID == paytype)
			{
				tatzaoImageId = h_paygiftData.m_payment[i].m_image_id;
                P_typeID = h_paygiftData.m_payment[i].m_pay_ID;
                _payType = h_paygiftData.m_payment[i];

                _showPrice(h_paygiftData.m_payment[i]);

                if (h_paygiftData.m_payment[i].m_by_merchant == 2)
                {
                    if (null != Button_IDR)
                    {
                        Button_IDR.SetActive(false);
                    }

                    if (null != InputField)
                    {
                        InputField.SetActive(true);
                    }

                    if (null != Button_IDR2)
                    {
                        Button_IDR2.SetActive(true);
                    }
                }
                else
                {
                    if (null != Button_IDR)
                    {
                        Button_IDR.SetActive(true);
                    }

                    if (null != InputField)
                    {
                        InputField.SetActive(false);
                    }

                    if (null != Button_IDR2)
                    {
                        Button_IDR2.SetActive(false);
                    }
                }
			}
		}

		// Picks the sprite whose name ends in the payment's image id; id 3, for example, looks for
		// "store_pay_type_light_3". With no match the current image is kept.
		string spriteName = "store_pay_type_light_" + tatzaoImageId;
		for (int i = 0; i < paySprite.Count; i++)
		{
			if (paySprite[i].name == spriteName)
			{
                Transform type = Button_Pay.transform.Find("Pay_Indosat");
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

        // Closes the picker and shows the up arrow, the reverse of OnClickPay.
        select_Pay.SetActive(false);

        Button_Pay.transform.Find("Image_Arrow_Up").gameObject.SetActive(true);
        Button_Pay.transform.Find("Image_Arrow_Down").gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示选中类型的价格
    /// </summary>
    /// <param name="payment"></param>
    private void _showPrice(Payment payment)
    {
        // Pay types 0 and 5 show the price string as it is. Other types parse it as an integer and
        // add tax in integer math: price 10000 at rate 10 gives 10000 + 100000/100 = 11000, and 99
        // at rate 15 gives 99 + 1485/100 = 113. Merchant 23 formats with a different unit string.
        // Convert.ToInt32 throws on non-numeric text.
        string price;
        if(0 == payment.m_pay_type || 5 == payment.m_pay_type)
        {
            price = payment.m_product_price;
        }
        else
        {
			int rmbPrice =  System.Convert.ToInt32(payment.m_product_price);
			rmbPrice += rmbPrice * payment.m_tax_rate / 100;

            if(23 == payment.m_by_merchant)
            {
                price = string.Format(Language.Instance.getStringWithKey("store.store_goods_myr_price_unit"), 
                    rmbPrice);
            }
            else
            {
                price = string.Format(Language.Instance.getStringWithKey("common.common_unit"), 
                    rmbPrice);
            }
        }

        if(null != Button_IDR && null != Button_IDR.transform.Find("Text"))
        {
            Text text = Button_IDR.transform.Find("Text").GetComponent<Text>();
            if(null != text)
            {
                text.text = price;
            }
        }
    }

	/// <summary>
	/// Clears both end-state overlays before a package is drawn, so one package's sold-out or
	/// time-over overlay does not carry over to the next.
	/// </summary>
	private void init()
	{
		Habis.SetActive (false);
		TimeOver.SetActive (false);
	
	}

	private void updateRightView(HttpPayGiftData actType)
    {
		init();

        // Must be assigned before payment() below, because SelectPayType reads the payment list
        // from h_paygiftData.
        h_paygiftData = actType;

        //图片
        if(null!=Image_Banner && !string.IsNullOrEmpty(actType.m_image_url))
        {
            Image img = Image_Banner.GetComponent<Image>();
            if(null != img)
            {
                //下载图片
                string key = string.Format("LimitGift_{0}", actType.m_image_url);
                ImageHelper.Instance.updateSpriteImage(
                    img,
                    0,
                    actType.m_image_url,
                    string.Empty,
                    key,
                    string.Empty,
                    (img2, ret)=> {
                        // Resizes the banner only after a successful load.
                        if(ret)
                        {
                            img.SetNativeSize();
                        }
                    });
            }
        }

		//支付
		payment(actType.m_payment);
      
		SetTimeDownActive(actType.m_restTime);
        // Runs after payment(), so SetSellState's check of Button_IDR2 sees the input mode that
        // SelectPayType chose for the default payment.
        SetSellState((SellState)actType.m_sale_status);

        SetTotoalLimit(actType.m_rest_limit, actType.m_total_limit);
        SetSelfLimit(actType.m_purchase_limit);
	}


    private void SetTimeDownActive(int restTime)
    {
        // 剩余时间显示
        m_Time.SetActive(restTime > 0);
        if (restTime > 0)
        {
            //剩余时间<= 0 , 表示时间倒计时结束
            SetTimeText(restTime);
        }
    }

    private void SetTimeText(int time)
    {
        // Expects the formatted string's colon-separated parts to map to m_arrCountText in order.
        // Parts beyond the list's length are dropped.
        string strTime = ObdaVel.Public.FormatUtility.GetHourMinuteSecondString(time);
        string[] splitTime = strTime.Split(':');

        for (int idx = 0; idx < splitTime.Length; idx++)
        {
            string timeStr = splitTime[idx].ToString();

            if (idx < m_arrCountText.Count && null != m_arrCountText[idx])
            {
                m_arrCountText[idx].text = timeStr.ToString();
            }
        }
    }

    private void SetSelfLimit(int limit)
    {
        // Both zero and the -1 default hide the per-player limit badge.
        if (limit <= 0)
        {
            Dibatasi.SetActive(false);
        }
        else
        {
            //购买上限
            Dibatasi.transform.Find("Text_Y").GetComponent<Text>().text = limit + "X";
            Dibatasi.SetActive(true);

            activityTypes = 1;
        }
    }

    private void SetTotoalLimit(int rest, int total)
    {
        // With rest 3 and total 10 this shows "3/10" and a slider at 0.3, because the float cast
        // keeps the fraction. A total at or below zero hides the bar, which also avoids dividing
        // by zero.
        if(total <= 0)
        {
            Sisa.SetActive(false);
        }
        else
        {
            Sisa.SetActive(true);
            Sisa_Text.text = rest + "/" + total;
            Sisa_slider.value = (float)rest/total;
        }
    }

    /// <summary>
    /// Called when a package countdown finishes. A selling package becomes time-over, and any other
    /// status, such as waiting, becomes selling. The status is saved on the data even when another
    /// package is shown, so a later selection draws the new state.
    /// </summary>
    private void OnTimeDownEnd(HttpPayGiftData data)
    {
        SellState sellState = (SellState)data.m_sale_status;

        SellState newSellState = (sellState == SellState.Selling ? SellState.TimeOver : SellState.Selling);
        data.m_sale_status = (int)newSellState;

        if(h_paygiftData.m_package_id != data.m_package_id)
        {   // 激发礼包类型不同
            return;
        }

        SetSellState(newSellState);
        m_Time.SetActive(false);
    }

    private void OnTimeDownTick(HttpPayGiftData data)
    {
        // Decrements the package object itself, so any list holding it sees the remaining time
        // drop.
        --(data.m_restTime);

        if(data.m_package_id == h_paygiftData.m_package_id)
        {
            SetTimeText(data.m_restTime);
        }
    }

    private void UpdateActivityTimeDown(HttpPayGiftData data)
    {
        // Uses one timer per package id; id 42, for example, uses "ActivityTimeDownKey42".
        // Unregistering first keeps repeated RefreshView calls from stacking timers. ClosePanl
        // rebuilds the same keys to stop them.
        string timerKey = ActivityTimeDownKey + data.m_package_id.ToString();
        TimerManager.Instance.UnRegister(timerKey);

        int restTime = data.m_restTime;
        SellState sellState = (SellState)data.m_sale_status;

        // Starts no timer when there is no time left or the package can no longer be bought.
        if(restTime <= 0 || sellState == SellState.SellOut || sellState == SellState.TimeOver)
        {   // 不是倒计时，直接返回
            return;
        }

        CountdownTimer.EndCallbackDelegate endFN = ()=>{
            OnTimeDownEnd(data);
        };
        CountdownTimer.IntervalCallbackDelegate intervalFN = (int x) =>{
            OnTimeDownTick(data);
        };
        // The callbacks capture this data object rather than an index, so they keep working on it
        // regardless of which package is selected.
        TimerManager.Instance.Register(timerKey, restTime, 1, intervalFN, endFN);
    }


    private void SetSellState(SellState sellState)
    {
        // Read before the controls are hidden below, since hiding Button_IDR2 would lose whether
        // input mode was chosen.
        bool byInput = null != Button_IDR2 && Button_IDR2.activeSelf;
        Button_IDR.SetActive(false);
        if (null != InputField)
        {
            InputField.SetActive(false);
        }
        if (null != Button_IDR2)
        {
            Button_IDR2.SetActive(false);
        }
        Habis.SetActive (false);
        TimeOver.SetActive(false);
        Button_Pay.SetActive(false);

        switch(sellState)
        {
            // Selling and waiting both show the pay controls and restore the input or button mode.
            // A status cast from outside 0 to 3 leaves everything hidden.
            case SellState.Selling:
            case SellState.Wait:
                Button_IDR.SetActive(!byInput);
                if (null != InputField)
                {
                    InputField.SetActive(byInput);
                }
                if (null != Button_IDR2)
                {
                    Button_IDR2.SetActive(byInput);
                }
                Button_Pay.SetActive(true);
                break;
            case SellState.TimeOver:
                TimeOver.SetActive(true);
                break;
            case SellState.SellOut:	
                Habis.SetActive (true);
                break;
        }
    }
		
	private void payment(List<Payment> p_payment)
	{
		// Adds only the missing buttons. When the pool is already large enough, k is zero or
		// negative and nothing is cloned.
		for(int j = 0,k = p_payment.Count - Plan_paymentBtn.Count; j < k; ++j)
		{
			GameObject obj = Instantiate(Plan_payment_Btn, Plan_payment_Btn.transform.parent);
			Plan_paymentBtn.Add(obj);
		}

		for(int i = 0;i < Plan_paymentBtn.Count;++i)
		{
			Plan_paymentBtn[i].SetActive(false);
		}

		for(int i = 0; i < p_payment.Count && i < Plan_paymentBtn.Count;i++)
		{
			// The first payment becomes the default choice, which sets _payType and the shown
			// price.
			if(i == 0)
			{
				SelectPayType(p_payment[i].m_pay_ID);
			}
			Plan_paymentBtn[i].GetComponent<PayTypeButtonView>().PayType(p_payment[i]);
			Plan_paymentBtn[i].SetActive(true);
		}
	}

    /// <summary>
    /// Opens the pay-method picker and flips the arrow to point down.
    /// </summary>
    public void OnClickPay()
    {
        select_Pay.SetActive(true);

        Button_Pay.transform.Find("Image_Arrow_Up").gameObject.SetActive(false);
        Button_Pay.transform.Find("Image_Arrow_Down").gameObject.SetActive(true);
    }

	/// <summary>
	/// Treats an m_restTime of -1 as having no time window. Otherwise it enters time mode, sets
	/// activityTypes to 2, and writes the colon-separated parts of m_openTimeStrV[0] to the three
	/// time texts, so that entry needs at least three parts. The remind flag decides whether the
	/// arrow on Limit is shown.
	/// </summary>
	private void aboutSell(HttpPayGiftData actType)
	{
		if(actType.m_restTime == -1)
        {
			if(null != Limit)
            {
				Limit.SetActive(false);
			}

			if(null != Button_Pay)
            {
				Button_Pay.SetActive(true);
			}

			if(null != Button_IDR)
            {
				Button_IDR.SetActive(true);
			}
		}
        else
        {
			
			activityTypes = 2;

			if(null != m_Time)
            {
				m_Time.SetActive(true);
			}
				
			if(null != actType)
            {	
				string time = actType.m_openTimeStrV[0];
				string[] arrTime = time.Split(':');
			
				if(null != Image_TimeBack1)
                {
					Image_TimeBack1.text = arrTime[0];
				}

				if(null != Image_TimeBack2)
                {
					Image_TimeBack2.text = arrTime[1];
				}
			
				if(null != Image_TimeBack3)
                {
					Image_TimeBack3.text = arrTime[2];
				}

				if(null != Image_Masih)
                {
					Image_Masih.SetActive(false);
				}
			
				if(null != Image_Waktu)
                {
					Image_Waktu.SetActive(true);
				}
			}

			if(null != Limit)
            {
				Limit.SetActive(true);
			}

			if(actType.m_restTime == 0)
            {	//不在限制时间内
				selling(actType);
			}

			if(null != Button_Pay)
            {
				Button_Pay.SetActive(false);
			}

			if(null != Button_IDR)
            {
				Button_IDR.SetActive(false);
			}

			// Stored so that OpenActivityType can unregister a timer under this key.
			CountDownKey = actType.m_giftBoxName + "view";

			if(remind)
            {
				Limit.transform.Find("Image_Arrow").gameObject.SetActive(true);
			}
            else
            {
				Limit.transform.Find("Image_Arrow").gameObject.SetActive(false);
			}
		}	

		if(actType.m_total_limit == -1)
        {
			Sisa.SetActive(false);
		}
        else
        {	//限制剩余数量
			Sisa.SetActive (true);
			Sisa_Text.text = actType.m_rest_limit + "/" + actType.m_total_limit;
			Sisa_slider.value = actType.m_rest_limit/actType.m_total_limit;
		}
	}


	/// <summary>
	/// Shows the pay controls and then applies the quantity limit, which can hide them again when
	/// nothing is left.
	/// </summary>
	private void selling(HttpPayGiftData actType)
    {
		Limit.SetActive(false);
		Button_Pay.SetActive(true);
		Button_IDR.SetActive(true);

		limitPuantity(actType);

	}

	/// <summary>
	/// Hides the pay controls and shows the overlay chosen by activityTypes, with 1 for sold out
	/// and 2 for time over. It then asks the controller for fresh data.
	/// </summary>
	private void sellEnd()
    {
		if(null != Button_Pay)
        {
			Button_Pay.SetActive(false);
		}

		if(null != Button_IDR)
        {
			Button_IDR.SetActive(false);
		}

		if(1 == activityTypes)
        {
			if (null != Habis)
            {
				Habis.SetActive(true);
			}		
		}

		if(2 == activityTypes )
        {
			if (null != TimeOver)
            {
				TimeOver.SetActive(true);
			}
		}

        m_GiftActivityController.SendGetActivityDataReq();
	}

	private void sellout()
    {
		Button_Pay.SetActive(false);
		Button_IDR.SetActive(false);
		Habis.SetActive(true);
	}

	/// <summary>
	/// Registers a countdown keyed by the package name plus "viewing" that calls sellEnd when it
	/// ends, and records that key in CountDownKeying.
	/// </summary>
	private void limitTime(HttpPayGiftData actType)
    {
		if(actType.m_restTime == -1)
        {
			m_Time.SetActive(false);
        }
        else
        {
			activityTypes = 2;
			
			m_Time.SetActive(true);
			Image_Masih.SetActive(true);
			Image_Waktu.SetActive(false);
			
			TimerManager.Instance.Register(
				actType.m_giftBoxName+"viewing", 
				actType.m_restTime,
				1,
				(int a) => { sellingCountDown(actType.m_restTime); },
				()=>{sellEnd();}
			);
			
			CountDownKeying = actType.m_giftBoxName+"viewing";
		}
	}

	/// <summary>
	/// Formats countTime into the count texts the same way SetTimeText does, then lowers the stored
	/// countDownTime by one without going below zero.
	/// </summary>
	private void sellingCountDown(int countTime)
    {
		countDownTime = countTime;

		string strTime = ObdaVel.Public.FormatUtility.GetHourMinuteSecondString(countDownTime);
		string[] splitTime = strTime.Split(':');

		for (int idx = 0; idx < splitTime.Length; idx++)
        {
			string timeStr = splitTime[idx].ToString();

			if (idx < m_arrCountText.Count && null != m_arrCountText[idx])
            {
				m_arrCountText[idx].text = timeStr.ToString();
			}
		}

		if(countDownTime >= 1)
        {
			countDownTime--;
		}
	}

	/// <summary>
	/// A total of -1 hides the quantity bar. A rest of 0 switches to the sold-out controls and
	/// marks the activity as quantity based.
	/// </summary>
	private void limitPuantity(HttpPayGiftData actType)
    {
		if(actType.m_total_limit == -1)
        {
			Sisa.SetActive(false);
		}
        else
        {
			activityTypes = 1;

			Sisa.SetActive(true);
			Sisa_Text.text = actType.m_rest_limit+"/"+actType.m_total_limit;
			Sisa_slider.value = actType.m_rest_limit/actType.m_total_limit;
		}

		if(actType.m_rest_limit == 0)
		{
			sellout();
			activityTypes = 1;
		}
	}

	/// <summary>
	/// Formats seconds as zero-padded HH:MM:SS, so 3725 gives "01:02:05". ts.Hours leaves out whole
	/// days, so 90000 seconds gives "01:00:00".
	/// </summary>
	private void CountDown(int i)
	{
		System.TimeSpan ts = new System.TimeSpan(0, 0, i);
		string C_str ="";


		if(ts.Hours > 9)
        {
			C_str = ts.Hours.ToString()+":";
		}
        else if(ts.Hours < 10 && ts.Hours > 0)
        {
			C_str = "0"+ ts.Hours.ToString()+":";

		}
        else
        {
			C_str = "00:";
		}



		if(ts.Minutes > 9)
        {
			C_str = C_str+ts.Minutes.ToString()+":";
		}
        else if(ts.Minutes > 0 && ts.Minutes < 10)
        {
			C_str = C_str+"0"+ts.Minutes.ToString()+":";
		}
        else
        { 
			C_str+="00:";
		}


		if(ts.Seconds > 9)
        {
			C_str+=ts.Seconds.ToString();
		}
        else if(ts.Seconds > 0 && ts.Seconds < 10)
        {
			C_str = C_str+"0"+ts.Seconds.ToString();
		}
        else
        {
			C_str+="00";
		}

		Limit.transform.Find("Text_Time").GetComponent<Text>().text = C_str;
	}

	public void ClosePanl()
	{
        // 关闭动画
        Animation ani = GetComponent<Animation>();
        if (null != ani)
        {
            ani.Play("Popup_Disappear");
        }

		HideDataLoading();


		// Stops every per-package countdown by rebuilding the keys that UpdateActivityTimeDown
		// used.
		foreach(HttpPayGiftData httpGift in _paygiftData.m_HttpPayGiftData)
        {
			string timerKey = ActivityTimeDownKey + httpGift.m_package_id.ToString();
            TimerManager.Instance.UnRegister(timerKey);
        }
            

		m_manager.CloseView(PoolViewType.PayGift_View);	
	}

	/// <summary>
	/// Toggles the reminder arrow. The remind event is dispatched only when turning the reminder
	/// on.
	/// </summary>
	public void OnClickRemind()
    {
		if(remind)
        {
			Limit.transform.Find("Image_Arrow").gameObject.SetActive(false);
			remind = false;
         }
        else
        {
			Limit.transform.Find("Image_Arrow").gameObject.SetActive(true);
			remind = true;

            paygiftDispatcher.Dispatch(PayGiftActivityEvent.Event_Remind_Event, h_paygiftData);
		}
	}

	//发送购买
	public void SendPurchase()
    {	
        // Only status 0 (selling) can buy. A purchase limit of -1, the default for a missing key,
        // does not block.
        if(0 != h_paygiftData.m_sale_status)
        {   // 不是可卖状态阻止发送购买
            return;
        }

        if (0 == h_paygiftData.m_purchase_limit)
        {   //限购0个
            return;
        }

		// Three channel names switch to the text-input flow, four others do nothing here, and
		// every other channel pays at once through Send.
		if(_payType.m_pay_name == "smartfren" || _payType.m_pay_name == "7-11" || _payType.m_pay_name == "MOG Play")
        {	//切换按钮
			Button_IDR.SetActive(false);
			InputField.SetActive(true);
			Button_IDR2.SetActive(true);
		}
        else if (_payType.m_pay_name == "UniPin Express" ||_payType.m_pay_name == "Unipin Wallet" || _payType.m_pay_name == "Alfamart" || _payType.m_pay_name == "Indomog")
        {
        }
        else
        {	//直接发送请求
			Send (0);
		}

	}

	/// <summary>
	/// The entered text fills the warning message, and confirming with the left button places the
	/// order.
	/// </summary>
	private void popupWindows(string cTips)
    {	
		//弹出窗口
		ObdaVel.UI.CommonPopUp.PopParam param = new ObdaVel.UI.CommonPopUp.PopParam();
		string title = Language.Instance.getStringWithKey("match_mtt.tips_title");
		string content = Language.Instance.getStringWithKey("limit_time_pay.limit_time_act_input_warning_tip_content");
		param.title = title;
		param.content = string.Format(content, cTips); 
		param.MiddleBtnText = Language.Instance.getStringWithKey("big_wheel.big_wheel_Lanjut");
		param.leftDelegate = ((GameObject ob) => {
            _onPayForProduct();
        });
		ObdaVel.UI.CommonPopUp.CommonPopHelper.Instance.ShowCommonPopUp(param);
	}

	//发送
	public void OnClickLanjut()
	{
		// GetpayKeyText returns null and shows a tip when the field is empty, so no popup appears
		// in that case.
		inputText = GetpayKeyText();

		if(inputText == null)
        {	//返回为空,不作处理
			return;
		}

		popupWindows(inputText);
	}

	private string GetpayKeyText()
	{
		// This reads the full InputField.text, not only the visible text component.
		if (string.IsNullOrEmpty(InputField.GetComponent<InputField>().text))
		{//判断text值为空
			TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("Common.PayGiftInpute"), CommonTips.TipsType.MiddleTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
			return null;
		}
		string text = InputField.GetComponent<InputField>().text;
		return text;

	}

    private void Send(int m_text)
    {
		// Only payments with a model type other than 2 reach _onPayForProduct here.
		if(_payType.m_model_type != 2)
		{
			_onPayForProduct();
		}
		else
		{
			if(_payType.m_pay_type!= 0)
			{
				if(_payType.m_pay_type == 2)
				{
				}

			}
			
		}
    }

    /// <summary>
    /// Builds the order from _payType. The product id, count and discount go through Convert, which
    /// throws on non-numeric text. The event carries a two-element array with the order data
    /// second.
    /// </summary>
    private void _onPayForProduct()
    {
        PayChipData data = new PayChipData();
        data.m_goods_id = System.Convert.ToInt32(_payType.m_produst_id);
        data.m_goods_prices = _payType.m_product_price;
		data.m_goods_num = System.Convert.ToInt64(_payType.m_goods_num);
		data.m_marketProductID = _payType.m_marketProductID;
		data.m_by_channel = (StoreChannelType)_payType.m_by_channel;
		data.m_by_merchant = (StoreMerchantType)_payType.m_by_merchant;
		data.m_discount = System.Convert.ToInt32(_payType.m_buy_discount);
		data.m_goodPriceRate = (int)_payType.m_tax_rate;
		
		object[] args = new object[2] { string.Empty, data};

		paygiftDispatcher.Dispatch(StoreEvent.CMD_Sms_Pay_Btn_Event, args);
    }
}

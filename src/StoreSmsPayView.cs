/*
 * Runs the entry dialog for an SMS purchase. StoreView opens it with the chosen goods, RefreshView
 * writes their chip amount and price, and the pay button sends the typed input text with that
 * goods data on the context dispatcher.
 */
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using ObdaVel.Public;
using ObdaVel.Payment;

/// <summary>
/// 输入手机号
/// </summary>
public class StoreSmsPayView : EventView, IStoreSmsPayView
{
    public GameObject m_chipText;
    public GameObject m_goldText;
    public GameObject m_input;
    public GameObject m_confirmBtn;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher m_dispatcher { get; set;}

    /// <summary>
    /// Set only by RefreshView. A null argument there keeps the previous value, so the pay button
    /// sends whatever was last shown.
    /// </summary>
    private PayChipData m_data;
    
    public void RefreshView(PayChipData data)
    {
        if (null == data)
        {
            return ;
        }

        m_data = data;
        if (null != m_chipText)
        {
            UnityEngine.UI.Text text = m_chipText.GetComponent<UnityEngine.UI.Text>();
            if (null != text)
            {
                text.text = data.m_goods_num.ToString();
            }
        }

        if (null != m_goldText)
        {
            UnityEngine.UI.Text text = m_goldText.GetComponent<UnityEngine.UI.Text>();
            if (null != text)
            {
                // The price is written raw with an "Rp." prefix, without the number formatting
                // used in the list rows.
                text.text = "Rp." + data.m_goods_prices;
            }
        }
    }

    /// <summary>
    /// 点击支付按钮
    /// </summary>
    public void OnPayBtnCallback(GameObject go)
    {
        if (null == m_input || null == go)
        {
            return;
        }
        UnityEngine.UI.InputField inputMes = m_input.GetComponent<UnityEngine.UI.InputField>();
        if (null != inputMes)
        {
            string str = inputMes.text;
            object[] value = new object[2] { str, m_data };
            // This is the same event the row buy button sends, here with the typed text in the
            // first slot.
            m_dispatcher.Dispatch(StoreEvent.CMD_Sms_Pay_Btn_Event, value);
        }
    }
}

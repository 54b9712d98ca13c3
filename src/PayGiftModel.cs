/*
 * Stores pay-gift data in two places: m_HttpPayGiftData is a list that callers assign whole, and
 * m_pay maps package id to gift and is filled by AddRankDataByRankType. The package-id methods
 * work only on m_pay, and Clear empties only the map.
 */
using System.Collections.Generic;
using ObdaVel;
using ObdaVel.Lobby;

public class PayGiftModel : IPayGiftModel
{
    public List<HttpPayGiftData> m_HttpPayGiftData { get; set; }
    public Dictionary<int, HttpPayGiftData> m_pay = new Dictionary<int, HttpPayGiftData>();
    private bool _isOpen = false;
    public void AddRankDataByRankType(List<HttpPayGiftData> data)
    {
        if (data == null)
            return;

        for (int i = 0; i < data.Count; ++i)
        {
            // Removing first lets a later entry with the same package id replace an earlier one
            // instead of Add throwing; for example, two gifts with id 7 leave the second in the
            // map.
            if (m_pay.ContainsKey(data[i].m_package_id))
                m_pay.Remove(data[i].m_package_id);

            m_pay.Add(data[i].m_package_id, data[i]);
        } 
    }
    /// <summary>
    /// 得到类型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public HttpPayGiftData GetPayGiftDatas(int type)
    {

        if ( m_pay == null || !m_pay.ContainsKey(type) )
        {
            return null;
        }
        else
        {
            return m_pay[type];
        }
    }
    /// <summary>
    /// 设置礼包类型
    /// </summary>
    /// <param name="payType"></param>
    /// <param name="data"></param>
    public void SetPayGiftData(int payType,HttpPayGiftData data)
    {
        // Only replaces existing ids; an unknown id or null data is ignored, so new gifts must
        // come in through AddRankDataByRankType.
        if ( !m_pay.ContainsKey(payType) || data == null)
        {
            return;
        }

        m_pay[payType] = data;
    }
    /// <summary>
    /// 设置礼包倒计时
    /// </summary>
    /// <param name="payType"></param>
    /// <param name="time"></param>
    public void SetPayGiftRestTime(int payType, int time)
    {
        if ( !m_pay.ContainsKey(payType) )
        {
            return;
        }
        m_pay[payType].m_restTime = time;
    }
    public void Clear()
    {
        m_pay.Clear();
    }
    public void SetPayGiftOpen(bool isOpen)
    {
        _isOpen = isOpen;
    }
    public bool GetPayGiftOpen()
    {
        return this._isOpen;
    }
}

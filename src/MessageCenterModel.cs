/*
 * Keeps the message center's in-memory message list, a delete-mode flag, and the list's horizontal
 * offset, which list rows read when they lay themselves out. The list starts as null and is
 * created by the first SetAllMsgDatas call. Before that call, AddMsgData ignores its input and
 * GetAllMsgDatas returns null. Clear empties the list but keeps the list instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Gaple;
using Gaple.Table;
using ObdaVel;
using ObdaVel.Json;
using strange.extensions.dispatcher.eventdispatcher.impl;

/// <summary>
/// 消息中心model
/// </summary>
public class MessageCenterModel : IMessageCenterModel
{
    private List<MessageCenterData> m_arrMsgDatas = null;   // 消息数据

    private bool m_bIsDel = false;      //是否是删除状态

    public float listAnchoredPositionX { get; set; }            // 消息列表位移

    public MessageCenterModel() { }

    public List<MessageCenterData> GetAllMsgDatas()
    {
        return m_arrMsgDatas;
    }
    
    public void SetAllMsgDatas(List<MessageCenterData> datas)
    {
        // List<T>.Equals compares references, so passing back the stored list instance does
        // nothing, while a different list with the same contents is still copied in.
        if (null == datas || ((null != m_arrMsgDatas) && (m_arrMsgDatas.Equals(datas))))
        {
            return;
        }
        // The stored list is separate from the caller's list, so later adds or removes on the
        // caller's list do not appear here. The message objects themselves are shared.
        if (null == m_arrMsgDatas)
        {
            m_arrMsgDatas = new List<MessageCenterData>();
        }
        else
        {
            m_arrMsgDatas.Clear();
        }

        for(int i = 0; i < datas.Count; i++)
        {
            m_arrMsgDatas.Add(datas[i]);
        }
    }

    public void DeleteMessageById(string cMsgId)
    {
        if (string.IsNullOrEmpty(cMsgId) || null == m_arrMsgDatas || m_arrMsgDatas.Count <= 0) { return; }

        // Removes only the first message whose id matches, then stops.
        for (int i = 0; i < m_arrMsgDatas.Count; i++)
        {
            MessageCenterData MsgData = m_arrMsgDatas[i];
            if (MsgData.m_cMsgId.Equals(cMsgId))
            {
                m_arrMsgDatas.Remove(MsgData);
                break;
            }
        }
    }

    public MessageCenterData GetMsgData(int nIndex)
    {
        if(null == m_arrMsgDatas || nIndex < 0 || nIndex >= m_arrMsgDatas.Count)
        {
            return null;
        }

        return m_arrMsgDatas[nIndex];
    }

    public void AddMsgData(MessageCenterData data)
    {
        if(null == data)
        {
            return;
        }
        // Adds nothing until SetAllMsgDatas has created the list.
        if(null == m_arrMsgDatas)
        {
            return;
        }
        m_arrMsgDatas.Add(data);
    }

    public void SetDelType(bool bIsDel)
    {
        m_bIsDel = bIsDel;
    }

    public bool IsDelType()
    {
        return m_bIsDel;
    }

    public void Clear()
    {
        if (null != m_arrMsgDatas)
        {
            m_arrMsgDatas.Clear();
        }
        m_bIsDel = false;
    }
}

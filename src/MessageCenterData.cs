/*
 * Turns the message-center JSON sent by the server into plain objects. MessageCenterData decodes
 * one message. When that message's btn_type is non-zero, MessageCenterData also passes each
 * element of its info array to MessageAwardData and adds the results to its attachment list.
 * FriendsMessageData decodes a friend message in the same key-by-key way. It first resets every
 * field through Clear, and it catches exceptions, which it logs before returning false. Each
 * Decode returns false without touching any field when it is given null or a node that is not a
 * JSON object. Int fields are read with 0 passed to JsonHelper as the default.
 */
using ObdaVel.Json;
using LitJson;
using Gaple;
using System.Collections.Generic;

/// <summary>
/// 消息中心数据定义Json解析
/// </summary>
public class MessageAwardData : JsonInterface
{

    public int m_nType; // 类型
    public int m_nId;   //    礼物ID
    /// <summary>
    /// Kept as text. When an award is claimed, the network proxy parses it with int.TryParse, so a
    /// value that is not a number produces no reward entry.
    /// </summary>
    public string m_cNum; // 数量
    public string m_cDesc;	// 描述

    public MessageAwardData() { }

    /// <summary>
    /// Reads type, id, num and desc. Returns false only for a null or non-object node, so a caller
    /// keeps the award even when every key is absent.
    /// </summary>
    public override bool Decode(JsonData jobj)
    {
        if (null == jobj || !jobj.IsObject)
        {
            return false;
        }

        string key = "type";
        this.m_nType = JsonHelper.GetIntFromObj(jobj, key, 0); // 类型


        key = "id";
        this.m_nId = JsonHelper.GetIntFromObj(jobj, key, 0);   //    礼物ID


        key = "num";
        this.m_cNum = JsonHelper.GetStringFromObj(jobj, key); // 数量


        key = "desc";
        this.m_cDesc = JsonHelper.GetStringFromObj(jobj, key);	// 描述

        return true;
    }
}

/// <summary>
/// One message-center entry. The model holds a list of these, and each list row renders one of
/// them.
/// </summary>
public class MessageCenterData : JsonInterface
{
    public string m_cMsgId;         //	消息ID(GMS唯一)
    public int m_nMsgType;          //	消息类型ID
    public int m_nMsgStatus;        //	消息状态0：未读，1：已读
    public int m_nMsgAwardStatus;   //	有无附件状态: 0:无附件; 1:有附件未领取; 2:附件已领取
    public string m_cMsgTime;		//	发放时间utc
    public string m_cMsgTitle;		//	消息标题
    public int m_nMsgIcon;			//  消息图标
    public string m_cMsgContent;	//	消息详情

    public int m_nBtnType;          //  用来区分前端按钮显示  
    /// <summary>
    /// Created with the object, so it is never null. Decode clears it only when a new info array is
    /// present, so decoding the same object twice does not add duplicate entries.
    /// </summary>
    public List<MessageAwardData> m_arrAwards = new List<MessageAwardData>();     //  附件

    public MessageCenterData() { }

    /// <summary>
    /// Each field is read on its own. The attachment list is read only when btn_type is non-zero,
    /// so a message with btn_type 0 keeps an empty list even if its JSON carries an info array.
    /// </summary>
    public override bool Decode(JsonData jobj)
    {
        if (null == jobj || !jobj.IsObject)
        {
            return false;
        }

        string key = "msg_id";
        this.m_cMsgId = JsonHelper.GetStringFromObj(jobj, key);             // 消息ID(GMS唯一) 

        key = "msg_type";
        this.m_nMsgType = JsonHelper.GetIntFromObj(jobj, key, 0);           // 消息类型ID     

        key = "msg_status";
        this.m_nMsgStatus = JsonHelper.GetIntFromObj(jobj, key, 0);         // 消息状态0：未读，1：已读   

        key = "msg_award_status";
        this.m_nMsgAwardStatus = JsonHelper.GetIntFromObj(jobj, key, 0);    // 有无附件状态: 0:无附件; 1:有附件未领取; 2:附件已领取 

        key = "msg_time";
        this.m_cMsgTime = JsonHelper.GetStringFromObj(jobj, key);           // 发放时间utc 

        key = "msg_icon";
        this.m_nMsgIcon = JsonHelper.GetIntFromObj(jobj, key, 0);           // 消息图标 

        key = "msg_title";
        this.m_cMsgTitle = JsonHelper.GetStringFromObj(jobj, key);          // 消息标题 

        key = "msg_content";
        this.m_cMsgContent = JsonHelper.GetStringFromObj(jobj, key);        // 消息详情 

        key = "btn_type";
        this.m_nBtnType = JsonHelper.GetIntFromObj(jobj, key, 0);           // 前端按钮显示

        // 附件不为空
        if(0 != this.m_nBtnType)
        {
            key = "info";
            // Requires info to exist and to be an array; otherwise any attachments from an earlier
            // decode stay in place.
            if (jobj.Keys.Contains(key) && jobj[key].IsArray)
            {
                m_arrAwards.Clear();
                for (int i = 0; i < jobj[key].Count; ++i)
                {
                    MessageAwardData Award = new MessageAwardData();
                    // Elements that are null or not objects fail to decode and are skipped, so the
                    // list can be shorter than the JSON array: for example, [obj, 5, obj] gives
                    // two awards.
                    bool b = Award.Decode(jobj[key][i]);
                    if (b)
                    {
                        m_arrAwards.Add(Award);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Compares id, type, read state, attachment state, time, title, icon and content in that
    /// order, and returns false at the first difference. btn_type and the attachment list are not
    /// compared. The string fields are compared by calling Equals on this instance, so this side's
    /// strings must not be null.
    /// </summary>
    public bool EqualData(MessageCenterData other)
    {
        if(!this.m_cMsgId.Equals(other.m_cMsgId))
        {
            return false;
        }
        if (!this.m_nMsgType.Equals(other.m_nMsgType))
        {
            return false;
        }
        if (!this.m_nMsgStatus.Equals(other.m_nMsgStatus))
        {
            return false;
        }
        if (!this.m_nMsgAwardStatus.Equals(other.m_nMsgAwardStatus))
        {
            return false;
        }
        if (!this.m_cMsgTime.Equals(other.m_cMsgTime))
        {
            return false;
        }
        if (!this.m_cMsgTitle.Equals(other.m_cMsgTitle))
        {
            return false;
        }
        if (!this.m_nMsgIcon.Equals(other.m_nMsgIcon))
        {
            return false;
        }
        if (!this.m_cMsgContent.Equals(other.m_cMsgContent))
        {
            return false;
        }
        return true;
    }
}

/// <summary>
/// A friend message with the sender's avatar, a friendship flag and a friend id. Its fields use the
/// JSON key names as they are.
/// </summary>
public class FriendsMessageData : JsonInterface
{
    public string msg_id;
    public int msg_type;
    public int msg_status;
    public string msg_time;
    public string msg_title;
    public int msg_icon;
    public int head_id;
    public string head_url;
    public string msg_content;
    public int is_friend;
    public ulong friend_id;
    public ObdaVel.Public.UserSex user_sex;

    public FriendsMessageData()
    {
        Clear();
    }
    
    /// <summary>
    /// Resets the fields to empty strings and zeros, so a new object holds no null strings.
    /// user_sex falls back to Male.
    /// </summary>
    public override void Clear()
    {
        msg_id = string.Empty;
        msg_type = 0;
        msg_status = 0;
        msg_time = string.Empty;
        msg_title = string.Empty;
        msg_icon = 0;
        head_id = 0;
        head_url = string.Empty;
        msg_content = string.Empty;
        is_friend = 0;
        friend_id = 0;
        user_sex = ObdaVel.Public.UserSex.Male;
    }

    /// <summary>
    /// The try/catch turns any exception thrown while reading into a logged error and a false
    /// result. Fields read before the failure keep their new values.
    /// </summary>
    public override bool Decode(JsonData jobj)
    {
        if (null == jobj || !jobj.IsObject)
        {
            return false;
        }
        try
        {
            if (null == jobj || !jobj.IsObject)
            {
                return false;
            }

            string key = "msg_id";
            this.msg_id = JsonHelper.GetStringFromObj(jobj, key);             // 消息ID(GMS唯一)


            key = "msg_type";
            this.msg_type = JsonHelper.GetIntFromObj(jobj, key, 0);           // 消息类型ID     


            key = "msg_status";
            this.msg_status = JsonHelper.GetIntFromObj(jobj, key, 0);         // 消息状态0：未读，1：已读   


            key = "msg_time";
            this.msg_time = JsonHelper.GetStringFromObj(jobj, key);           // 发放时间utc
            

            key = "msg_title";
            this.msg_title = JsonHelper.GetStringFromObj(jobj, key);          // 消息标题 


            key = "msg_icon";
            this.msg_icon = JsonHelper.GetIntFromObj(jobj, key, 0);           // 消息图标 


            key = "head_id";
            this.head_id = JsonHelper.GetIntFromObj(jobj, key, 0);           // 头像ID


            key = "head_url";
            this.head_url = JsonHelper.GetStringFromObj(jobj, key);           // 头像URL


            key = "msg_content";
            this.msg_content = JsonHelper.GetStringFromObj(jobj, key);        // 消息详情 


            key = "is_friend";
            this.is_friend = JsonHelper.GetIntFromObj(jobj, key, 0);           // 是否已经是好友


            key = "friend_id";
            // Read as an unsigned 64-bit value, unlike the 32-bit ints used for the other numeric
            // fields.
            this.friend_id = JsonHelper.GetUint64FromObj(jobj, key, 0);           // 好友ID

            // Overwritten only when the key exists, so a missing user_sex keeps the value set by
            // Clear or by an earlier decode; for a new object that is Male. The int is cast
            // straight to the enum.
            if(jobj.Keys.Contains("user_sex"))
            {
                key = "user_sex";
                this.user_sex = (ObdaVel.Public.UserSex)JsonHelper.GetIntFromObj(jobj, key, 0);           // 好友Sex
            }

            return true;
        }
        catch (System.Exception ex)
        {
            // Falls back to fixed text so the log line always has a message.
            string err = (null != ex.Message) ? ex.Message : "empty exception msg";
            TFDebugLog.Error("[", GetType(), "]", ":", "Decode From JsonData Err. Exception: ", err);
        }

        return false;
    }
}

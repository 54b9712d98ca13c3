/*
 * Displays one friend message row and turns its button taps into HTTP requests and global events.
 * Refresh stores the message data and fills the avatar, sex icon, name, time, content and unread
 * dot, then _resetRect lays out the delete button. The click handlers read the stored m_data, so
 * Refresh must have run with non-null data before any of them. Accepting a friend request records
 * the message id, and AddFriendSuccessCallBack later compares against it so only the row that sent
 * the request reacts. Deleting plays the row's Animation, tells the global dispatcher and sends
 * the HTTP delete.
 */
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using System;
using ObdaVel;
using ObdaVel.Lobby;
using ObdaVel.Main;
using ObdaVel.Pattern;
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友信息
/// </summary>
public class FriendMsgItem : EventView
{
    #region UI 显示部分

    public CircleImage goHeadImage;
    public Image imgSex;
    public Sprite _sprMale;
    public Sprite _sprFemale;
    public Text text_Name;
    public Text textTime;
    public Text textContent;
    public GameObject goRedPoint;
    public GameObject goAddFriendBtn;
    public GameObject goButton_Delete;
    public GameObject goListBg;

    /// <summary>
    /// 按钮区域
    /// </summary>
    public GameObject goButtonClick;

    #endregion

    /// <summary>
    /// 正在请求添加好友的消息id
    /// </summary>
    private string msgIdAddedFriend = string.Empty;

    /// <summary>
    /// Dispatcher Context
    /// </summary>
    /// <value>The gloabl_dispatcher.</value>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher g_dispatcher { get; set; }

    /// <summary>
    /// view需要模型clone数据，所以这里模型是创建的各个view里面
    /// 数据模型
    /// </summary>
    /// <value>The model.</value>
    public FriendsMessageData m_data { get; set; }

    public void Refresh(bool isDeleted, FriendsMessageData data)
    {
        // A null payload leaves the row and m_data exactly as they were.
        if (null == data)
        {
            return;
        }

        m_data = data;

        //--头像
        if (null != goHeadImage)
        {
            // friend_id is turned into text and then parsed as an int, so an id beyond the int
            // range makes Convert.ToInt32 throw an OverflowException.
            ImageHelper.Instance.updateUserHeadCirclrImage(goHeadImage,
                                                      (int)data.head_id,
                                                      Convert.ToInt32(data.friend_id.ToString()),
                                                      data.head_url);
        }

        //--性别
        if (null != imgSex)
        {
            // Any value other than UserSex.Male, including values with no named member, shows the
            // female sprite.
            if (UserSex.Male == data.user_sex)
            {
                imgSex.sprite = _sprMale;
            }
            else
            {
                imgSex.sprite = _sprFemale;
            }
            // Resizes the image to the pixel size of the sprite just chosen, since the two sprites
            // can differ in size.
            imgSex.SetNativeSize();
        }

        //--用户名
        if (null != text_Name)
        {
            text_Name.text = FormatUtility.GetOmitedName(data.msg_title);
        }

        //--时间
        if (null != textTime)
        {
            textTime.text = data.msg_time;
        }

        if (null != textContent)
        {
            textContent.text = data.msg_content;
        }

        //--是否已读
        if (null != goRedPoint)
        {
            // msg_status 0 hides the unread dot; every other value shows it.
            if (0 == data.msg_status)
            {
                goRedPoint.SetActive(false);
            }
            else
            {
                goRedPoint.SetActive(true);
            }
        }

        _resetRect(isDeleted);
    }

    /// <summary>
    /// 重置坐标
    /// </summary>
    /// <param name="isDeleted"></param>
    private void _resetRect(bool isDeleted)
    {
        goButton_Delete.SetActive(isDeleted);

        // When isDeleted is true the background width becomes 792 and the delete button's local x
        // becomes -393.1. When it is false both keep their current values, so only the button's
        // visibility changes.
        RectTransform btn = goListBg.GetComponent<RectTransform>();
        Vector2 vet = btn.sizeDelta;
        vet.x = isDeleted ? 792f : vet.x;
        btn.sizeDelta = vet;

        btn = goButton_Delete.GetComponent<RectTransform>();
        // The position passes through a Vector2, so writing it back sets the local z to 0.
        vet = (Vector2)btn.localPosition;
        vet.x = isDeleted ? -393.1f : vet.x;
        btn.localPosition = (Vector3)vet;
    }

    /// <summary>
    /// 同意添加好友
    /// </summary>
    public void ClickAddFriend()
    {
        //--点击后短暂显示加载效果，添加成功后返回提示
        g_dispatcher.Dispatch(FriendsSystemEvent.EVENT_SHOW_DATA_LOADING, true);

        FriendsSystemHttpService httpService = Singleton<FriendsSystemHttpService>.Instance;
        // The loading indicator shown above is hidden by the proxy's add-friend response handler,
        // not by this row.
        httpService.RequestAddFriend(Convert.ToInt32(m_data.friend_id));
        // Recorded after sending, so AddFriendSuccessCallBack can tell whether a success belongs
        // to this row.
        msgIdAddedFriend = m_data.msg_id;
    }

    /// <summary>
    /// 接收到添加好友成功的回调，开始播放动画
    /// </summary>
    public void AddFriendSuccessCallBack()
    {
        // Rows that did not start the request, or whose m_data now holds a different message,
        // ignore the callback.
        if (!string.IsNullOrEmpty(msgIdAddedFriend) && string.Equals(msgIdAddedFriend, m_data.msg_id))
        {
            var anim = GetComponent<Animation>();
            if (null != anim)
            {
                // The message is deleted on the server and announced locally only when the row has
                // an Animation component; without one, nothing is deleted.
                anim.Play();

                //--添加好友后删除消息
                Singleton<FriendsSystemHttpService>.Instance.RequestDeleteMsg(msgIdAddedFriend);
                g_dispatcher.Dispatch(FriendsSystemEvent.CMD_APPLY_DELETE_FRIEND_MSG, m_data.msg_id);

            }
            // Cleared whether or not the animation ran, so a second success callback for the same
            // request does nothing.
            msgIdAddedFriend = string.Empty;
        }
    }

    /// <summary>
    /// 删除，消息
    /// </summary>
    public void ClickDelete()
    {
        Button btn = goButton_Delete.GetComponent<Button>();
        if (null != btn)
        {
            // A DOTween sequence disables the delete button for 0.51 seconds, so repeated taps are
            // ignored while the row animates away.
            btn.enabled = false;
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(0.51f).AppendCallback(() =>
            {
                btn.enabled = true;
            });
                
        }

        var anim = GetComponent<Animation>();
        anim.Play();

        // The local CMD_APPLY_DELETE_FRIEND_MSG event goes out before the HTTP request is sent,
        // not after its response.
        g_dispatcher.Dispatch(FriendsSystemEvent.CMD_APPLY_DELETE_FRIEND_MSG, m_data.msg_id);
        Singleton<FriendsSystemHttpService>.Instance.RequestDeleteMsg(m_data.msg_id);

        g_dispatcher.Dispatch(FriendsSystemEvent.CMD_CHANGE_DELETE_FRIEND_MSG_STATE, true);
    }
    
}

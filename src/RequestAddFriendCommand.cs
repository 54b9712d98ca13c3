/*
 * Handles a request to befriend another player. It plays the add-friend animation when the local
 * user is seated, sends the HTTP add-friend request, and also notifies the table server through
 * the facade. The command retains itself until the HTTP response event arrives. It then maps the
 * response to one of four outcomes, marks the cached target as a friend on success, shows a tip
 * and releases itself.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using System;

using UnityEngine;
using ObdaVel.Http;
using ObdaVel.Public;
using ObdaVel.Personal;
using Gaple;
using Gaple.Table;
using DG.Tweening;

public class RequestAddFriendCommand : EventCommand
{
    public RequestAddFriendCommand()
    {

    }

    [Inject]
    public IUserinfoHttpService m_serivce { get; set; }

    [Inject]
    public IUserBaseInfoModel m_userModel { get; set; }

    [Inject]
    public ITableModel m_tableModel { get; set; }

    [Inject]
    public IPlayerInfoMgr m_playerModel { get; set; }

    [Inject]
    public ITableFacade m_facade { get; set; }


    public override void Execute()
    {
        // Retained so the command stays alive until onAddFriendResponse runs; both exit paths of
        // that handler call Release.
        this.Retain();

        // The event payload must be the target user id as a boxed int.
        int targetId = (int)evt.data;

        //播放加好友动画
        if (m_tableModel.IsMyselfSitdown())
        {
            // The source position comes from the local user's seat, which is why the animation
            // only plays when seated.
            int srcPosId = m_tableModel.GetPosIdByUserId(m_userModel.GetUserId());
            int dstPosId = m_tableModel.GetPosIdByUserId(targetId);
            object[] objArray = new object[2] { srcPosId, dstPosId };   //0:自己位置,1:对方位置
            this.dispatcher.Dispatch("Play_Add_Friend_Anim_Event", objArray);
        }

        // Added before the request so that both the response and the error event the service
        // raises when sending throws reach this command.
        m_serivce.m_dispather.AddListener(TablePlayerInfoDlgEvent.Event_Add_Friend_Response, onAddFriendResponse);
        m_serivce.RequestAddFriend(targetId);

        //通知后台添加好友
        m_facade.send_GG_CMD_APPLY_ADD_FRIEND(targetId);
    }

    void onAddFriendResponse(IEvent evt)
    {
        // Removed first so this command handles only one response.
        m_serivce.m_dispather.RemoveListener(TablePlayerInfoDlgEvent.Event_Add_Friend_Response, onAddFriendResponse);

        HttpResponseData signalData = evt.data as HttpResponseData;
        if (signalData == null)
        {
            this.Release();
            return;
        }

        // Starts as Success, so a successful body of zero, or a negative number other than -1 and
        // -2, also ends as Success without touching the cache.
        AddFriendCode nState = AddFriendCode.Success;
        if (signalData.flag == HttpRespCode.SUCCESS)
        {
            if (!string.IsNullOrEmpty(signalData.responseBody))
            {
                // The body is a plain integer: -1 means already a friend, -2 means the friend
                // limit was hit, and a positive value is the added user's id. Example: body "1234"
                // marks cached user 1234 as a friend.
                int nUserId = Convert.ToInt32(signalData.responseBody);
                if (nUserId == -1)
                {
                    nState = AddFriendCode.Fail_IsHave;
                }
                else if (nUserId == -2)
                {
                    nState = AddFriendCode.Fail_Limit;
                }
                else if (nUserId > 0)
                {
                    int nId = nUserId;
                    ObdaVel.Personal.UserBaseInfo info = null;
                    // Only a user already in the player cache is updated; the success tip shows
                    // either way.
                    if (m_playerModel.GetPlayerInfo(nId, ref info))
                    {
                        info.bIsFriend = true;
                        m_playerModel.SetPlayerInfo(nId, info);
                    }
                }
            }
            else
            {
                nState = AddFriendCode.Fail_BadNet;
            }
        }
        else
        {
            nState = AddFriendCode.Fail_BadNet;
        }

        _ShowTips(nState);
        this.Release();
    }

    public enum AddFriendCode
    {
        Success,
        Fail_BadNet,
        Fail_IsHave,
        Fail_Limit
    };

    void _ShowTips(AddFriendCode nCode)
    {
        // Starts with the bad-network text; each enum case replaces it with its own key.
        String strTips = Language.Instance.getStringWithKey("CommonTips.BadNet");
        switch (nCode)
        {
            case AddFriendCode.Success:
                {
                    strTips = Language.Instance.getStringWithKey("CommonTips.AddFriendSuccess");
                }
                break;

            case AddFriendCode.Fail_BadNet:
                {
                    strTips = Language.Instance.getStringWithKey("CommonTips.AddFriendFailed");
                }
                break;

            case AddFriendCode.Fail_IsHave:
                {
                    strTips = Language.Instance.getStringWithKey("CommonTips.FriendAlreadyExist");
                }
                break;

            case AddFriendCode.Fail_Limit:
                {
                    strTips = Language.Instance.getStringWithKey("CommonTips.MaxFriends");
                }
                break;
            default:
                {

                }
                break;
        }

        TipsHelper.Instance.ShowTips(strTips, CommonTips.TipsType.TopTips, CommonTips.AppearType.FadeOutAndIn, 2.0f);
    }
}

/*
 * Uses a prop on another seated player. It first checks that the local user is seated and can pay
 * the prop's cost without dropping below the room's minimum carry. It then plays the prop
 * animation and sends the paid-use HTTP request, and it notifies the table server only when the
 * local rate limiter allows. The command is retained until the HTTP response arrives, and a failed
 * response shows a limit tip.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using System;

using UnityEngine;
using ObdaVel.Http;
using ObdaVel.Public;

using LitJson;
using ObdaVel.Basement.Security;
using static CommonTips;
using ObdaVel.GameCfg;
using Gaple;
using Gaple.Table;
using DG.Tweening;

public class RequestUserPropCommand : EventCommand
{
    public RequestUserPropCommand()
    {

    }

    [Inject]
    public IUserinfoHttpService m_service { get; set; }

    [Inject]
    public ITableModel m_tableModel { get; set; }

    [Inject]
    public IUserBaseInfoModel m_userModel { get; set; }

    [Inject]
    public IPlayerInfoMgr m_playModel { get; set; }

    [Inject]
    public ITableFacade facade { get; set; }

    [Inject]
    public IUsePropTimerContorller m_usePropTimerContorller { get; set; }

    public override void Execute()
    {
        if (!m_tableModel.IsMyselfSitdown())
        {
            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.IsNotSitDown"),
                TipsType.MiddleTips, AppearType.FadeOutAndIn, 2.0f);
            return;
        }
        // The payload is an object array: index 0 is the prop name, and index 1 must be a boxed
        // uint target user id, because the cast unboxes it.
        object[] objArray = evt.data as object[];
        string propId = objArray[0].ToString();
        PropType propType = CommonTool.GetPropTypeByName(propId);
        long blind = Convert.ToInt64(m_tableModel.GetRoomInfo().Blind);

        ulong nCost = GameCfgMgr.GetInstance().GetPropCost(propType, blind);
        ulong broke = GameCfgMgr.GetInstance().GetRoomCfgByBlind(Convert.ToUInt64(blind)).MinCarryBlind;
        // The first test short-circuits, so the subtraction runs only when the chips cover the
        // cost. Example: 1000 chips, cost 200 and minimum carry 900 leave 800, so the prop is
        // refused.
        if (m_userModel.GetUserChips() < nCost || (m_userModel.GetUserChips() - nCost) < broke)           //道具要防止破产
        {
            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.NotEnoughChipUseProp"), TipsType.MiddleTips, AppearType.FadeOutAndIn, 2.0f);
            return;
        }

        uint target = (uint)objArray[1];
        int targetId = Convert.ToInt32(target);

        //播放道具动画//0:道具,1:自己位置,2:对方位置
        object[] param = new object[3] 
            { propId, 
            m_tableModel.GetPosIdByUserId(m_userModel.GetUserId()), 
            m_tableModel.GetPosIdByUserId(targetId) 
            }; 
        this.dispatcher.Dispatch("Play_Porp_Anim_Event", param);

        // Retained just before the listener is added; onUsePropResponse releases it.
        this.Retain();
        m_service.m_dispather.AddListener(TablePlayerInfoDlgEvent.Event_Use_Prop_Response, onUsePropResponse);
        m_service.RequestUseProp(propType);

        // The animation and HTTP request have already gone out; the limiter only gates the table
        // server message.
        if (m_usePropTimerContorller.CanUseProp())
        {
            facade.send_GG_CMD_APPLY_USE_PROPS(targetId, propId);
        }
    }

    void onUsePropResponse(IEvent payload)
    {
        m_service.m_dispather.RemoveListener(TablePlayerInfoDlgEvent.Event_Use_Prop_Response, onUsePropResponse);

        HttpResponseData signalData = payload.data as HttpResponseData;
        if (signalData.flag != HttpRespCode.SUCCESS)
        {
            TipsHelper.Instance.ShowTips(Language.Instance.getStringWithKey("CommonTips.UsePropLimit"), TipsType.MiddleTips, AppearType.FadeOutAndIn, 2.0f);
        }
        this.Release();
    }
}

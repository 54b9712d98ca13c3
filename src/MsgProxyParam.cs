using ObdaVel.Lobby;
using UnityEngine;

public class MsgProxyParam
{
    /// <summary>
    /// 指令ID
    /// </summary>
    enum CommandId
    {
        //查询奖励
        RequestMsg,

        //领取奖励
        RequestAward,

        //清楚领取奖励
        DeleteMsg
    };
}

/*
 * Turns the incoming event into a parameterless request for player transform info; any payload on
 * the incoming event is not passed on.
 */
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.api;
using strange.extensions.command.api;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Table.Rummy;

namespace Gaple.Table.HandCardCommand
{
    /// <summary>
    /// 获取玩家桌下牌信息命令
    /// </summary>
    public class GetPlayerTransformInfoCommand : EventCommand
    {
        public override void Execute()
        {
            dispatcher.Dispatch(HandCardCtrlEvent.EVENT_GET_PLAYER_TRANSFORM_INFO);
        }
    }
}

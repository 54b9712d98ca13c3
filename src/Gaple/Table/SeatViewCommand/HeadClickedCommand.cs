/*
 * Four seat-view commands: two forward the triggering event's data unchanged to the give-chip
 * animation and effect events, while the head-click and seat-hilight-tips commands have empty
 * Execute bodies and change nothing when run.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Gaple.Table.SeatViewCommand
{
    /// <summary>
    /// 头像被点击后发送的命令
    /// </summary>
    public class HeadClickedCommand : EventCommand
    {
        public HeadClickedCommand() { }

        public override void Execute()
        {
			
        }
    }
    /// <summary>
    /// 用户端播放加筹码动画
    /// </summary>
    public class PlayAddChipAnimCommand : EventCommand
    {
        public PlayAddChipAnimCommand() { }
        public override void Execute()
        {
            // Passing evt.data through unchanged means the chip-animation listener receives
            // exactly what the original sender supplied, null included.
            dispatcher.Dispatch(ObdaVel.Table.GiveChipEvent.Event_Play_Add_Chip_Anim, evt.data);
        }
    }

    public class PlayAddChipEffectCommand : EventCommand
    {
        public PlayAddChipEffectCommand() { }
        public override void Execute()
        {
            dispatcher.Dispatch(ObdaVel.Table.GiveChipEvent.Event_Play_Add_Chip_Effect, evt.data);   
        }
    }  

    /// <summary>
    /// 提示玩家可以点击空位去查看能玩的游戏
    /// </summary>
    public class PlaySeatHilightTipsCommond : EventCommand
    {
        public PlaySeatHilightTipsCommond() { }
        public override void Execute()
        {
           
        }
    }
}

/*
 * Three table commands that only route events. A drag attempt is checked against the player's
 * state before a drop-point and wall collision query is requested. Another player's post and the
 * local player's click-post forward their event data unchanged to the matching animation events.
 */
using strange.extensions.command.impl;


namespace Gaple.Table.CardAnimCommand
{

    /// <summary>
    /// --------将要出牌，查询落点或墙体碰撞
    /// </summary>
    public class DragPostCardCommand : EventCommand
    {
        [global::Inject]
        public ITableState m_state { get; set; }
        public override void Execute()
        {
            // Dragging is accepted only in WAIT_FOR_POST or CARD_SELECTED; any other state reports
            // Place_Card_Failed and skips the collision query.
            if (m_state.PlayerState != PlayerStateType.WAIT_FOR_POST && m_state.PlayerState != PlayerStateType.CARD_SELECTED)
            {
                dispatcher.Dispatch("Place_Card_Failed");
                return;
            }

            dispatcher.Dispatch("Query_Drop_Point_Collision_Detection");
        }

    }
    /// <summary>
    /// 其他人出牌
    /// </summary>
    public class OtherPlayerPostCommand : EventCommand
    {
        public override void Execute()
        {
            dispatcher.Dispatch("Play_Other_Player_Post_Card_Anim_Event", evt.data) ;
        }
    }
    public class ClickedPostCommand : EventCommand
    {
        [global::Inject]
        public ITableModel m_model { get; set; }

        public override void Execute()
        {
          
            dispatcher.Dispatch("Play_My_Click_Post_Anim_Event", evt.data);
        }
    }
}

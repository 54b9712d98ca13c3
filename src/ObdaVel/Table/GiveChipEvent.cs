namespace ObdaVel.Table
{
    /// <summary>
    /// CMD_ entries request the effect and Event_ entries are dispatched to play it.
    /// </summary>
    public enum GiveChipEvent
    {
        /// <summary>
        /// 由赢家飞向头像上面的筹码效果
        /// </summary>
        CMD_Play_Add_Chip_Effect,

        /// <summary>
        /// 播放单个金币动画
        /// </summary>
        CMD_Play_Add_Chip_Anim,

        // 真正的给予筹码事件
        Event_Play_Add_Chip_Effect,

        Event_Play_Add_Chip_Anim,
    }
}

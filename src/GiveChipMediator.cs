/*
 * Connects the give-chip view to the event dispatcher, adding three listeners on register and
 * removing the same three on remove. Game over clears the view. The view's add-chip anim and
 * effect events are re-dispatched as GiveChipEvent commands carrying the same data.
 */
using UnityEngine;
using Gaple;
using GG_GameCmd;
using strange.extensions.dispatcher.eventdispatcher.api;
/// <summary>
/// 赠送筹码
/// </summary>
public class GiveChipMediator : strange.extensions.mediation.impl.EventMediator
{
    [Inject]
    public Gaple.Table.GiveChipView m_view { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        _UpdateListener(true);
    }

    public override void OnRemove()
    {
        base.OnRemove();
        _UpdateListener(false);
    }

    /// <summary>
    /// One method serves both adding and removing, so both use identical event and handler pairs.
    /// </summary>
    void _UpdateListener(bool toAdd)
    {
        // 结算增加筹码
        dispatcher.UpdateListener(toAdd, GG_EnumGameCmd.GG_CMD_GAME_OVER, _OnRcvGameover);
        // 计时器时间到，筹码系统飞过去啦
        m_view.dispatcher.UpdateListener(toAdd, Gaple.Table.GiveChipView.PLAY_ADD_CHIP_EFFECT, _PlayEffect);
        m_view.dispatcher.UpdateListener(toAdd, Gaple.Table.GiveChipView.PLAY_ADD_CHIP_ANIM, _PlayAnim);
    }

    void _OnRcvGameover(IEvent evt)
    {
        m_view.Clear();
    }

    void _OnTimelyAccount(IEvent evt)
    {
        // Expects data as object[] {int from, int to, long amount}, and dispatches the duration
        // returned by the view with CMD_COMMON_ACTION_STATE.
        float time = 0.1f;
        object[] param = evt.data as object[];
        int fromPos = (int)param[0];
        int toPos = (int)param[1];
        long chipAmount = (long)param[2];
        time = m_view.PlayGiveChipAnim(fromPos, toPos, chipAmount);
        this.dispatcher.Dispatch(Gaple.Table.TableStateEvent.CMD_COMMON_ACTION_STATE, time);
    }

    private void _PlayAnim(IEvent evt)
    {
        dispatcher.Dispatch(ObdaVel.Table.GiveChipEvent.CMD_Play_Add_Chip_Anim, evt.data);
    }

    private void _PlayEffect(IEvent evt)
    {
        dispatcher.Dispatch(ObdaVel.Table.GiveChipEvent.CMD_Play_Add_Chip_Effect, evt.data);
    }
}

/*
 * Declares the table state machine and its state enums. It is driven by Update(float dt), Pause
 * and Resume, queues ICommandDelegate commands, and schedules TStateCallback timers and an
 * int-taking watchdog callback. It exposes round, player and sitting states alongside several
 * flags.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
namespace Gaple.Table
{
    public delegate void TStateCallback();

    public delegate void WatchDogEventCallback(int evt);

    public interface ITableState
    {
        void Init();

        void Update(float dt);

        void Reset();

        void Pause();

        void Resume();

        void AppendCmd(ICommandDelegate cmd);

        /// <summary>
        /// bForced is optional and false when left out.
        /// </summary>
        void SetStateEventTimer(float delay, TStateCallback callback, bool bForced = false);

        void SetSitEventTimer(float delay, TStateCallback callback);

        void SetWatchDogEventHandler(WatchDogEventCallback callback);

        IEventDispatcher FSMDispatcher { get; set; }

        /// <summary>
        /// RoundState and MyselfSittingState are read-only properties changed only through
        /// SetRoundState and SetSittingState, while PlayerState has a public setter.
        /// </summary>
        RoundStateType RoundState { get; }

        void SetRoundState(RoundStateType state);

        PlayerStateType PlayerState { get; set; }

        SittingStateType MyselfSittingState { get; }

        void SetSittingState(SittingStateType state);

        bool IsTrusteed { get; set; }

        bool IsMyselfPlaying { get; set; }

        bool IsPrepareAutoStandUp { get; set; }

        bool IsAutoChangeTable { get; set; }

        bool IsWaitChangeRoom { get; set; }

        bool IsAutoDrawPoker { get; set; }
    }

    /// <summary>
    /// Values run 0 to 10 in declaration order, so IDLE is the default of an unset RoundStateType.
    /// </summary>
    public enum RoundStateType
    {
        IDLE = 0,								// 游戏状态无效
        UNREADY,                      //有人未准备 游戏人数少于4人
        READY,                      //满足准备条件
        DEALING_CARDS,		            // 发牌动画
        WAITING_PLAYER_DRAW_CARD,	    // 等待玩家拿牌
        PLAYER_IS_DRAWING_CARD,	   // 玩家正在拿牌中
        WAITING_PLAYER_POST_CARD,	    // 等待玩家出牌
        PLAYER_IS_POSTING_CARD, 			// 玩家正出牌中
        SHUFFLING_CARDS, 		    // 定贵翻牌
        DECLARING,					        //等待其他三人对自己亮牌 
        BALANCING						    // 结算阶段
    }

    /// <summary>
    /// COMPLETED is 0 and so the default; the other states follow as 1 to 5.
    /// </summary>
    public enum PlayerStateType
    {
        COMPLETED = 0,						// 玩家初始化
        WAIT_FOR_DRAW_CARD,	            // 正在等待玩家拿牌、玩牌
        WAIT_FOR_POST,    				// 正在等待玩家出牌
        CARD_SELECTED,	                // 玩家选中卡
        CARD_DRAGGING,						// 玩家正在拖拽卡牌
        POSTING_CARD,						// 正在做出牌动画
    }


    /// <summary>
    /// RunningStandingUpAction is 0, so an unset SittingStateType reads as the stand-up animation
    /// rather than Standing 1 or Sitting 4.
    /// </summary>
    public enum SittingStateType
    {
        RunningStandingUpAction = 0,    // 正在执行起立动画
        Standing,						// 玩家起立状态
        RunningNormalSittingDownAction, // 正在执行正常坐下动画
        RunningExchangSeatAction,       // 正在执行座位交换动画
        Sitting,						// 玩家坐下状态
    }
    /// <summary>
    /// Numbered 0 to 3; the first two separate a common action state from a forced one.
    /// </summary>
    public enum TableStateEvent
    {
        CMD_COMMON_ACTION_STATE = 0,
        CMD_FORCED_ACTION_STATE,
        CMD_ROUND_STATE_CHANGE,					// 游戏状态改变
        CMD_SITTING_STATE_CHANGE,				// 玩家是否坐下
    }

    public enum RoundStateEventType
    {
        DEAL_CARD_ANIMATION = 0,
        POST_CARD_ANIMATION,
        BALANCING,
    };

    public enum SittingStateEventType
    {
        SITTING_DOWN_ACTION = 0,
        EXCHANGE_SEAT_ACTION = 1,
        STANDING_UP_ACTION = 2,
    };
}

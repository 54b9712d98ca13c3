using UnityEngine;
using ObdaVel.Poker_Card.Rummy;
using ObdaVel.Public;

namespace ObdaVel.Public
{
    #region 增加强烈建议/强制更新

    /// <summary>
    /// None means no update; ResourceType updates assets only, ApkType requires a new app package.
    /// </summary>
    public enum UpdateType
    {
        None,
        ResourceType,
        ApkType
    }

    public enum PingState
    {
        /// <summary>
        /// ping中
        /// </summary>
        PingIng=0,
        /// <summary>
        /// Ping超时
        /// </summary>
        PingOverTime=1,
        /// <summary>
        /// Ping结束
        /// </summary>
        PingOK=2,
    }

    #endregion

    /// <summary>
    /// 进入房间的过程状态码
    /// </summary>
    public enum EnterTableState
    {
        /// <summary>
        ///成功进入
        /// </summary>
        SUCCESS                 = 0,    
        /// <summary>
        /// 未完成
        /// </summary>
        UNFINISHED              = -1,
        /// <summary>
        /// 失败
        /// </summary>
        FAILED                  = -2,
        /// <summary>
        /// 反序列化无效数据
        /// </summary>
        PARSE_DC_INVALID_MSG    = -3,
        /// <summary>
        /// 服务器回复失败
        /// </summary>
        PARSE_DC_INVALID_RESP   = -4,
        /// <summary>
        /// 反序列化时出现异常
        /// </summary>
        PARSE_DC_EXCEPTION      = -5,
        /// <summary>
        /// The table commands read a finished entry under this name: it is SUCCESS.
        /// </summary>
        FINISHED                = SUCCESS
    }

    /// <summary>
    /// 进入房间过程，出现错误的错误码
    /// </summary>
    public enum EnterTableErrorCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        SUCCESS                 = 0,    
        /// <summary>
        /// 请求超时
        /// </summary>
        FAILED_TIMEOUT          = 1,    
        /// <summary>
        /// 网路弱，客户端主动重连
        /// </summary>
        FAILED_WEAK_NETWORK     = 2,
        /// <summary>
        /// 网络中断
        /// </summary>
        FAILED_NETWORK_DISCONNECT = 3,  
        /// <summary>
        /// 无效的网络地址
        /// </summary>
        FAILED_INVALID_HOST     = 4,
        /// <summary>
        /// 金币不足
        /// </summary>
        FAILED_CHIP_NOT_ENOUGH  = 5
    }

    /// <summary>
    /// Start at 1001 so they stay distinct from other error codes.
    /// </summary>
    public enum NetExceptionType
    {
        
        NoneNet = 1001,     //网络没有连接成功
        TimeOut = 1002,     //通讯协议超时
    }
    
    /// <summary>
    /// Wifi is pinned to 100, so Mobile is 0.
    /// </summary>
    public enum Network_Type
    {
        Network_Type_Mobile,
        Network_Type_Wifi = 100,
    }
    public enum Room_Type
    {
        /// <summary>
        /// 初级场
        /// </summary>
        Primary_Room = 1,
        /// <summary>
        /// 高级场 
        /// </summary>
        Advance_Room = 2,
    }
    public enum Desk_Type
    {
        Game_Desk_Normal = 0,       //普通牌桌
        Game_Desk_Quick = 1,        //快速牌桌
    }


    /// <summary>
    /// Values double as scene indices; do not reorder them.
    /// </summary>
    public enum SceneType
    {
        SCENE_ROOT = 0,
        /// <summary>
        /// 大厅登录场景
        /// </summary>
        SCENE_LOGIN = 1,
        /// <summary>
        /// 大厅场景
        /// </summary>
        SCENE_LOBBY = 2,
        /// <summary>
        /// 牌桌
        /// </summary>
        SCENE_TABLE = 3,
        /// <summary>
        /// 新手引导
        /// </summary>
        SCENE_RUMMY_GUIDANCE = 4,
    }

    /// <summary>
    /// Only Login and Lobby scenes take part in updates.
    /// </summary>
    public enum UpdateSceneNames
    {
        Login=0,
        Lobby=1,
    }

    /// <summary>
    /// Shared scene and table entry state; LastScene and CurrentScene should be updated together on
    /// a switch.
    /// </summary>
    public interface ISceneStatus
    {
        SceneType LastScene { get; set; }
        SceneType CurrentScene { get; set; }
        
        SceneSwitchStatus SceneSwitchComplete { get; set; }

        /// <summary>
        /// UNFINISHED is -1 and failures are below it, so a negative value alone does not mean
        /// failure.
        /// </summary>
        void SetRequestEnterRoomState(EnterTableState state);

        EnterTableState GetRequestEnterRoomState();

        bool IsFirstEnterTableCompleted { get; set; }

        /// <summary>
        /// 进入牌桌失败的错误码
        /// </summary>
        EnterTableErrorCode LastEnterRoomFailedCode { get; set; }

        bool IsEnterTableInitCompleted { get; set; }

        bool IsEnterLoginShowElseWhere { get; set; }

    }
}

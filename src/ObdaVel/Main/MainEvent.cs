using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Main
{
    /// <summary>
    /// It defines all the events in the game
    /// </summary>
    public enum MainEvent
    {
		//加载场景信息
		LOAD_SCENE,
		//卸载场景
		UNLOAD_SCENE,

		/// <summary>
		/// 场景加载完成
		/// </summary>
		SCENE_LOADED,
		/// <summary>
		/// Native patching finishes before the native resource check completes.
		/// </summary>
		NATIVE_PATCH_COMPLETE,					// 原生资源更新完成
		NATIVE_RES_CHECK_COMPLETE,				// 原生资源对比更新成功
		DISENABLE_INPUT_STATE,

		EVENT_GLOABLE_COUNTDOWN,				// 全局倒计时
		/// <summary>
		/// These fire on app lifecycle changes and are used to pause or resume timers and network
		/// activity.
		/// </summary>
		EVENT_APPLICATION_DID_ENTER_BACKGROUND, // 进入后台
		EVENT_APPLICATION_WILL_ENTER_FOREGROUND,// 进入前台
		
		CMD_COMMON_RES_ASYNC_LOAD_COMPLETE,		// 通用资源异步加载完成		
		CMD_LOBBY_RES_ASYNC_LOAD_COMPLETE,		// 大厅资源异步加载完成
		CMD_TABLE_RES_ASYNC_LOAD_COMPLETE,		// 桌子资源异步加载完成
		CMD_UNLOAD_ALL_LOADED_RES,				// 释放全部的异步加载资源

		/// <summary>
		/// Opening and closing views goes through these two events.
		/// </summary>
		EVENT_OPEN_VIEW,							// 打开界面
		EVENT_CLOSE_VIEW,							// 关闭界面
		
		/// <summary>
		/// The DC session must be open before a token login or any room match is sent.
		/// </summary>
		CMD_OPEN_DCENTER_SESSION,				// 打开DC Session
		CMD_CLOSE_DCENTER_SESSION,				// 关闭DC Session
		
		CMD_DCENTER_TOKEN_LOGIN,				// 登录Dcenter
		CMD_DC_AUTO_MATCH_ROOM,					// 自动匹配房间
	    CMD_DC_BLIND_MATCH_ROOM,					// 大盲匹配房间
		EVENT_DCENTER_OPEN,
		
		/// <summary>
		/// DC network failures are split into general error, timeout, connect failure and closed,
		/// so handlers can react to each case differently.
		/// </summary>
		EVENT_DCENTER_NETWORK_ERR,
		EVENT_DCENTER_NETWORK_TIMEOUT,
		EVENT_DCENTER_NETWORK_CONNECT_FAILED,

		EVENT_DCENTER_NETWORK_CLOSED,

		/// <summary>
		/// Table network events are kept apart from DC events, because the table connection is a
		/// separate channel.
		/// </summary>
		EVENT_TABLE_NETWORK_TIMEOUT,
		EVENT_TABLE_NETWORK_CONNECT_FAILED,
		EVENT_TABLE_NETWORK_CLOSED,

		/// <summary>
		/// The H events mark that delay is high and the R events mark that it has recovered. Raise
		/// them in pairs so any indicator is cleared.
		/// </summary>
		EVENT_DCENTER_NETWORK_DELAY_H,			// DC 延时高
		EVENT_DCENTER_NETWORK_DELAY_R,			// DC 延时恢复

		EVENT_TABLE_NETWORK_DELAY_H,			// Table 延时高
		EVENT_TABLE_NETWORK_DELAY_R,			// Table 延时恢复

		CMD_USER_LVL_UPGRADE,					// 玩家升级
		CMD_USER_BANKRUPT,						// 破产
		
		CMD_NATIVE_RES_CHECK,					// 原生版本和资源检查

		/// <summary>
		/// If going to the table fails on the network, CMD_TABLE_NETWORK_DISCONNECT follows.
		/// </summary>
		CMD_GO_TO_TABLE,						// 去桌子
		CMD_TABLE_NETWORK_DISCONNECT,			// 去桌子网络失败

		EVENT_LOGIN_SCENE_ENTER,
		EVENT_LUA_TEST,							//测试xlua
		CMD_QUIT_GAME,							//退出游戏 
		CMD_SHOW_NETWOR_ERROR_POP_WINDOW,			//网络错误弹窗
		EVENT_UPDATE_BUGLY_CFG,					//更新Bugly配置

		/// 当场景载入程度完成的时候调用
		/// <summary>
		/// The cmd finish load scence async.
		/// </summary>
		CMD_FINISH_LOAD_SCENCE_ASYNC,
		/// <summary>
		/// The cmd execute switch scene.
		/// </summary>
		CMD_EXECUTE_SWITCH_SCENE,
		/// <summary>
		/// The event switch scene complete.
		/// </summary>
		EVENT_SWITCH_SCENE_COMPLETE,	
		/// <summary>
		/// The event load scene complete.
		/// </summary>
		EVENT_LOAD_SCENE_COMPLETE,	

		/// <summary>
		/// 进入牌桌页面时，网络数据的变化
		/// 已经有人坐在座位上，但还没有到开始游戏状态
		/// </summary>
		ENTER_TABLE_DATA_CHANGE,
		
		/// <summary>
		/// The cmd add to gamescene.
		/// </summary>
		CMD_ADD_TO_GAMESCENE,

		/// <summary>
		/// The cmd check upgrade.
		/// </summary>
		CMD_CHECK_UPGRADE,		
					
		/// <summary>
		/// The Main, HotUpdate and all-bundle load events match the complete* flags in
		/// IMainEnviromentModel.
		/// </summary>
		EVENT_COMPLETE_LOAD_BUNDLE_IN_MAIN,
		
		EVENT_COMPLETE_LOAD_HOTUPDATE_BUNDLE,
		
		EVENT_COMPLETE_SHOW_LOGIN_PANEL,
		
		/// <summary>
		/// BundleEvent has a member with the same name. The two are different enums and their
		/// values differ.
		/// </summary>
		ENENT_COMPLETE_LOAD_BUNDLE,

		EVENT_ENTER_SCENE_START,

		EVENT_OUT_SCENE_DESTROY,

		EVENT_PLAYER_UPGRADE, //玩家升级
		EVENT_UPDATE_UPGRADE_INFO, //更新升级信息

		EVENT_TABLE_GUIDE_SHOW_TEXT, //展示桌子上的提示文本
		EVENT_TABLE_GUIDE_TIPS, // 用聊天框显示指导文本
		/// <summary>
		/// Saves the bankrupt discount countdown so it is not lost when the scene changes.
		/// </summary>
		EVENT_SAVE_BANKRUPT_DISCOUNT_COUNT_DOWN, // 保存破产大礼倒计时
		EVEVT_SHOW_TABLE_GUIDANCE,
		CMD_ACTIVITY_GOTO,
		EVENT_REQUEST_PERMISSIONS_RESULT,
		/// <summary>
		/// Permission results arrive asynchronously, after the request or check has been made.
		/// </summary>
		EVENT_CHECK_PERMISSIONS_RESULT
	}
}

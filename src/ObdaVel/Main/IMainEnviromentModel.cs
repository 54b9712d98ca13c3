using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Main
{
    /// <summary>
    /// Holds shared startup state for the main scene: bundle loading, patch updates and the pending
    /// table jump.
    /// </summary>
    public interface IMainEnviromentModel
    {
		/// <summary>
		/// 记录Native资源检查是否成功，用于确认是否进行整个资源是否同步检查
		/// </summary>
		/// <value><c>true</c> if b native resource check suc; otherwise, <c>false</c>.</value>
		bool bNativeResCheckSuc{get;set;}

		/// <summary>
		/// 记录可跳转的Scene
		/// </summary>
		/// <value>The complete load bundle scene name.</value>
		string completeLoadBundleSceneName{get;set;}
		/// <summary>
		/// 记录是否加载完成
		/// </summary>
		/// <value><c>true</c> if complete load bundle; otherwise, <c>false</c>.</value>
		bool completeLoadBundleInMain{get;set;}
		
		// 加载完成
		bool completeLoadBundleHotUpdate{get;set;}
		
		// 加载完成 
		bool completeLoadAllBundle{get;set;}
		
		// 补丁更新完成
		bool completePatchUpdate{get;set;}
		
		// CS 读取的指导数据
		stCSGuideData cSGuideData{get;set;}

		/// <summary>
		///  Match, VisiblePlayerList,TableList,Blind,
		///  MatchType, ChipLevel
		///  请求界面交互时候已经临时缓存过来玩家要跳转的对象
		///  LobbyMediator.ExecGotoTable 
		/// </summary>
		/// <value>The evt for apply login.</value>
		IEvent evtForApplyLogin {get;set;}

		/// <summary>
		/// 是否有郸牌需要揭示
		/// </summary>
		/// <value><c>true</c> if has rummy guidance; otherwise, <c>false</c>.</value>
		bool HasRummyGuidance{get;set;}
    }
}

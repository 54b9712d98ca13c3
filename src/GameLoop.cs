/*
 * Forwards each frame's time step to the injected table state while updates are enabled; Start and
 * Stop only toggle that flag. GameLoopEvent holds the GAME_UPDATE event name as a string constant.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Gaple.Table;
using strange.extensions.context.api;
using strange.extensions.context.impl;
/**
* 驱动游戏时间推进
* 
**/
	public class GameLoop : IGameTimer
	{
		/// <summary>
		/// Starts true, so Update forwards deltas even if Start is never called.
		/// </summary>
		private bool sendUpdates = true;

    	//由 1.3 上层 GaMeContext 注入创建
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher dispatcher { get; set; }

		[Inject]
		public ITableState tableState {get;set;}
		
		public void Start()
		{
			sendUpdates = true;
		}
		
		public void Stop()
		{
			sendUpdates = false;
		}
		
		public void Update(float delta)
		{            
			if (sendUpdates)
			{                              
                tableState.Update(delta);
            }
        }

	}


public class GameLoopEvent{

    public const string GAME_UPDATE = "GAME_UPDATE";
}

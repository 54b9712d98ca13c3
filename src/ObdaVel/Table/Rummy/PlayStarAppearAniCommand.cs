/*
 * Re-sends the star-appear request as HandCardCtrlEvent.EVENT_PLAY_STAR_APPEAR_ANI, which
 * PokerPoolMediator handles.
 */
using strange.extensions.command.impl;
using Gaple;

namespace ObdaVel.Table.Rummy
{
	/// <summary>
	/// 播放牌星星动画
	/// </summary>
	public class PlayStarAppearAniCommand : EventCommand
	{
		public override void Execute ()
		{
			dispatcher.Dispatch(HandCardCtrlEvent.EVENT_PLAY_STAR_APPEAR_ANI);
		}
	}
}

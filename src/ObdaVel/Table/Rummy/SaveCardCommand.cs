/*
 * Forwards the triggering payload unchanged as the string event "Add_Card_To_Pool_Event".
 */
using strange.extensions.command.impl;
using Gaple;

namespace ObdaVel.Table.Rummy
{
	/// <summary>
	/// 保存牌数据
	/// </summary>
	public class SaveCardCommand : EventCommand
	{
		public override void Execute ()
		{
			dispatcher.Dispatch("Add_Card_To_Pool_Event", evt.data);
		}
	}
}

/*
 * Copies anchor and layer transforms from a five-element payload into IPokerPoolModel, which later
 * maps card counts onto those layers.
 */
using strange.extensions.command.impl;
using Gaple;
using Gaple.Table;
using UnityEngine;
using ObdaVel.Poker_Card.Rummy;

namespace ObdaVel.Table.Rummy
{
	/// <summary>
	/// 保存牌堆数据
	/// </summary>
	public class SavePokerPointDataCommand : EventCommand
	{
		[Inject]
		public IPokerPoolModel pokermodel { get; set; }

		public override void Execute ()
		{
			// The payload order is [heap anchor, pool anchor, heap layers, pool layers, heap count
			// label]. The heap anchor is stored even if null.
			object[] data = evt.data as object[];
			if (!CommonTool.JudgeParamNullException(data, "PokerPoolCommand", "SavePokerPointDataCommand"))
				return;
			//牌堆基点
			Transform tfPokerHeapPoint = data[0] as Transform;
			pokermodel.SetPokerHeapPoint(tfPokerHeapPoint);
			//弃牌区基点
			Transform tfPokerPoolPoint = data[1] as Transform;
			if (null != tfPokerPoolPoint)
				pokermodel.SetPokerPoolPoint(tfPokerPoolPoint);

			Transform[] tfPokerHeapNumLayers = data[2] as Transform[];
			// Both layer arrays are stored only when the pool anchor at index 1 is present, and
			// they are not checked for null themselves.
			if (null != tfPokerPoolPoint)
				pokermodel.SetPokerHeapNumLayers(tfPokerHeapNumLayers);

			Transform[] tfPokerPoolNumLayers = data[3] as Transform[];
			if (null != tfPokerPoolPoint)
				pokermodel.SetPokerPoolNumLayers(tfPokerPoolNumLayers);

			Transform tfPokerHeapNum = data[4] as Transform;
			if (null != tfPokerHeapNum)
				pokermodel.SetPokerHeapNum(tfPokerHeapNum);
		}
	}
}

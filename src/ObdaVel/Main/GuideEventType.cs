namespace ObdaVel.Main
{
	/// <summary>
	/// Values are explicit and follow no order, so they may be matched against values outside this
	/// file. Do not renumber them.
	/// </summary>
	public enum GuideEventType
	{
		None = 0,

		// 入座指导: 开始游戏 
		//	CMD_FinishedGMEnter  入座标准
		SeatPos = 4,
		//		
		// 准备状态提示: 
		TableState = 17,
		//		
		// 准备阶段，要贴牌;发牌阶段，主动摸牌: 
		// CMD_ResponsDealCards
		GetCard = 6,
		//	
		// 组牌顺序指导:
		// CMD_PlayerDeclare
		Declare = 7,
		//	
		// 组合牌指导:
		// CMD_ClientReqBuildSet
		BuildCard = 8,
		//	
		// 领取奖励指导:
		// CMD_DealBuildSetResult
		GetAward = 9,
		//	
		// 查看他人信息:
		// CMD_OpClickPlayerRank
		OtherPlayerInfo = 10,


		// 丢弃牌指导
		OutCard = 5,
	}
}

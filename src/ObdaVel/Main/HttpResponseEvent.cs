namespace ObdaVel.Main
{
	/// <summary>
	/// IDs below Lua_Used_Begin are C# items, and IDs from 10000 up belong to Lua.
	/// </summary>
	public enum HttpResponseEvent
	{
		// CSharp Used Item
		CSharp_Used_Begin = 0,
		ActivityCenter_List = 1,
		GetActivityAwardData = 2,
		/// <summary>
		/// Has the value 23, the same as UIPanelUIID.PlayerInfo_Other_View. Keep the two in step.
		/// </summary>
		PlayerInfo_Other_View = 23,
		
		// Lua Used Item
		Lua_Used_Begin = 10000,
	}
}

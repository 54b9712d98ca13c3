/*
 * Offline activity events for hiding loading views and for the activity, submit and check-out
 * responses.
 */
namespace ObdaVel.Main
{
	public enum OfflineActivityEvent
	{
		Event_OfflineActivity_Hide_Loading,
		Event_OfflineActivity_Response,
		
		Event_OfflineActivity_Info_Hide_Loading, // 多语言（描述，邮箱等），需要称正在关闭动画后消失
		Event_Submit_OfflineActivityInfo_Response,
		Event_CheckOut_OfflineActivityInfo_Response,
	}
}

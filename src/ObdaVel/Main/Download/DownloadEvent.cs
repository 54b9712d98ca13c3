namespace ObdaVel.Main.Download
{
	/// <summary>
	/// Download event.
	/// </summary>
    public enum DownloadEvent
    {
		/// <summary>
		/// CMD_START begins the flow. Version request, compare, download, unzip and MD5 check
		/// follow in turn.
		/// </summary>
		CMD_START, 					// 开始下载流程
		CMD_DOWNLOAD,				// 处理下载
		CMD_SHOW_DOWNLOADVIEW,		// 显示下载界面
		CMD_SHOW_GOOGLEUPDATEVIEW,	// Google更新版本
		CMD_SHOW_UPDATETIPSVIEW,	// 运营限制,下载弹窗提示
		CMD_SET_DOWNLOADVIEW_CANCEL_STATE, //设置下载界面的CANCEL状态
		CMD_UNZIP_RESOURCE,				// 处理解压

		EVENT_HIDE_DOWNLOADVIEW,		// 关闭下载界面
		/// <summary>
		/// Downloads are paused and continued, for example when the connection moves from Wi-Fi to
		/// mobile data.
		/// </summary>
		EVENT_PAUSE_DOWNLOAD,			// 暂停下载
		EVENT_CONTINUTE_DOWNLOAD,		// 继续下载

		EVENT_HIDE_UPDATETIPSVIEW,		// 关闭下载提示
		EVENT_DOWNLOAD_TO_LOGIN,		// 跳转Login界面
		EVENT_MOVENXT_DOWNLOAD,			// 处理下一个下载任务
		EVENT_DOWNLOAD_FINISH,			// 下载完成
		EVENT_COMPARE_RESOURCE,			// 对比资源
		EVENT_REQUEST_SERVICE_VERSION,  // 请求服务器资源版本
		EVENT_RESOURCE_DOWNLOAD,		// 下载资源
		EVENT_VERSION_RESPONSE,			// 请求服务器版本回应
		EVENT_UNZIP_RESOURCE_FINISH,	// 资源解压结束
		/// <summary>
		/// An MD5 mismatch raises this event. It can lead to EVENT_RETRY.
		/// </summary>
		EVENT_MD5_EXCEPTION,			// MD5异常
		EVENT_MD5_UNZIP_CHECK,			// MD5解压缩校验
		EVENT_WIFI_TO_DATA,				// Wifi状态转换到流量
		EVENT_NET_EXCEPTION,			// 网络异常
		EVENT_RETRY,					// retry
		/// <summary>
		/// Saving the update info comes last, so an interrupted update is not recorded as done.
		/// </summary>
		EVENT_SAVE_UPDATE_INFO,			// 保存更新信息

    }
}

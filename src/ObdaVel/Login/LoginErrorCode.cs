namespace ObdaVel.Login
{
	public enum LoginErrorCode
	{
		/// <summary>
		/// Zero is success. Every other value is a failure.
		/// </summary>
		SUCCESS											=     0,

		// 登陆控制模块
		LOGIN_FORCE_STOPPED_ERRORCODE					=  	10,		
		LOGIN_TIME_OUT_ERRORCODE						=     11,		// 登陆流程超时
		LOGIN_INVALID_PARAMETER_ERRORCODE			    =	  12,		// 登陆流程无效的参数(输入，服务器返回)
		LOGIN_INVALID_RESPONSE_ERRORCODE				=	  13,		// 服务器返回登陆信息格式错误
		LOGIN_SERVER_PROCESS_FAILED						=     14,		// 服务器处理错误
		LOGIN_NETWORK_DISCONNECT_FAILED					=		15,	    // 网络出错
		/// <summary>
		/// By the time this code is reported, the backup-domain request has already been issued.
		/// </summary>
		LOGIN_DOMAIN_FAILED								=	  16,		// 域名解析错误，已经通过备用域名重新申请

		// 游戏CFG表解析模块
		LOGIN_INIT_GAME_CFG_ERRORCODE					=     21,		//串解析GameCFG
		
		// 登陆获奖信息解析模块
		LOGIN_INIT_AWARD_INFO_ERRORCODE					=	  22,

		// FB登陆
		LOGIN_SERVER_MAINTAIN_ERRORCODE					=     31,		// FB快速登陆，服务器维护的错误码
		/// <summary>
		/// The 3x codes come from the server during FB or visitor login.
		/// </summary>
		LOGIN_ACCOUNT_FORBIDDEN_ERRORCODE				=     32,		// FB快速登陆，账号被禁止的错误码  
		LOGIN_HAS_NEW_VERSION							=	  33,		// FB登陆发现有新版本，引导下载安装新版本
		/// <summary>
		/// These two codes map to LoginForbiddenCode.FbFailedNeedTryVisitor and
		/// LoginForbiddenCode.VisitorFailedNeedTryFb.
		/// </summary>
		LOGIN_FB_LOGIN_FAILED_NEED_TRY_VISITOR			=     34,		// FB登陆失败，但需要尝试游客登陆
		LOGIN_VISITOR_LOGIN_FAILED_NEED_TRY_FB			=     35,		// 游客登陆失败，需要尝试FB登陆


		// FB接口，服务器操作错误码 
		FB_INIT_FAILED									=     101,		// FB 初始化失败
		LOGIN_FB_CANCEL									=	  102,		// 用户FB取消登陆操作
		GET_FB_AUTHORITY_FAIL							=	  103,		// 获取FB授权失败
		GET_FB_AUTHORITY_TIME_OUT						=	  104,		// FB授权时候用户长时间未响应，导致超时操作
		LOGIN_INVALID_FB_LOGIN_RESULT					=	  105,		// FB登陆返回错误的返回值
		/// <summary>
		/// 100 + 6 gives 106, which continues the run after 105. The existing game already uses
		/// this number, so do not change it.
		/// </summary>
		LOGIN_FB_FAIL									= 	  100 + 6,	// 获取FB账号授权失败，服务器返回FB账户登陆失败	// 游戏现有的错误码
		GET_FB_USERINFO_FAIL							=	  100 + 7,	// 获取FB账户信息失败，服务器返回FB账户登陆失败	// 游戏现有的错误码
		DECODE_FB_INFO_FAIL								=	  100 + 8,	// 请求Fb信息解析失败 // 游戏现有的错误码

		//HTTP 层的错误码，这里定义130开始，最后直接置换到app_err
		HTTP_REQUEST_ERR								=		131,
		
		// 服务器返回错误码, 直接转换成app_ERR
		SERVER_REQUEST_ERROR							=		151,
	}
}

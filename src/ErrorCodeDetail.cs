/*
 * Maps numeric error codes to localized message text through a singleton created on first use. The
 * getter builds the instance and calls Init, which reads each message from Language once and
 * stores it. GetString looks a code up and falls back to the LoginError text, and
 * GetStringWithCode adds the number so codes sharing one message can still be told apart.
 */
using System.Collections.Generic;
using ObdaVel.Utils;

public class ErrorCodeDetail
{
	//私有变量
	private static ErrorCodeDetail _instance = null;

	//公有函数
	public static ErrorCodeDetail Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ErrorCodeDetail();
				// Init is called only here; a second call on the same instance would throw,
				// because Dictionary.Add rejects keys already present.
				_instance.Init();
			}
			return _instance;
		}
	}
	//私有变量
	private Dictionary<int, string> dicErrorCode = new Dictionary<int, string>();

	//构造函数
	public ErrorCodeDetail()
	{
	}
	//公有函数
	public string GetString(int code)
	{
		string desc = string.Empty;
		// Codes missing from the table, such as 999, get the same LoginError text as codes 13 and
		// 14.
		if(dicErrorCode.TryGetValue(code, out desc))
		{
			return desc;
		}
		else
		{
            return Language.Instance.getStringWithKey("ErrorCode.LoginError");
		}
    }
	public string GetStringWithCode(int code)
	{
		string desc = GetString(code);
		// For code 11, passes the LoginTimeOut text, the ", error code: " separator and "11" to
		// GetPathString.
		desc = StringBuilderHelper.GetPathString(desc, ", error code: ", code.ToString());
        return desc;
	}
	public void Init()
	{
        // Texts are fetched here once, so the table keeps whatever Language returned at Init. Many
        // codes share one key, such as 13, 14, 21, 22, 145 and 151 on LoginError.
        dicErrorCode.Add(10, Language.Instance.getStringWithKey ("ErrorCode.ConnectCancled"));
        dicErrorCode.Add(11, Language.Instance.getStringWithKey ("ErrorCode.LoginTimeOut"));
        dicErrorCode.Add(12, Language.Instance.getStringWithKey ("ErrorCode.LoginParaError"));
        dicErrorCode.Add(13, Language.Instance.getStringWithKey ("ErrorCode.LoginError"));
        dicErrorCode.Add(14, Language.Instance.getStringWithKey ("ErrorCode.LoginError"));
        dicErrorCode.Add(21, Language.Instance.getStringWithKey ("ErrorCode.LoginError"));
        dicErrorCode.Add (22, Language.Instance.getStringWithKey("ErrorCode.LoginError"));
        dicErrorCode.Add(31, Language.Instance.getStringWithKey ("ErrorCode.SafeguardService"));
        dicErrorCode.Add (32, Language.Instance.getStringWithKey("ErrorCode.AccountForbid"));
        dicErrorCode.Add (33, Language.Instance.getStringWithKey("ErrorCode.NeedUpdateVersion"));

        // The 101 to 108 range reuses three keys, FbLoginFailed, GetFbUserRootFailed and
        // GetFbUserInfoFailed, plus FbLoginCancled for 102.
        dicErrorCode.Add (101, Language.Instance.getStringWithKey("ErrorCode.FbLoginFailed"));
        dicErrorCode.Add (102, Language.Instance.getStringWithKey("ErrorCode.FbLoginCancled"));
        dicErrorCode.Add (103, Language.Instance.getStringWithKey("ErrorCode.GetFbUserRootFailed"));
        dicErrorCode.Add (104, Language.Instance.getStringWithKey("ErrorCode.GetFbUserRootFailed"));
        dicErrorCode.Add (105, Language.Instance.getStringWithKey("ErrorCode.FbLoginFailed"));
        dicErrorCode.Add (106, Language.Instance.getStringWithKey("ErrorCode.FbLoginFailed"));
        dicErrorCode.Add (107, Language.Instance.getStringWithKey("ErrorCode.GetFbUserInfoFailed"));
        dicErrorCode.Add (108, Language.Instance.getStringWithKey("ErrorCode.GetFbUserInfoFailed"));

		dicErrorCode.Add (131, Language.Instance.getStringWithKey("ErrorCode.LoginError"));
		dicErrorCode.Add (151, Language.Instance.getStringWithKey("ErrorCode.LoginError"));
    }
}

/// <summary>
/// Sends a registration id to the server as a small JSON body through a shared request helper. It
/// logs a null response or a non-success flag, and it swallows any exception thrown while building
/// or issuing the request. A lazily created shared instance is exposed, but the public constructor
/// lets other code create its own.
/// </summary>
public class GoogleGcmHttpService
{
    private static GoogleGcmHttpService _instance = null;
    public GoogleGcmHttpService() { }
    public static GoogleGcmHttpService GetInstance()
    {
        if (null == _instance)
        {
            _instance = new GoogleGcmHttpService();
        }

        return _instance;
    }

    public void RequestSendRegId(string regId)
    {
        try
        {
            // The three fragments form a JSON object with one registration field holding regId.
            string strParam = ObdaVel.Utils.StringBuilderHelper.GetPathString(new string[] { "{\"registration\":\"", regId, "\"}" });

            ObdaVel.Http.HttpClientHelper.Request("messagePush", "Push",
                "saveUserRegs", (ObdaVel.Http.HttpResponseData responseData) =>
                 {
                     if (null == responseData)
                     {
                         Gaple.TFDebugLog.Error(new object[] { "[", this.GetType(), "]: ", "response null" });
                         return;
                     }
                     // Only a flag equal to SUCCESS counts as success; any other value is logged
                     // and otherwise ignored.
                     if (responseData.flag != ObdaVel.Http.HttpRespCode.SUCCESS)
                     {
                         Gaple.TFDebugLog.Error(new object[] { "[", this.GetType(), "]: ", " ret failed" });
                     }
                     return;

                 }, strParam, true, string.Empty);
        }
        catch (System.Exception e)
        {
            Gaple.TFDebugLog.Exception(e);
        }
    }



}

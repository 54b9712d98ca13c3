/// <summary>
/// Starts the crash reporter before the main context is built.
/// </summary>
public static class BuglyInit
{
    private const string BUGLY_APP_ID = "BUGLY_APP_ID_PLACEHOLDER";

    public static void InitBuglySDK()
    {
        BuglyAgent.InitWithAppId(BUGLY_APP_ID);
    }
}

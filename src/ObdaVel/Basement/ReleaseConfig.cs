/*
 * Holds static flags that are read on every logging call, so a change made directly or through
 * SetLogLevel applies to the next call.
 */
using UnityEngine;

namespace ObdaVel.Basement
{
    public class ReleaseConfig
    {
        public static bool G_HotUpdateSwitch = false;
        /// <summary>
        /// The default Assert (1) admits TFDebugLog.Error but not Warning or Info.
        /// </summary>
        public static int G_LogLevel = (int)LogType.Assert;
        public static bool G_LogExceptionSwitch = true;
        public static bool G_LogProfilerSwitch = false;
        public static bool G_LogDebugSwitch = true;
        public static bool G_CompatibleSwitch = false;        //兼容以前不转密文的模式

        /// <summary>
        /// 测试服
        /// </summary>
        public static bool G_TestServerSwitch = false;        //是否是测试服
        /// <summary>
        /// 设置日志打印等级
        /// </summary>
        public static void SetLogLevel(LogType logType)
        {
            G_LogLevel = (int)logType;
        }
    }
}

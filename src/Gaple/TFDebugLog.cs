/*
 * Wraps Unity's Debug logging with gating. Each public method first checks a static level or
 * switch in ReleaseConfig. Only if that check passes does it build the message in a single
 * StringBuilder, with a fixed tag followed by the arguments. Error, Warning and Info compare
 * G_LogLevel against Unity's LogType. Exception, Profiler and DebugLog each read their own boolean
 * switch and ignore the level. Calls that give no length use iStringMaxLength as the builder
 * capacity.
 */
using System;
using System.Text;
using UnityEngine;
using ObdaVel.Basement;

namespace Gaple
{
	/// <summary>
	///  调式打印输出
	///  注意：
	///  理解string与StringBuilder的区别
	///  使用的参数在没有打印输出的情况下，这些参数的运行时开销也会被算进去
	///  因此，大量的使用该函数，并且函数中的参数含有自己创建的产生大量开销的变量，会降低cpu的性能
	///  比如，打印一个临时构造的StringBuilder，当不使用打印输出的时候，这个Builder对内存的开销依然会生效。
	///  ToString(), StringBuilder.ToString()方法都是造成大量堆内存分配 导致Gc垃圾回收的兇手
    ///  string.foramt方法的底层是 StringBuilder，并且对每个参数都执行拆箱操作
	/// </summary>
	public class TFDebugLog 
	{
		#region 内置字符串大小
		/// <summary>
		/// The tag always comes first, so Error("hp=", 5) produces "[ERROR] hp=5".
		/// </summary>
		private const string ErrorTag   = "[ERROR] ";
		private const string InfoTag    = "[INFO] ";
		private const string FlowTag    = "[FLOW] ";
		private const string WarningTag = "[WARNING] ";
		private const string ProfilerTag = "[Profiler] ";
		private const string DebugTag = "[DEBUG] ";
        //256 是StringBuilder初始化的内部字符的数量，这是根据平均字符串长度算的，基本上是取一个大概经验值,默认大小是 16
        public static int iStringMaxLength = 256;
		#endregion

		/// <summary>
		/// 
		/// Build Message by StringBuilder
		/// https://forum.unity.com/threads/debug-log-garbage-collection-allocations-bug.492130/
		/// </summary>
		private static StringBuilder AppendToStringBuilder(int szie, string level, params System.Object[] args)
		{
			//256 is probably too long.. considering a str length of max 60 chars
			StringBuilder strBuilder = new StringBuilder(szie);
			
			strBuilder.Append(level);
			// Arguments are appended back to back with no separator, a null element adds nothing,
			// and an empty array leaves only the tag.
			for (int i=0; i< args.Length; i++)
			{
				//Potentially unboxes every object
				strBuilder.Append(args[i]);
			}
			
			// The builder itself is handed to Debug as the message object, and Unity converts it
			// to text.
			return strBuilder;
		} 

		/// <summary>
		/// 错误级别的log
		/// </summary>
		public static void Error(int iStringLength, params System.Object[] args) 
		{
            // Unity numbers Error 0, Assert 1, Warning 2 and Log 3, so the default level Assert
            // (1) lets Error through but blocks Warning and Info.
            if (ReleaseConfig.G_LogLevel >= (int)LogType.Error)
                Debug.LogError(AppendToStringBuilder(iStringLength, ErrorTag, args));
        }

		/// <summary>
		/// A call whose first argument is an int binds to the capacity overload instead, so that
		/// int sizes the builder and is not printed.
		/// </summary>
		public static void Error(params System.Object[] args)
		{
			Error(iStringMaxLength, args);
		}

		/// <summary>
		/// 警告级别的log
		/// </summary>
		public static void Warning(params System.Object[] strContent)
		{
            if (ReleaseConfig.G_LogLevel >= (int)LogType.Warning)
			    Debug.LogWarning(AppendToStringBuilder(iStringMaxLength, WarningTag, strContent));  
		}

		/// <summary>
		/// 信息级别的log
		/// </summary>
		public static void Info(int iStringLength, params System.Object[] args)
		{
            if (ReleaseConfig.G_LogLevel >= (int)LogType.Log)
                Debug.Log(AppendToStringBuilder(iStringLength, InfoTag, args));  
		}

		public static void Info(params System.Object[] args)
		{
			Info(iStringMaxLength, args);
		}

        /// <summary>
        /// 打印异常
        /// </summary>
        public static void Exception(Exception ex)
        {
            if (ReleaseConfig.G_LogExceptionSwitch)
                Debug.LogException(ex);
        }

        /// <summary>
        /// 性能分析日志
        /// </summary>
        public static void Profiler(int iStringLength, params System.Object[] args)
        {
            if (ReleaseConfig.G_LogProfilerSwitch)
                Debug.Log(AppendToStringBuilder(iStringLength, ProfilerTag, args));
        }

        public static void Profiler(params System.Object[] args)
        {
            Profiler(iStringMaxLength, args);
        }


        /// <summary>
        /// 日志打印开关
        /// 一般用于Debug构建和本地跑codding的情景下，便于程序员分析特定问题，用后即删
        /// 该类必须是个无副作用易读类的日志
        /// </summary>
        public static void DebugLog(int iStringLength, params System.Object[] args)
        {
            // This switch is independent of G_LogLevel, so with the defaults DebugLog prints even
            // though Info is filtered out.
            if (ReleaseConfig.G_LogDebugSwitch)
                Debug.Log(AppendToStringBuilder(iStringLength, DebugTag, args));
        }

        public static void DebugLog(params System.Object[] args)
        {
            DebugLog(iStringMaxLength, args);
        }
    }
}

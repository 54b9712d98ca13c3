/*
 * Static helpers that read stack-frame details (file name, method name, line number) from a
 * StackFrame built with file info. A separate helper maps a numeric table seat to a
 * player-position label.
 */
using UnityEngine;
using System.Diagnostics;
using System.Reflection;

namespace Gaple.Table
{
    public class PublicDebug
    {
        public PublicDebug()
        {
        }
        public static string FileName()
        {
            // File and line data need debug symbols; without them GetFileName gives null and
            // GetFileLineNumber gives 0.
            StackTrace lStackTrace = new StackTrace(new StackFrame(true));
            StackFrame lStackFrame = lStackTrace.GetFrame(0);

            return lStackFrame.GetFileName();
        }
        public static string FuncName()
        {
            StackTrace lStackTrace = new StackTrace(new StackFrame(true));
            StackFrame lStackFrame = lStackTrace.GetFrame(0);

            return lStackFrame.GetMethod().Name;
        }
        public static int Line()
        {
            StackTrace lStackTrace = new StackTrace(new StackFrame(true));
            StackFrame lStackFrame = lStackTrace.GetFrame(0);

            return lStackFrame.GetFileLineNumber();
        }

        public static string GetNameByPosid(int posid)
        {
            // Seats run 0 to 3 around the table. Any other value falls back to the bottom seat, so
            // posid 4 or -1 both yield "BottomPlayer".
            switch (posid)
            {
                case 0:
                    return "BottomPlayer";
                case 1:
                    return "LeftPlayer";
                case 2:
                    return "TopPlayer";
                case 3:
                    return "RightPlayer";
                default:
                    return "BottomPlayer";
            }
        }

    }
}

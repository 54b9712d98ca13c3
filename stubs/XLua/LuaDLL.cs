// Stand-in for xLua's native library entry points (XLua.LuaDLL, not available here): the C modules cannot load under MoonSharp.
using System;

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);

    public static class Lua
    {
        public static int LoadRapidJson(IntPtr L) => throw new NotSupportedException("the native rapidjson module is not in this build");
        public static int LoadLpeg(IntPtr L) => throw new NotSupportedException("the native lpeg module is not in this build");
        public static int LoadProtobufC(IntPtr L) => throw new NotSupportedException("the native protobuf.c module is not in this build");
    }
}

// Stand-in for xLua (XLua, not available here): the code-generation attributes. MoonSharp reaches C# by reflection, so they only mark.
using System;

namespace XLua
{
    public enum GenFlag { No = 0 }

    public enum HotfixFlag { Stateless = 0 }

    /// <summary>Marks delegate types that Lua functions are handed out as.</summary>
    [AttributeUsage(AttributeTargets.Delegate | AttributeTargets.Interface)]
    public class CSharpCallLuaAttribute : Attribute { }

    /// <summary>Marks types (or a property listing types) that Lua calls.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { }
    }

    /// <summary>Marks types whose methods a Lua patch may replace.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class HotfixAttribute : Attribute
    {
        public HotfixAttribute(HotfixFlag flag) { }
    }
}

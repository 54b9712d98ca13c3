/*
 * Exposes Unity's WaitForSeconds and WWW to Lua through xLua's LuaCallCSharp list, so scripts can
 * use them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineConfig
{
    [XLua.LuaCallCSharp]
    public static List<Type> LuaCallCSharp
    {
        get
        {
            return new List<Type>()
            {
                typeof(WaitForSeconds),
                typeof(WWW),
            };
        }
    }
}

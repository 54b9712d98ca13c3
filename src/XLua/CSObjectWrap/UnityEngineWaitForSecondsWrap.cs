/*
 * Exposes the WaitForSeconds constructor to Lua. __Register finds the translator for the Lua
 * state, registers an object table with no members, and registers a class table whose call goes to
 * __CreateInstance.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
    public class UnityEngineWaitForSecondsWrap 
    {
		private static LuaDLL.lua_CSFunction bkd = null;
		
		public UnityEngineWaitForSecondsWrap()
        {
        }
		
        public  static void __Register(IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			Utils.BeginObjectRegister(typeof(UnityEngine.WaitForSeconds), L, translator, 0, 0, 0, 0, -1);
			Utils.EndObjectRegister(typeof(UnityEngine.WaitForSeconds), L, translator, null, null, null, null, null);
			// The class table is passed at stack index 1, so a Lua call such as
			// WaitForSeconds(0.5) gives a stack top of 2.
			Utils.BeginClassRegister(typeof(UnityEngine.WaitForSeconds), L, __CreateInstance, 1, 0, 0);
			Utils.EndClassRegister(typeof(UnityEngine.WaitForSeconds), L, translator);
        }
		
		[MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(IntPtr L)
        {
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Any other argument count, or a non-number second value such as
                // WaitForSeconds("1"), falls through to the invalid-arguments error.
                if(LuaDLL.Lua.lua_gettop(L) == 2 && LuaDLL.Lua.lua_type(L, 2) == LuaTypes.LUA_TNUMBER) 
				{
					// The Lua number arrives as a double and is narrowed to float.
					float _seconds = (float)LuaDLL.Lua.lua_tonumber(L, 2);
					
					UnityEngine.WaitForSeconds gen_ret = new UnityEngine.WaitForSeconds(_seconds);
					translator.Push(L, gen_ret);
                    return 1;
                }
				
			} 
			catch(Exception gen_e) 
			{
				// luaL_error raises a Lua error carrying the exception text instead of returning
				// normally.
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to UnityEngine.WaitForSeconds constructor!");
        }
    }
}

#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
#endif

using System;
using XLua;


namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class Coroutine_RunnerWrap 
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Coroutine_Runner);
			
			Utils.BeginObjectRegister(type, L, translator, 0, 2, 0, 0);
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "YieldAndCallback", _m_YieldAndCallback);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "StopAllCoroutine", _m_StopAllCoroutine);
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
			
			Utils.EndClassRegister(type, L, translator);
        }
        
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
			
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    Coroutine_Runner __cl_gen_ret = new Coroutine_Runner();
                    translator.Push(L, __cl_gen_ret);
                    return 1;
                }
                
            }
            catch(Exception __gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            
            return LuaAPI.luaL_error(L, "invalid arguments to Coroutine_Runner constructor!");
            
        }
        
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_YieldAndCallback(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Coroutine_Runner __cl_gen_to_be_invoked = (Coroutine_Runner)translator.FastGetCSObj(L, 1);
                
                
                
                {
                    object _yieldInstruction = translator.GetObject(L, 2, typeof(object));
                    System.Action _cb = translator.GetDelegate<System.Action>(L, 3);
                    
                    __cl_gen_to_be_invoked.YieldAndCallback( _yieldInstruction, _cb );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception __gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            
        }
        
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_StopAllCoroutine(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                Coroutine_Runner __cl_gen_to_be_invoked = (Coroutine_Runner)translator.FastGetCSObj(L, 1);
                
                
                
                {
                    
                    __cl_gen_to_be_invoked.StopAllCoroutine(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception __gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            
        }
    }
}

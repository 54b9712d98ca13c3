// Stand-in for xLua (XLua, not available here): a Lua environment handed on to the pure-C# MoonSharp interpreter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Loaders;

namespace XLua
{
    /// <summary>
    /// One Lua state. C# objects reach Lua as userdata (their public members by reflection), Lua tables come back as
    /// LuaTable, Lua functions as the delegate type asked for. print goes to Debug.Log; require asks the loaders.
    /// </summary>
    public class LuaEnv
    {
        public delegate byte[] CustomLoader(ref string filepath);

        internal readonly Script script;
        readonly List<CustomLoader> loaders = new List<CustomLoader>();
        readonly HashSet<string> buildins = new HashSet<string>();
        readonly DynValue indexFn, newIndexFn;

        public LuaTable Global { get; }

        public LuaEnv()
        {
            UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
            script = new Script(CoreModules.Preset_Complete);
            script.Options.DebugPrint = s => UnityEngine.Debug.Log("LUA: " + s);
            script.Options.ScriptLoader = new Loader(this);
            // indexing through Lua itself, so __index/__newindex metamethods apply as in xLua
            indexFn = script.LoadString("local t, k = ... return t[k]", null, "index");
            newIndexFn = script.LoadString("local t, k, v = ... t[k] = v", null, "newindex");
            // Lua's collectgarbage: "count" answers the heap in KB (MoonSharp answers nil), the rest collect
            script.Globals["collectgarbage"] = DynValue.NewCallback((ctx, args) =>
            {
                string opt = args.Count > 0 && args[0].Type == DataType.String ? args[0].String : "collect";
                if (opt == "count") return DynValue.NewNumber(System.GC.GetTotalMemory(false) / 1024.0);
                System.GC.Collect();
                return DynValue.NewNumber(0);
            });
            Global = new LuaTable(this, script.Globals);
        }

        /// <summary>Runs a chunk; its return values (null when it returns none).</summary>
        public object[] DoString(string chunk)
        {
            DynValue r = script.DoString(chunk, null, "chunk");
            DynValue[] values = r.Type == DataType.Tuple ? r.Tuple : r.IsVoid() ? new DynValue[0] : new[] { r };
            return values.Length == 0 ? null : values.Select(v => FromLua(v, typeof(object))).ToArray();
        }

        /// <summary>A loader asked (in the order added) for the text of each required module.</summary>
        public void AddLoader(CustomLoader loader) => loaders.Add(loader);

        /// <summary>Names a native built-in module (rapidjson, lpeg, protobuf.c). They are C libraries that MoonSharp
        /// cannot load, so requiring one raises a Lua error saying so.</summary>
        public void AddBuildin(string name, LuaDLL.lua_CSFunction initer) => buildins.Add(name);

        /// <summary>Per-frame housekeeping. Lua values here are .NET objects, so there are no references to release.</summary>
        public void Tick() { }

        public void GC() => System.GC.Collect();

        public void FullGc() => System.GC.Collect();


        internal DynValue Index(Table t, DynValue key) => script.Call(indexFn, DynValue.NewTable(t), key);

        internal void NewIndex(Table t, DynValue key, DynValue value) => script.Call(newIndexFn, DynValue.NewTable(t), key, value);

        internal DynValue ToLua(object o)
        {
            if (o == null) return DynValue.Nil;
            if (o is LuaTable lt) return DynValue.NewTable(lt.table);
            if (o is DynValue dv) return dv;
            return DynValue.FromObject(script, o);
        }

        internal object FromLua(DynValue v, Type type)
        {
            if (v == null || v.IsNil()) return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            if (v.Type == DataType.Tuple) return FromLua(v.Tuple.Length > 0 ? v.Tuple[0] : DynValue.Nil, type);
            if (v.Type == DataType.Table && (type == typeof(LuaTable) || type == typeof(object))) return new LuaTable(this, v.Table);
            if (typeof(Delegate).IsAssignableFrom(type) && (v.Type == DataType.Function || v.Type == DataType.ClrFunction))
                return MakeDelegate(type, v);
            if (type == typeof(string) && v.Type == DataType.Number) return v.CastToString();
            if (type == typeof(object)) return v.ToObject();
            if (v.Type == DataType.Number && type.IsPrimitive) return Convert.ChangeType(v.Number, type);
            return v.ToObject(type);
        }

        /// <summary>A delegate of the given type that calls the Lua function with its arguments.</summary>
        Delegate MakeDelegate(Type delegateType, DynValue function)
        {
            var invoke = delegateType.GetMethod("Invoke");
            var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var call = new LuaCall(this, function, invoke.ReturnType);
            Expression body = Expression.Call(Expression.Constant(call), typeof(LuaCall).GetMethod(nameof(LuaCall.Call)),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType == typeof(void)) body = Expression.Block(typeof(void), body);
            else body = Expression.Convert(body, invoke.ReturnType);
            return Expression.Lambda(delegateType, body, ps).Compile();
        }

        sealed class LuaCall
        {
            readonly LuaEnv env; readonly DynValue function; readonly Type returnType;
            public LuaCall(LuaEnv env, DynValue function, Type returnType) { this.env = env; this.function = function; this.returnType = returnType; }

            public object Call(object[] args)
            {
                DynValue r = env.script.Call(function, args.Select(env.ToLua).ToArray());
                if (returnType == typeof(void)) return null;
                if (returnType == typeof(object[]))
                {
                    DynValue[] values = r.Type == DataType.Tuple ? r.Tuple : r.IsVoid() ? new DynValue[0] : new[] { r };
                    return values.Select(v => env.FromLua(v, typeof(object))).ToArray();
                }
                return env.FromLua(r, returnType);
            }
        }

        /// <summary>require: each loader in turn gets the module name and may answer its text.</summary>
        sealed class Loader : IScriptLoader
        {
            readonly LuaEnv env;
            readonly Dictionary<string, string> found = new Dictionary<string, string>();
            public Loader(LuaEnv env) { this.env = env; }

            public string ResolveModuleName(string modname, Table globalContext)
            {
                foreach (CustomLoader loader in env.loaders)
                {
                    string name = modname;
                    byte[] bytes = loader(ref name);
                    if (bytes == null) continue;
                    string text = Encoding.UTF8.GetString(bytes);
                    if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
                    found[name] = text;
                    return name;
                }
                if (env.buildins.Contains(modname))
                    throw new ScriptRuntimeException("module '" + modname + "' is a native library, not available in this build");
                return null;
            }

            public string ResolveFileName(string filename, Table globalContext) => filename;

            public object LoadFile(string file, Table globalContext)
            {
                if (found.TryGetValue(file, out string text)) { found.Remove(file); return text; }
                throw new ScriptRuntimeException("cannot load '" + file + "'");
            }
        }
    }
}

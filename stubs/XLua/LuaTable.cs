// Stand-in for xLua (XLua, not available here): a Lua table seen from C#, over a MoonSharp table.
using System;
using MoonSharp.Interpreter;

namespace XLua
{
    /// <summary>Reads and writes go through Lua's own indexing (metatables apply); values convert to the C# types asked for.</summary>
    public class LuaTable
    {
        readonly LuaEnv env;
        internal Table table;

        internal LuaTable(LuaEnv env, Table table) { this.env = env; this.table = table; }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            value = (TValue)env.FromLua(env.Index(table, env.ToLua(key)), typeof(TValue));
        }

        public TValue Get<TValue>(string key)
        {
            Get(key, out TValue value);
            return value;
        }

        public void Set<TKey, TValue>(TKey key, TValue value) => env.NewIndex(table, env.ToLua(key), env.ToLua(value));

        /// <summary>The value at a dotted path ("a.b.c"), default when a step is missing.</summary>
        public T GetInPath<T>(string path)
        {
            DynValue v = DynValue.NewTable(table);
            foreach (string part in path.Split('.'))
            {
                if (v.Type != DataType.Table) return (T)env.FromLua(DynValue.Nil, typeof(T));
                v = env.Index(v.Table, DynValue.NewString(part));
            }
            return (T)env.FromLua(v, typeof(T));
        }

        /// <summary>Calls the action for every key/value pair of the table itself.</summary>
        public void ForEach<TKey, TValue>(Action<TKey, TValue> action)
        {
            foreach (TablePair pair in table.Pairs)
                action((TKey)env.FromLua(pair.Key, typeof(TKey)), (TValue)env.FromLua(pair.Value, typeof(TValue)));
        }

        /// <summary>Lua values here are .NET objects that the .NET GC collects, so there is no reference to release.</summary>
        public void Dispose() { }

        public override bool Equals(object obj) => obj is LuaTable other && other.table == table;

        public override int GetHashCode() => table.GetHashCode();
    }
}

/*
 * Generic void callbacks of zero to three arguments, marked so XLua can bind Lua functions to
 * them.
 */
namespace ObdaVel.Utils
{
    [XLua.CSharpCallLua]
    public delegate void Callback();

    [XLua.CSharpCallLua]
    public delegate void Callback<T>(T arg1);

    [XLua.CSharpCallLua]
    public delegate void Callback<T, U>(T arg1, U arg2);

    [XLua.CSharpCallLua]
    public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
}

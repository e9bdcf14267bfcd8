using System;
using LuaInterface;

/// <summary>
/// Makes the C# delegates that Lua functions are passed as (ToLua.CheckDelegate), in the form ToLua
/// generates: one maker per delegate type, each returning a delegate that calls the Lua function.
/// </summary>
public static class DelegateFactory
{
    public static void Init()
    {
        Register();
    }

    public static void Register()
    {
        // XNetwork.Request(url, callback): the callback gets the success flag and the response bytes.
        DelegateTraits.Init(typeof(System.Action<bool, byte[]>), System_Action_bool_bytes);
    }

    public static Delegate System_Action_bool_bytes(LuaFunction func)
    {
        // The bytes reach Lua as a Lua string.
        System.Action<bool, byte[]> d = (success, bytes) => func.Call(success, bytes);
        return d;
    }
}

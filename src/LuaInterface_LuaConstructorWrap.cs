/*
 * Binds LuaConstructor to Lua. Call invokes it on the current stack and returns the count of
 * results it reports, and Destroy releases it.
 */
using System;
using LuaInterface;

public class LuaInterface_LuaConstructorWrap
{
    public static void Register(LuaState L)
    {
        L.BeginClass(typeof(LuaConstructor), typeof(System.Object));
        L.RegFunction("Call", Call);
        L.RegFunction("Destroy", Destroy);
        L.RegFunction("__tostring", ToLua.op_ToString);
        L.EndClass();
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Call(IntPtr L)
    {
        try
        {
            LuaConstructor obj = (LuaConstructor)ToLua.CheckObject(L, 1, typeof(LuaConstructor));           
            // obj.Call pushes its own results and returns their count.
            return obj.Call(L);
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Destroy(IntPtr L)
    {
        try
        {
            // Destroy takes only the object itself; any other argument count is an error.
            ToLua.CheckArgsCount(L, 1);
            LuaConstructor obj = (LuaConstructor)ToLua.CheckObject(L, 1, typeof(LuaConstructor));
            obj.Destroy();
            // ToLua.Destroy runs after the object's own Destroy; nothing is pushed, hence the
            // result count of 0.
            ToLua.Destroy(L);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }
}

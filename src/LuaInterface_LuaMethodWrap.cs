/*
 * Binds LuaMethod to Lua. Call forwards the stack to the method object, and Destroy releases it
 * and returns no values.
 */
using System;
using LuaInterface;

public class LuaInterface_LuaMethodWrap
{
    public static void Register(LuaState L)
    {
        L.BeginClass(typeof(LuaMethod), typeof(System.Object));
        L.RegFunction("Destroy", Destroy);
        L.RegFunction("Call", Call);
        L.RegFunction("__tostring", ToLua.op_ToString);
        L.EndClass();
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Destroy(IntPtr L)
    {
        try
        {
            // Destroy accepts only the object itself; any other argument count is an error.
            ToLua.CheckArgsCount(L, 1);
            LuaMethod obj = (LuaMethod)ToLua.CheckObject(L, 1, typeof(LuaMethod));
            obj.Destroy();
            // ToLua.Destroy follows the object's own Destroy on the same stack.
            ToLua.Destroy(L);
            return 0;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Call(IntPtr L)
    {
        try
        {            
            LuaMethod obj = (LuaMethod)ToLua.CheckObject(L, 1, typeof(LuaMethod));            
            // obj.Call pushes its own results and returns their count.
            return obj.Call(L);
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }
}

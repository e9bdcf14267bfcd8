/*
 * Binds LuaField so Lua can call Get and Set on it, each passing the whole Lua stack to the field
 * object.
 */
using System;
using LuaInterface;

public class LuaInterface_LuaFieldWrap
{
    public static void Register(LuaState L)
    {
        L.BeginClass(typeof(LuaField), typeof(System.Object));
        L.RegFunction("Get", Get);
        L.RegFunction("Set", Set);
        L.RegFunction("__tostring", ToLua.op_ToString);
        L.EndClass();
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Get(IntPtr L)
    {
        try
        {            
            LuaField obj = (LuaField)ToLua.CheckObject(L, 1, typeof(LuaField));            
            // The field reads its arguments from the stack and returns how many values it pushed.
            return obj.Get(L);
        }
        catch (Exception e)
        {
            // Exceptions become Lua errors through toluaL_exception.
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Set(IntPtr L)
    {
        try
        {            
            LuaField obj = (LuaField)ToLua.CheckObject(L, 1, typeof(LuaField));            
            // Argument checking is left to obj.Set, which returns the result count.
            return obj.Set(L);
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }
}

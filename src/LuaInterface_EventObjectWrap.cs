/*
 * Exposes EventObject to Lua so that obj + f and obj - f record a delegate together with an add or
 * remove operation, and tostring prints the object.
 */
using System;
using LuaInterface;

public class LuaInterface_EventObjectWrap
{
    public static void Register(LuaState L)
    {
        L.BeginClass(typeof(EventObject), typeof(System.Object));
        L.RegFunction("__add", op_Addition);
        L.RegFunction("__sub", op_Subtraction);
        L.RegFunction("__tostring", ToLua.op_ToString);
        L.EndClass();
    }

    /// <summary>
    /// MonoPInvokeCallback marks the static method as callable from native Lua code, which
    /// ahead-of-time compiled builds need.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int op_Subtraction(IntPtr L)
    {
        try
        {            
            // Stack slot 1 holds the event object and slot 2 the Lua function, which is converted
            // to a delegate of the event's own type.
            EventObject obj = (EventObject)ToLua.CheckObject(L, 1, typeof(EventObject));
            obj.func = ToLua.CheckDelegate(obj.type, L, 2);
            obj.op = EventOp.Sub;
            // The same object is pushed back as the single result, carrying the recorded func and
            // op.
            ToLua.Push(L, obj);
            return 1;
        }
        catch (Exception e)
        {
            // Any C# exception is turned into a Lua error instead of crossing into native code.
            return LuaDLL.toluaL_exception(L, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int op_Addition(IntPtr L)
    {
        try
        {
            EventObject obj = (EventObject)ToLua.CheckObject(L, 1, typeof(EventObject));
            obj.func = ToLua.CheckDelegate(obj.type, L, 2);
            obj.op = EventOp.Add;
            ToLua.Push(L, obj);
            return 1;
        }
        catch (Exception e)
        {
            return LuaDLL.toluaL_exception(L, e);
        }
    }
}

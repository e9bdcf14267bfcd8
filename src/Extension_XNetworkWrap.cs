/*
 * Exposes the static members of Extension.XNetwork to Lua as a static library named XNetwork.
 * Register installs ten functions and three string properties on a LuaState. Each callback then
 * reads its arguments off the Lua stack, forwards them to the matching XNetwork member, pushes any
 * result back and returns how many values it pushed. Every callback wraps its work in a try block
 * so that argument errors and exceptions from XNetwork reach Lua as errors through
 * toluaL_exception. Register must run on a LuaState before Lua code can index XNetwork.
 */
using UnityEngine;

public class Extension_XNetworkWrap
{
    public static void Register(LuaInterface.LuaState L)
    {
        // BeginStaticLibs opens the XNetwork table, and only the registrations made before
        // EndStaticLibs are placed in it.
        L.BeginStaticLibs("XNetwork");
        L.RegFunction("Request", Request);
        L.RegFunction("EncryptData", EncryptData);
        L.RegFunction("DecryptData", DecryptData);
        L.RegFunction("SetPrivateKey", SetPrivateKey);
        L.RegFunction("SetByteMap", SetByteMap);
        L.RegFunction("EncodeBuffer", EncodeBuffer);
        L.RegFunction("DecodeBuffer", DecodeBuffer);
        L.RegFunction("BytesToString", BytesToString);
        L.RegFunction("SimpleEncode", SimpleEncode);
        L.RegFunction("SimpleDecode", SimpleDecode);
        // RegVar pairs a getter and a setter, so reading or assigning XNetwork.AES_Key in Lua
        // calls get_AES_Key or set_AES_Key instead of touching a stored table field.
        L.RegVar("AES_Key", get_AES_Key, set_AES_Key);
        L.RegVar("AES_Vec", get_AES_Vec, set_AES_Vec);
        L.RegVar("EventKey", get_EventKey, set_EventKey);
        L.EndStaticLibs();
    }

    /// <summary>
    /// The attribute marks the static method as a LuaCSFunction callback that native Lua code can
    /// invoke, which ahead-of-time compiled platforms require.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int Request(System.IntPtr L)
    {
        try
        {
            // The argument count selects the overload. For example, Request(url, callback) gives 2
            // and takes the first branch, while Request(url, form, fn) gives 3 and takes the
            // second.
            int count = LuaInterface.LuaDLL.lua_gettop(L);

            if (count == 2)
            {
                string arg0 = LuaInterface.ToLua.CheckString(L, 1);
                // Slot 2 is converted into an Action<bool, byte[]>, so the Lua function is later
                // called with a success flag and the response bytes.
                System.Action<bool, byte[]> arg1 = (System.Action<bool, byte[]>)LuaInterface.ToLua.CheckDelegate<System.Action<bool, byte[]>>(L, 2);
                Extension.XNetwork.Request(arg0, arg1);
                return 0;
            }
            else if (count == 3)
            {
                string arg0 = LuaInterface.ToLua.CheckString(L, 1);
                // The three-argument form needs a WWWForm userdata at slot 2 and a Lua function at
                // slot 3; any other type raises a Lua error before Request runs.
                UnityEngine.WWWForm arg1 = (UnityEngine.WWWForm)LuaInterface.ToLua.CheckObject<UnityEngine.WWWForm>(L, 2);
                LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
                Extension.XNetwork.Request(arg0, arg1, arg2);
                return 0;
            }

            // Any other count, such as 0, 1 or 4, reaches this line and raises a Lua error that
            // names the method.
            return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XNetwork.Request");
        }
        catch (System.Exception e)
        {
            // Turning the exception into a Lua error keeps it from unwinding through the native
            // Lua frames.
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int EncryptData(System.IntPtr L)
    {
        try
        {
            // CheckArgsCount raises an error unless exactly one argument was passed; CheckString
            // then rejects a value that is not a string.
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            string arg0 = LuaInterface.ToLua.CheckString(L, 1);
            string[] o = Extension.XNetwork.EncryptData(arg0);
            // The whole string array is pushed as a single Lua value, which is why the method
            // returns 1.
            LuaInterface.ToLua.Push(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int DecryptData(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            // The argument is read as a byte array rather than a string, and DecryptData turns it
            // back into text.
            byte[] arg0 = LuaInterface.ToLua.CheckByteBuffer(L, 1);
            string o = Extension.XNetwork.DecryptData(arg0);
            LuaInterface.LuaDLL.lua_pushstring(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int SetPrivateKey(System.IntPtr L)
    {
        try
        {
            // Exactly three string arguments are required, and they are forwarded in their
            // original order.
            LuaInterface.ToLua.CheckArgsCount(L, 3);
            string arg0 = LuaInterface.ToLua.CheckString(L, 1);
            string arg1 = LuaInterface.ToLua.CheckString(L, 2);
            string arg2 = LuaInterface.ToLua.CheckString(L, 3);
            Extension.XNetwork.SetPrivateKey(arg0, arg1, arg2);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int SetByteMap(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 2);
            string arg0 = LuaInterface.ToLua.CheckString(L, 1);
            string arg1 = LuaInterface.ToLua.CheckString(L, 2);
            Extension.XNetwork.SetByteMap(arg0, arg1);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int EncodeBuffer(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 2);
            // The raw bytes are wrapped in a LuaByteBuffer because that is the type
            // XNetwork.EncodeBuffer takes.
            LuaInterface.LuaByteBuffer arg0 = new LuaInterface.LuaByteBuffer(LuaInterface.ToLua.CheckByteBuffer(L, 1));
            // The result comes back through this Lua function rather than on the stack, so the
            // method returns 0.
            LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 2);
            Extension.XNetwork.EncodeBuffer(arg0, arg1);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int DecodeBuffer(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 3);
            LuaInterface.LuaByteBuffer arg0 = new LuaInterface.LuaByteBuffer(LuaInterface.ToLua.CheckByteBuffer(L, 1));
            // luaL_checknumber returns a double, and the cast drops the fractional part toward
            // zero, so 3.9 arrives as 3. Only values from 0 to 255 fit in a byte.
            byte arg1 = (byte)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            // As with EncodeBuffer, the output is delivered through the callback and nothing is
            // pushed.
            LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
            Extension.XNetwork.DecodeBuffer(arg0, arg1, arg2);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int BytesToString(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            // The bytes are wrapped the same way as in EncodeBuffer, and the string result is
            // pushed as one return value.
            LuaInterface.LuaByteBuffer arg0 = new LuaInterface.LuaByteBuffer(LuaInterface.ToLua.CheckByteBuffer(L, 1));
            string o = Extension.XNetwork.BytesToString(arg0);
            LuaInterface.LuaDLL.lua_pushstring(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int SimpleEncode(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            string arg0 = LuaInterface.ToLua.CheckString(L, 1);
            // One string goes in and one string comes out; SimpleDecode below has the same shape.
            string o = Extension.XNetwork.SimpleEncode(arg0);
            LuaInterface.LuaDLL.lua_pushstring(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int SimpleDecode(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            string arg0 = LuaInterface.ToLua.CheckString(L, 1);
            string o = Extension.XNetwork.SimpleDecode(arg0);
            LuaInterface.LuaDLL.lua_pushstring(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_AES_Key(System.IntPtr L)
    {
        try
        {
            // The getter reads the static field on every access, so Lua always sees the current
            // value, including one assigned from C#.
            LuaInterface.LuaDLL.lua_pushstring(L, Extension.XNetwork.AES_Key);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_AES_Vec(System.IntPtr L)
    {
        try
        {
            // Like the other getters, it takes no arguments and pushes exactly one string.
            LuaInterface.LuaDLL.lua_pushstring(L, Extension.XNetwork.AES_Vec);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_EventKey(System.IntPtr L)
    {
        try
        {
            LuaInterface.LuaDLL.lua_pushstring(L, Extension.XNetwork.EventKey);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_AES_Key(System.IntPtr L)
    {
        try
        {
            // For a property assignment the setter receives the table at slot 1 and the new value
            // at slot 2, so the value is read from slot 2. A value that is not a string raises an
            // error before the field is assigned.
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            Extension.XNetwork.AES_Key = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_AES_Vec(System.IntPtr L)
    {
        try
        {
            // It reads slot 2 the same way as set_AES_Key, and the new value is seen by every
            // later get_AES_Vec call.
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            Extension.XNetwork.AES_Vec = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_EventKey(System.IntPtr L)
    {
        try
        {
            // It follows the same slot-2 rule as set_AES_Key, and nothing is pushed, so it returns
            // 0.
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            Extension.XNetwork.EventKey = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }
}

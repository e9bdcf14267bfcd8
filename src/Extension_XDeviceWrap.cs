/// <summary>
/// Publishes device, cache, screen and language queries from Extension.XDevice to Lua as the static
/// table XDevice. Register binds each Lua name to one callback here. Each callback validates the
/// Lua stack, calls the matching XDevice member and pushes its result with the push function for
/// its type: string, integer or boolean. Each callback returns the number of values it pushed, 1
/// for getters and 0 for setters. Failures become Lua errors through toluaL_exception.
/// SetScreenOrientation is the only entry that selects a C# overload by argument count instead of
/// demanding a fixed count.
/// </summary>
public class Extension_XDeviceWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// The strings passed to RegFunction are the names Lua scripts call, for example
		// XDevice.GetCache, and can differ from the C# method names. The registrations must stay
		// between BeginStaticLibs and EndStaticLibs.
		L.BeginStaticLibs("XDevice");
		L.RegFunction("GetUUID", GetUUID);
		L.RegFunction("GetUDID", GetUDID);
		L.RegFunction("GetIMSI", GetIMSI);
		L.RegFunction("SetCache", SetCache);
		L.RegFunction("GetCache", GetCache);
		L.RegFunction("DeleteKey", DeleteKey);
		L.RegFunction("GetDeviceName", GetDeviceName);
		L.RegFunction("GetOSVersion", GetOSVersion);
		L.RegFunction("GetPushToken", GetPushToken);
		L.RegFunction("GetScreenWidth", GetScreenWidth);
		L.RegFunction("GetScreenHeight", GetScreenHeight);
		L.RegFunction("GetNativeWidth", GetNativeWidth);
		L.RegFunction("GetNativeHeight", GetNativeHeight);
		L.RegFunction("GetNetworkType", GetNetworkType);
		L.RegFunction("GetLanguageName", GetLanguageName);
		L.RegFunction("GetLanguageCode", GetLanguageCode);
		L.RegFunction("IsWifi", IsWifi);
		L.RegFunction("SetScreenOrientation", SetScreenOrientation);
		L.RegFunction("GetScreenOrientation", GetScreenOrientation);
		L.EndStaticLibs();
	}

	/// <summary>
	/// The callback attribute lets native Lua code invoke this static method on ahead-of-time
	/// compiled runtimes. Every callback in this class carries it for that reason.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetUUID(System.IntPtr L)
	{
		try
		{
			// Getters take no arguments, so XDevice.GetUUID(1) raises a Lua error here instead of
			// silently ignoring the extra value.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.String o = Extension.XDevice.GetUUID();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			// Returning 1 tells Lua that exactly one value, the pushed string, is the call's
			// result.
			return 1;
		}
		catch (System.Exception e)
		{
			// toluaL_exception converts the C# exception into a Lua error, and its return value
			// becomes this function's result.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetUDID(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.String o = Extension.XDevice.GetUDID();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetIMSI(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.String o = Extension.XDevice.GetIMSI();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetCache(System.IntPtr L)
	{
		try
		{
			// Two string arguments are required, in key then value order: XDevice.SetCache("k",
			// "v") calls SetCache with "k" and "v".
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
			// CheckString validates each position separately, so a non-string in either slot fails
			// before SetCache runs.
			System.String arg1 = LuaInterface.ToLua.CheckString(L, 2);
			Extension.XDevice.SetCache(arg0, arg1);
			// Nothing is pushed back, so the Lua call yields no values.
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetCache(System.IntPtr L)
	{
		try
		{
			// GetCache takes the same key string that SetCache received as its first argument and
			// pushes back whatever XDevice returns for it.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
			System.String o = Extension.XDevice.GetCache(arg0);
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int DeleteKey(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
			// DeleteKey also takes only the key and returns nothing to Lua.
			Extension.XDevice.DeleteKey(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetDeviceName(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.String o = Extension.XDevice.GetDeviceName();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetOSVersion(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.String o = Extension.XDevice.GetOSVersion();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetPushToken(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.String o = Extension.XDevice.GetPushToken();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetScreenWidth(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			// Dimensions come back as Int32 and are pushed with lua_pushinteger, so Lua receives
			// whole numbers.
			System.Int32 o = Extension.XDevice.GetScreenWidth();
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetScreenHeight(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.Int32 o = Extension.XDevice.GetScreenHeight();
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetNativeWidth(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.Int32 o = Extension.XDevice.GetNativeWidth();
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetNativeHeight(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.Int32 o = Extension.XDevice.GetNativeHeight();
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetNetworkType(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			// The network type is forwarded as the raw integer from XDevice. Lua code must
			// interpret the value itself.
			System.Int32 o = Extension.XDevice.GetNetworkType();
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetLanguageName(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.String o = Extension.XDevice.GetLanguageName();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetLanguageCode(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			System.Int32 o = Extension.XDevice.GetLanguageCode();
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int IsWifi(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			// The boolean is pushed as a Lua boolean, so Lua tests it directly rather than
			// comparing against a number.
			System.Boolean o = Extension.XDevice.IsWifi();
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetScreenOrientation(System.IntPtr L)
	{
		try
		{
			// lua_gettop gives the number of arguments Lua passed, which decides which C# overload
			// to call.
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// With no arguments the parameterless SetScreenOrientation overload runs.
			if (count == 0)
			{
				Extension.XDevice.SetScreenOrientation();
				return 0;
			}
			else if (count == 1)
			{
				// With one argument it must be a boolean. That boolean is passed to the
				// one-parameter overload.
				System.Boolean arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 1);
				Extension.XDevice.SetScreenOrientation(arg0);
				return 0;
			}
			// Two or more arguments match no overload and raise a Lua error naming the method.
			return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XDevice.SetScreenOrientation");
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetScreenOrientation(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			// The current orientation is returned to Lua as a plain integer.
			System.Int32 o = Extension.XDevice.GetScreenOrientation();
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}

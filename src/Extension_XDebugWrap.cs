/// <summary>
/// Exposes three static debug helpers to Lua as the table XDebug. Each callback checks how many
/// arguments Lua passed, forwards them to Extension.XDebug and returns how many results it pushed.
/// </summary>
public class Extension_XDebugWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// The RegFunction calls are only valid between BeginStaticLibs and EndStaticLibs, which is
		// why they sit inside that pair, so Lua sees them as XDebug.Log and the like.
		L.BeginStaticLibs("XDebug");
		L.RegFunction("Log", Log);
		L.RegFunction("LogError", LogError);
		L.RegFunction("Break", Break);
		L.EndStaticLibs();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Log(System.IntPtr L)
	{
		try
		{
			// Exactly one argument is accepted, so XDebug.Log() or XDebug.Log(a, b) raises a Lua
			// error before anything is logged.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
			Extension.XDebug.Log(arg0);
			// Zero tells Lua this function left no return values on the stack.
			return 0;
		}
		catch (System.Exception e)
		{
			// Any exception thrown by the checks or the call is turned into a Lua error by
			// toluaL_exception rather than escaping into native code.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LogError(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 1);
			Extension.XDebug.LogError(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Break(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			Extension.XDebug.Break();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}

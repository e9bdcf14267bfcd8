/// <summary>
/// Exposes MotionArgs to Lua: Register declares the class, a zero-argument New constructor, a
/// tostring, and four fields, each bound to a getter and setter callback. Every callback reads the
/// MotionArgs instance from Lua stack slot 1, and setters read the new value from slot 2. Each
/// callback returns how many values it pushed back to Lua. Any .NET exception is caught and handed
/// to toluaL_exception rather than escaping into native code.
/// </summary>
public class MotionArgsWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// BeginClass opens the class declaration and EndClass closes it, so every RegFunction and
		// RegVar call must come between them.
		L.BeginClass(typeof(MotionArgs), typeof(System.Object), null);
		L.RegFunction("New", _CreateMotionArgs);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("target", get_target, set_target);
		L.RegVar("duration", get_duration, set_duration);
		L.RegVar("delay", get_delay, set_delay);
		L.RegVar("ease", get_ease, set_ease);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateMotionArgs(System.IntPtr L)
	{
		try
		{
			// The count of Lua arguments decides the path: only zero arguments build an object, so
			// a call like MotionArgs.New(1) goes to the throw branch.
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			if (count == 0)
			{
				MotionArgs obj = new MotionArgs();
				LuaInterface.ToLua.PushObject(L, obj);
				// One value, the new object, is left on the stack for Lua.
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: MotionArgs.New");
			}
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_target(System.IntPtr L)
	{
		// Declared before the try so the catch can pass whatever was read, possibly null, along
		// with the field-specific nil message.
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			// If slot 1 holds some other type, this cast throws InvalidCastException, which the
			// catch below reports.
			MotionArgs obj = (MotionArgs)o;
			UnityEngine.Vector3 ret = obj.target;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index target on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_duration(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			MotionArgs obj = (MotionArgs)o;
			float ret = obj.duration;
			// The float is widened to a Lua number, so 0.5f reaches Lua as 0.5.
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index duration on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_delay(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			MotionArgs obj = (MotionArgs)o;
			float ret = obj.delay;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index delay on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_ease(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			MotionArgs obj = (MotionArgs)o;
			int ret = obj.ease;
			// The int is pushed as a Lua integer.
			LuaInterface.LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index ease on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_target(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			MotionArgs obj = (MotionArgs)o;
			// Slot 2 is converted to a Vector3 before assignment.
			UnityEngine.Vector3 arg0 = LuaInterface.ToLua.ToVector3(L, 2);
			obj.target = arg0;
			// Setters push nothing, so they return 0.
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index target on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_duration(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			MotionArgs obj = (MotionArgs)o;
			// luaL_checknumber raises a Lua error when slot 2 is not a number. The value then
			// narrows from double to float.
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.duration = arg0;
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index duration on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_delay(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			MotionArgs obj = (MotionArgs)o;
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.delay = arg0;
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index delay on a nil value");
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_ease(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			MotionArgs obj = (MotionArgs)o;
			// The cast truncates toward zero, so assigning 2.7 from Lua stores 2 and -1.5 stores
			// -1.
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.ease = arg0;
			return 0;
		}
		catch(System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index ease on a nil value");
		}
	}
}

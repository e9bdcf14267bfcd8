/*
 * Exposes the UISliderRange component to Lua scripts through tolua. Register, run once per
 * LuaState, opens a class table based on MonoBehaviour. It binds three methods, the equality and
 * string metamethods, and five fields as getter/setter pairs, then closes the table. Each binding
 * is a static callback that reads its arguments off the Lua stack, calls into the component,
 * pushes any result and returns how many values it left. Any exception is handed to
 * toluaL_exception in the catch and reaches the Lua caller as an error.
 */
using System;
using LuaInterface;

public class UISliderRangeWrap
{
	public static void Register(LuaState L)
	{
		// BeginClass and EndClass must bracket every RegFunction and RegVar call; naming
		// MonoBehaviour as the base lets Lua lookups reach inherited members.
		L.BeginClass(typeof(UISliderRange), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("SetRange", SetRange);
		L.RegFunction("OnValueChanged", OnValueChanged);
		L.RegFunction("GetValue", GetValue);
		// __eq makes == in Lua compare the wrapped components through Lua_Equals rather than the
		// raw userdata.
		L.RegFunction("__eq", Lua_Equals);
		L.RegFunction("__tostring", ToLua.op_ToString);
		// Each RegVar pairs a getter and a setter, so reading or assigning slider.goMax in Lua
		// runs get_goMax or set_goMax.
		L.RegVar("lbValue", get_lbValue, set_lbValue);
		L.RegVar("goMax", get_goMax, set_goMax);
		L.RegVar("transChips", get_transChips, set_transChips);
		L.RegVar("frameName", get_frameName, set_frameName);
		L.RegVar("bPlayingMaxAnima", get_bPlayingMaxAnima, set_bPlayingMaxAnima);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetRange(IntPtr L)
	{
		int result;
		try
		{
			// Five stack slots are required: the slider itself at index 1 (colon-call syntax) plus
			// min, max, value and the callback; any other count raises a Lua error before anything
			// is read.
			ToLua.CheckArgsCount(L, 5);
			UISliderRange uISliderRange = (UISliderRange)ToLua.CheckObject<UISliderRange>(L, 1);
			// Bounds and value are read as 64-bit integers, so a max such as 5000000000, past the
			// int range, reaches SetRange intact.
			long min = LuaDLL.tolua_checkint64(L, 2);
			long max = LuaDLL.tolua_checkint64(L, 3);
			long value = LuaDLL.tolua_checkint64(L, 4);
			// The fifth argument is a Lua function, or nil to clear the callback.
			LuaFunction fun = ToLua.CheckLuaFunction(L, 5);
			uISliderRange.SetRange(min, max, value, fun);
			// Zero tells Lua that this call pushed no return values.
			result = 0;
		}
		catch (Exception e)
		{
			// Any failure, from a wrong argument type to an exception thrown inside SetRange, is
			// turned into a Lua error here, and the returned count satisfies the callback
			// signature.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int OnValueChanged(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			UISliderRange uISliderRange = (UISliderRange)ToLua.CheckObject<UISliderRange>(L, 1);
			uISliderRange.OnValueChanged();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetValue(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			UISliderRange uISliderRange = (UISliderRange)ToLua.CheckObject<UISliderRange>(L, 1);
			long value = uISliderRange.GetValue();
			LuaDLL.tolua_pushint64(L, value);
			// One result: the 64-bit value pushed just above.
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Lua_Equals(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// ToObject rather than CheckObject is used, so either side may be nil; a userdata that
			// is not a UnityEngine.Object fails the cast and becomes a Lua error.
			UnityEngine.Object arg0 = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Unity's overloaded == operator is used, so a destroyed component compares equal to
			// nil.
			bool value = arg0 == arg1;
			LuaDLL.lua_pushboolean(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_lbValue(IntPtr L)
	{
		// obj lives outside the try so that the catch can pass whatever was found at index 1 along
		// with the field-specific message.
		object obj = null;
		int result;
		try
		{
			// The getters use an unchecked cast instead of CheckObject; a nil target throws here
			// and the catch reports it as indexing a nil value.
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			UILabel lbValue = uISliderRange.lbValue;
			ToLua.Push(L, lbValue);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index lbValue on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_goMax(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			UnityEngine.GameObject goMax = uISliderRange.goMax;
			// GameObject is a sealed type, so PushSealed can push it without a runtime type
			// lookup.
			ToLua.PushSealed(L, goMax);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index goMax on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_transChips(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			UnityEngine.Transform[] transChips = uISliderRange.transChips;
			ToLua.Push(L, transChips);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index transChips on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_frameName(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			string frameName = uISliderRange.frameName;
			LuaDLL.lua_pushstring(L, frameName);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index frameName on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_bPlayingMaxAnima(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			bool bPlayingMaxAnima = uISliderRange.bPlayingMaxAnima;
			LuaDLL.lua_pushboolean(L, bPlayingMaxAnima);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index bPlayingMaxAnima on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_lbValue(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			// The new label is type-checked at index 2 before the field is touched, so a wrong
			// type raises an error and leaves lbValue unchanged.
			UILabel lbValue = (UILabel)ToLua.CheckObject<UILabel>(L, 2);
			uISliderRange.lbValue = lbValue;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index lbValue on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_goMax(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			UnityEngine.GameObject goMax = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
			uISliderRange.goMax = goMax;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index goMax on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_transChips(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			// The whole array reference is replaced; the component's previous array is not merged
			// with the new one.
			UnityEngine.Transform[] transChips = ToLua.CheckObjectArray<UnityEngine.Transform>(L, 2);
			uISliderRange.transChips = transChips;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index transChips on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_frameName(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			// CheckString takes a string, a number or nil from Lua.
			string frameName = ToLua.CheckString(L, 2);
			uISliderRange.frameName = frameName;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index frameName on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_bPlayingMaxAnima(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderRange uISliderRange = (UISliderRange)obj;
			// The value must be a Lua boolean; the check raises an error for other types before
			// the field is assigned.
			bool bPlayingMaxAnima = LuaDLL.luaL_checkboolean(L, 2);
			uISliderRange.bPlayingMaxAnima = bPlayingMaxAnima;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index bPlayingMaxAnima on a nil value");
		}
		return result;
	}
}

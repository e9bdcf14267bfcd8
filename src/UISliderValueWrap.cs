/*
 * Exposes the UISliderValue component to Lua through tolua with the same callback pattern as the
 * range slider binding. It registers six methods, the equality and string metamethods, and three
 * fields: one label and two GameObjects. Unlike the range slider, the Lua callback is attached by
 * SetLuaFunCall and detached by ClearLuaFun, separately from SetRange, which takes a numeric
 * reverse argument instead of a function. Every callback returns the count of values it pushed,
 * and any exception is turned into a Lua error in its catch.
 */
using System;
using LuaInterface;

public class UISliderValueWrap
{
	public static void Register(LuaState L)
	{
		// The class must be opened before its members are registered and closed afterwards;
		// MonoBehaviour as the base gives Lua access to inherited members.
		L.BeginClass(typeof(UISliderValue), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("SetLuaFunCall", SetLuaFunCall);
		L.RegFunction("ClearLuaFun", ClearLuaFun);
		L.RegFunction("SetRange", SetRange);
		L.RegFunction("SetValue", SetValue);
		L.RegFunction("GetValue", GetValue);
		L.RegFunction("OnValueChanged", OnValueChanged);
		L.RegFunction("__eq", Lua_Equals);
		L.RegFunction("__tostring", ToLua.op_ToString);
		// Each field is exposed as a getter/setter pair; a read returns the component's current
		// field and a write overwrites it.
		L.RegVar("lbValue", get_lbValue, set_lbValue);
		L.RegVar("goValue", get_goValue, set_goValue);
		L.RegVar("goMax", get_goMax, set_goMax);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetLuaFunCall(IntPtr L)
	{
		int result;
		try
		{
			// Exactly the slider and one Lua function; nil, like ClearLuaFun, drops the callback.
			ToLua.CheckArgsCount(L, 2);
			UISliderValue uISliderValue = (UISliderValue)ToLua.CheckObject<UISliderValue>(L, 1);
			LuaFunction pFunCall = ToLua.CheckLuaFunction(L, 2);
			uISliderValue.SetLuaFunCall(pFunCall);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ClearLuaFun(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Only the slider is passed; the call takes no function argument and simply asks the
			// component to drop its callback.
			UISliderValue uISliderValue = (UISliderValue)ToLua.CheckObject<UISliderValue>(L, 1);
			uISliderValue.ClearLuaFun();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetRange(IntPtr L)
	{
		int result;
		try
		{
			// The slider plus min, max, value and reverse: exactly five stack slots are required,
			// or a Lua error is raised before any read.
			ToLua.CheckArgsCount(L, 5);
			UISliderValue uISliderValue = (UISliderValue)ToLua.CheckObject<UISliderValue>(L, 1);
			long min = LuaDLL.tolua_checkint64(L, 2);
			long max = LuaDLL.tolua_checkint64(L, 3);
			long value = LuaDLL.tolua_checkint64(L, 4);
			// reverse arrives as a Lua number and the cast truncates it toward zero, so 1.9
			// becomes 1 and -0.5 becomes 0.
			int reverse = (int)LuaDLL.luaL_checknumber(L, 5);
			uISliderValue.SetRange(min, max, value, reverse);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetValue(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UISliderValue uISliderValue = (UISliderValue)ToLua.CheckObject<UISliderValue>(L, 1);
			// The new value is read as a 64-bit integer and passed on as read, with no range check
			// in this binding.
			long value = LuaDLL.tolua_checkint64(L, 2);
			uISliderValue.SetValue(value);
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
			UISliderValue uISliderValue = (UISliderValue)ToLua.CheckObject<UISliderValue>(L, 1);
			long value = uISliderValue.GetValue();
			// The long is pushed with tolua's 64-bit support, matching the checkint64 reads used
			// by SetRange and SetValue.
			LuaDLL.tolua_pushint64(L, value);
			result = 1;
		}
		catch (Exception e)
		{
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
			UISliderValue uISliderValue = (UISliderValue)ToLua.CheckObject<UISliderValue>(L, 1);
			uISliderValue.OnValueChanged();
			// OnValueChanged is invoked with no new value, so it acts on whatever state the
			// component already holds.
			result = 0;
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
			UnityEngine.Object arg0 = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Unity's == operator is used, so a destroyed slider compares equal to nil here.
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
		// obj is kept outside the try so the catch can report against the object found at index 1,
		// or null when there was none.
		object obj = null;
		int result;
		try
		{
			// A missing target surfaces through the catch as an index-on-nil error naming the
			// field.
			obj = ToLua.ToObject(L, 1);
			UISliderValue uISliderValue = (UISliderValue)obj;
			UILabel lbValue = uISliderValue.lbValue;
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
	private static int get_goValue(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderValue uISliderValue = (UISliderValue)obj;
			UnityEngine.GameObject goValue = uISliderValue.goValue;
			// GameObject is sealed, so PushSealed can push it without looking up the runtime type.
			ToLua.PushSealed(L, goValue);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index goValue on a nil value");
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
			UISliderValue uISliderValue = (UISliderValue)obj;
			UnityEngine.GameObject goMax = uISliderValue.goMax;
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
	private static int set_lbValue(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderValue uISliderValue = (UISliderValue)obj;
			// The label is checked at index 2 before assignment, so a wrong type fails without
			// altering lbValue.
			UILabel lbValue = (UILabel)ToLua.CheckObject<UILabel>(L, 2);
			uISliderValue.lbValue = lbValue;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index lbValue on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_goValue(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			UISliderValue uISliderValue = (UISliderValue)obj;
			// The type check against GameObject happens before assignment; a failed check leaves
			// goValue as it was.
			UnityEngine.GameObject goValue = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
			uISliderValue.goValue = goValue;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index goValue on a nil value");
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
			UISliderValue uISliderValue = (UISliderValue)obj;
			UnityEngine.GameObject goMax = (UnityEngine.GameObject)ToLua.CheckObject(L, 2, typeof(UnityEngine.GameObject));
			// Only the field reference changes here; this setter does not itself update the
			// slider's display.
			uISliderValue.goMax = goMax;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index goMax on a nil value");
		}
		return result;
	}
}

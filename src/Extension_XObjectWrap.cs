/*
 * Exposes the static helpers of Extension.XObject to Lua as a library named XObject, so scripts
 * can position, show, size, colour and wire UI callbacks on GameObjects. Register has to run
 * against a LuaState before any script calls these names; it opens the library, binds each Lua
 * name to a static callback below, and closes it. Every callback follows one path: check how many
 * arguments are on the Lua stack and what types they have, convert them to C# values, and forward
 * them to the XObject method of the same name. It then pushes any result and returns how many
 * values it pushed. Callbacks backed by several C# overloads pick one from the argument count and
 * the Lua type of the later arguments. Each callback catches C# exceptions and re-raises them as
 * Lua errors.
 */
using System;
using LuaInterface;
using UnityEngine;
using Extension;

/// <summary>
/// Holds no fields or state; Register is the only member reached from C#, and every other member is
/// reached from Lua through the bindings Register installs.
/// </summary>
public class Extension_XObjectWrap {
	/// <summary>
	/// BeginStaticLibs and EndStaticLibs bracket the registrations, so every RegFunction call
	/// belongs between them. Adding a binding takes both a line here and a matching callback below,
	/// because the Lua name string and the method group are written separately.
	/// </summary>
	public static void Register(LuaState L) {
		// The string is the table name scripts use, as in XObject.SetLocalX(go, 1.5), where go is
		// a GameObject held by the script.
		L.BeginStaticLibs("XObject");
		// The first argument is the name Lua sees and is independent of the C# method name;
		// changing the string changes what scripts must call, while the callback stays the same.
		L.RegFunction("SetLocalX", SetLocalX);
		L.RegFunction("SetLocalY", SetLocalY);
		L.RegFunction("SetLocalPosition", SetLocalPosition);
		L.RegFunction("GetLocalPosition", GetLocalPosition);
		L.RegFunction("GetPosition", GetPosition);
		L.RegFunction("SetPosition", SetPosition);
		L.RegFunction("SetLocalRotation", SetLocalRotation);
		L.RegFunction("GetLocalRotation", GetLocalRotation);
		L.RegFunction("SetRotation", SetRotation);
		L.RegFunction("SetScale", SetScale);
		L.RegFunction("GetScale", GetScale);
		L.RegFunction("SetActive", SetActive);
		L.RegFunction("SetVisible", SetVisible);
		L.RegFunction("IsVisible", IsVisible);
		L.RegFunction("LocalToWorld", LocalToWorld);
		L.RegFunction("WorldToLocal", WorldToLocal);
		L.RegFunction("SetToTransform", SetToTransform);
		L.RegFunction("Find", Find);
		L.RegFunction("Peer", Peer);
		L.RegFunction("ChildCount", ChildCount);
		L.RegFunction("SetEnable", SetEnable);
		L.RegFunction("SetButton", SetButton);
		L.RegFunction("AddBoxCollider", AddBoxCollider);
		L.RegFunction("RemoveBoxCollider", RemoveBoxCollider);
		L.RegFunction("SetParent", SetParent);
		L.RegFunction("ResetTransform", ResetTransform);
		L.RegFunction("Copy", Copy);
		L.RegFunction("NewGameObject", NewGameObject);
		L.RegFunction("SetLayer", SetLayer);
		L.RegFunction("SetSiblingIndex", SetSiblingIndex);
		L.RegFunction("GetSiblingIndex", GetSiblingIndex);
		L.RegFunction("SetWidth", SetWidth);
		L.RegFunction("SetHeight", SetHeight);
		L.RegFunction("SetSize", SetSize);
		L.RegFunction("SetSizeByRange", SetSizeByRange);
		L.RegFunction("GetSize", GetSize);
		L.RegFunction("SetDepth", SetDepth);
		L.RegFunction("UpdateChildrenDepth", UpdateChildrenDepth);
		L.RegFunction("GetDepth", GetDepth);
		L.RegFunction("SetAlpha", SetAlpha);
		L.RegFunction("SetColor", SetColor);
		L.RegFunction("SetOutlineColor", SetOutlineColor);
		L.RegFunction("SetWidget", SetWidget);
		L.RegFunction("SetSprite", SetSprite);
		L.RegFunction("TrySetSprite", TrySetSprite);
		L.RegFunction("SetSpriteAtlas", SetSpriteAtlas);
		L.RegFunction("SetSpriteFlip", SetSpriteFlip);
		L.RegFunction("SetSpriteSize", SetSpriteSize);
		L.RegFunction("SetSpriteColor", SetSpriteColor);
		L.RegFunction("GetAtlasSpriteDataList", GetAtlasSpriteDataList);
		L.RegFunction("SetSpriteFill", SetSpriteFill);
		L.RegFunction("LoadTexture", LoadTexture);
		L.RegFunction("MakeUITexturePixelPerfect", MakeUITexturePixelPerfect);
		L.RegFunction("SetLabel", SetLabel);
		L.RegFunction("GetLabel", GetLabel);
		L.RegFunction("SetClampLabel", SetClampLabel);
		L.RegFunction("SetLabelEffectColor", SetLabelEffectColor);
		L.RegFunction("SetGradientColor", SetGradientColor);
		L.RegFunction("SetLabelEffect", SetLabelEffect);
		L.RegFunction("SetLabelColor", SetLabelColor);
		L.RegFunction("SetFontType", SetFontType);
		L.RegFunction("SetFontSize", SetFontSize);
		L.RegFunction("GetLabelPrintSize", GetLabelPrintSize);
		L.RegFunction("SetLabelOverFlowMethod", SetLabelOverFlowMethod);
		L.RegFunction("SetLabelAlignment", SetLabelAlignment);
		L.RegFunction("SetInput", SetInput);
		L.RegFunction("GetInput", GetInput);
		L.RegFunction("SetInputDefault", SetInputDefault);
		L.RegFunction("GetInputDefault", GetInputDefault);
		L.RegFunction("SetInputType", SetInputType);
		L.RegFunction("AddInputSubmit", AddInputSubmit);
		L.RegFunction("RemoveInputSubmit", RemoveInputSubmit);
		L.RegFunction("AddInputChange", AddInputChange);
		L.RegFunction("RemoveInputChange", RemoveInputChange);
		L.RegFunction("SetInputCharacterLimit", SetInputCharacterLimit);
		L.RegFunction("SetInputValidation", SetInputValidation);
		L.RegFunction("AddDragOver", AddDragOver);
		L.RegFunction("AddDragOut", AddDragOut);
		L.RegFunction("AddDrag", AddDrag);
		L.RegFunction("AddPress", AddPress);
		L.RegFunction("AddOnSelect", AddOnSelect);
		L.RegFunction("ClearPress", ClearPress);
		L.RegFunction("SetProgressValue", SetProgressValue);
		L.RegFunction("GetProgressValue", GetProgressValue);
		L.RegFunction("AddProgressChange", AddProgressChange);
		L.RegFunction("RemoveProgressChange", RemoveProgressChange);
		L.RegFunction("SetUISliderSteps", SetUISliderSteps);
		L.RegFunction("UpdateLayout", UpdateLayout);
		L.RegFunction("SetGridCellWidth", SetGridCellWidth);
		L.RegFunction("SetGridCellHeight", SetGridCellHeight);
		L.RegFunction("AddUIWrapUpdateItemEvent", AddUIWrapUpdateItemEvent);
		L.RegFunction("SetUIWrapRangeLimit", SetUIWrapRangeLimit);
		L.RegFunction("SetUIWrapEnable", SetUIWrapEnable);
		L.RegFunction("ResetUIWrapPosition", ResetUIWrapPosition);
		L.RegFunction("PlayScroll", PlayScroll);
		L.RegFunction("ResetScroll", ResetScroll);
		L.RegFunction("ResetScrollToTop", ResetScrollToTop);
		L.RegFunction("ResetScrollToBottom", ResetScrollToBottom);
		L.RegFunction("ResetScrollToPivot", ResetScrollToPivot);
		L.RegFunction("ShouldMoveScrollVertically", ShouldMoveScrollVertically);
		L.RegFunction("IsScrollViewBottomBound", IsScrollViewBottomBound);
		L.RegFunction("AddDragStartedEvent", AddDragStartedEvent);
		L.RegFunction("AddDragFinishedEvent", AddDragFinishedEvent);
		L.RegFunction("AddDragMoveEvent", AddDragMoveEvent);
		L.RegFunction("AddStoppedMovingEvent", AddStoppedMovingEvent);
		L.RegFunction("RemoveStoppedMovingEvent", RemoveStoppedMovingEvent);
		L.RegFunction("SetScroll", SetScroll);
		L.RegFunction("UpdateScrollbars", UpdateScrollbars);
		L.RegFunction("SetDisableDragIfFits", SetDisableDragIfFits);
		L.RegFunction("AddDragOverTopEvent", AddDragOverTopEvent);
		L.RegFunction("SetPanelOffset", SetPanelOffset);
		L.RegFunction("SetPanelClip", SetPanelClip);
		L.RegFunction("GetPanelClipSize", GetPanelClipSize);
		L.RegFunction("GetPanelDepth", GetPanelDepth);
		L.RegFunction("SetPanelDeath", SetPanelDeath);
		// Ends the block opened by BeginStaticLibs; the two calls stay paired around all the
		// RegFunction lines.
		L.EndStaticLibs();
	}

	/// <summary>
	/// Shared shape of every callback: the attribute lets the native Lua runtime call this static
	/// method on ahead-of-time compiled platforms, and the int return is the number of results left
	/// on the Lua stack.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLocalX(IntPtr L) {
		// The try/catch keeps a C# exception from unwinding through the native Lua frames that
		// called in; the catch turns it into a Lua error instead.
		try {
		
			// Exactly two arguments are required, the object and the number; a call with one or
			// three raises a Lua error before any argument is read.
			ToLua.CheckArgsCount(L, 2);
			// Index 1 is the first Lua argument; CheckObject checks it against GameObject and
			// raises a Lua error on a mismatch, so the cast is not the point where a wrong type is
			// caught.
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			// Lua numbers arrive as doubles and the cast narrows them to float, so a value like
			// 0.1 reaches XObject as the nearest float rather than the exact double.
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetLocalX(arg0,arg1);
			// Setters return 0, so the Lua call yields no values.
			return 0;
		}
		catch(Exception e) {
			// The value toluaL_exception returns is passed back as the callback result after it
			// has raised the exception as a Lua error.
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same two-argument number path as SetLocalX, forwarding to XObject.SetLocalY instead.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLocalY(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetLocalY(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two C# overloads share this Lua name; the argument count and the type at index 2 choose
	/// between them.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLocalPosition(IntPtr L) {
		try {
		
			// lua_gettop returns the number of arguments the script passed, since nothing else is
			// on the stack when the callback starts.
			int count = LuaDLL.lua_gettop(L);

			// The GameObject form is tested first, so a second argument that is a GameObject
			// always lands here and the Vector3 test runs only otherwise.
			if(count == 2 && TypeChecker.CheckTypes<GameObject>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				// ToObject reads without checking because CheckTypes has already confirmed the
				// value at index 2.
				GameObject arg1 = (GameObject)ToLua.ToObject(L, 2);
				
				Extension.XObject.SetLocalPosition(arg0,arg1);
				return 0;
			}
			else if(count == 2 && TypeChecker.CheckTypes<Vector3>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				Vector3 arg1 = ToLua.ToVector3(L, 2);
				
				Extension.XObject.SetLocalPosition(arg0,arg1);
				return 0;
			}
			
			
			// Reached when the count is not 2 or argument 2 is neither type, for example a plain
			// number; luaL_throw raises a Lua error carrying this message.
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.SetLocalPosition");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}


	/// <summary>
	/// Getter shape: one argument in and one result out. The ToLua.Push overload is picked at
	/// compile time from the return type of XObject.GetLocalPosition, so changing that return type
	/// changes how the value reaches Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLocalPosition(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			var o = Extension.XObject.GetLocalPosition(arg0);
			ToLua.Push(L, o);
			// Returning 1 tells Lua that one value, the pushed position, is the call's result.
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same one-argument getter shape as GetLocalPosition, forwarding to XObject.GetPosition.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPosition(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			var o = Extension.XObject.GetPosition(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Argument 2 is read with ToVector3 without a separate type test; only the argument count is
	/// checked before the conversion.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetPosition(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			// Unlike the overloaded SetLocalPosition, this accepts only a vector and has no
			// GameObject form.
			Vector3 arg1 = ToLua.ToVector3(L, 2);
			
			Extension.XObject.SetPosition(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two-argument vector setter, like SetPosition, forwarding to XObject.SetLocalRotation.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLocalRotation(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Vector3 arg1 = ToLua.ToVector3(L, 2);
			
			Extension.XObject.SetLocalRotation(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One-argument getter that pushes what XObject.GetLocalRotation returns.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLocalRotation(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			var o = Extension.XObject.GetLocalRotation(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two-argument vector setter forwarding to XObject.SetRotation; no matching getter is
	/// registered under this name family beyond GetLocalRotation.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetRotation(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Vector3 arg1 = ToLua.ToVector3(L, 2);
			
			Extension.XObject.SetRotation(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two-argument vector setter forwarding to XObject.SetScale; the whole vector is passed, not a
	/// single factor.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetScale(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Vector3 arg1 = ToLua.ToVector3(L, 2);
			
			Extension.XObject.SetScale(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One-argument getter pushing what XObject.GetScale returns, the counterpart of SetScale.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetScale(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			var o = Extension.XObject.GetScale(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two arguments: the object and a flag forwarded to XObject.SetActive.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetActive(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			// A checked boolean read, unlike the unchecked lua_toboolean that SetSprite uses only
			// after a type test has passed.
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			
			Extension.XObject.SetActive(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same object-and-flag shape as SetActive, forwarding to XObject.SetVisible.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetVisible(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			
			Extension.XObject.SetVisible(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The bool result goes straight to lua_pushboolean, so the script receives true or false.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsVisible(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			bool o = Extension.XObject.IsVisible(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object then vector, and one converted vector pushed back; WorldToLocal uses the same
	/// argument order.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LocalToWorld(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Vector3 arg1 = ToLua.ToVector3(L, 2);
			
			var o = Extension.XObject.LocalToWorld(arg0,arg1);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Mirror of LocalToWorld, forwarding to XObject.WorldToLocal, with one result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int WorldToLocal(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Vector3 arg1 = ToLua.ToVector3(L, 2);
			
			var o = Extension.XObject.WorldToLocal(arg0,arg1);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Both arguments go through CheckObject, so each must be a GameObject; their order is kept as
	/// passed from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetToTransform(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			GameObject arg1 = (GameObject)ToLua.CheckObject(L, 2, typeof(GameObject));
			
			Extension.XObject.SetToTransform(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two lookup forms chosen by the type of argument 2: a number goes to the int overload and a
	/// string to the string overload. The number test runs first.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Find(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			if(count == 2 && TypeChecker.CheckTypes<int>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				// lua_tonumber yields a double and the int cast truncates toward zero, so 2.7
				// looks up 2 and -0.5 becomes 0.
				int arg1 = (int)LuaDLL.lua_tonumber(L, 2);
				
				var o = Extension.XObject.Find(arg0,arg1);
				// PushSealed pushes the result with GameObject's own Lua type, which fits because
				// GameObject cannot be subclassed.
				ToLua.PushSealed(L, o);
				return 1;
			}
			else if(count == 2 && TypeChecker.CheckTypes<string>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.ToString(L, 2);
				
				var o = Extension.XObject.Find(arg0,arg1);
				ToLua.PushSealed(L, o);
				return 1;
			}
			
			
			// Reached for a count other than 2 or an argument 2 of another type, such as a table
			// or boolean.
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.Find");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and name in, and one GameObject out through PushSealed, as with Find's string form.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Peer(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			// CheckString is the checked read used where no overload test has run; the overload
			// branches use the unchecked ToString after CheckTypes.
			string arg1 = ToLua.CheckString(L, 2);
			
			var o = Extension.XObject.Peer(arg0,arg1);
			ToLua.PushSealed(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Integer results use lua_pushinteger rather than ToLua.Push.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ChildCount(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			int o = Extension.XObject.ChildCount(arg0);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The overload is chosen by count alone, with no type test: two arguments target the object
	/// itself, and three put a string before the flag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetEnable(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			if(count == 2) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
				
				Extension.XObject.SetEnable(arg0,arg1);
				return 0;
			}
			else if(count == 3) {
				// A call such as SetEnable(go, true, "x") takes this branch and is rejected by the
				// checked reads, because index 2 holds a boolean.
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.CheckString(L, 2);
				bool arg2 = LuaDLL.luaL_checkboolean(L, 3);
				
				Extension.XObject.SetEnable(arg0,arg1,arg2);
				return 0;
			}
			
			
			// Reached for any count other than 2 or 3.
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.SetEnable");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two arguments, the object and a flag forwarded to XObject.SetButton.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetButton(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			
			Extension.XObject.SetButton(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The vector in argument 2 is converted with ToVector3 and passed on whole to
	/// XObject.AddBoxCollider.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddBoxCollider(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Vector3 arg1 = ToLua.ToVector3(L, 2);
			
			Extension.XObject.AddBoxCollider(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object; there is nothing to match against, unlike the Remove callbacks that
	/// also take a Lua function.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveBoxCollider(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.RemoveBoxCollider(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Both arguments must be GameObjects and keep their order: the first is the object acted on
	/// and the second is passed as the second parameter of XObject.SetParent.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetParent(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			GameObject arg1 = (GameObject)ToLua.CheckObject(L, 2, typeof(GameObject));
			
			Extension.XObject.SetParent(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One-argument call with no result, forwarding to XObject.ResetTransform.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ResetTransform(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.ResetTransform(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the GameObject that XObject.Copy returns, so the script gets the returned object and
	/// not the one it passed in.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Copy(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			var o = Extension.XObject.Copy(arg0);
			ToLua.PushSealed(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object then string, and one GameObject pushed back through PushSealed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int NewGameObject(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			
			var o = Extension.XObject.NewGameObject(arg0,arg1);
			ToLua.PushSealed(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The layer number is truncated to int, so 5.9 is passed as 5.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLayer(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetLayer(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The index is truncated to int before it is forwarded, so 1.5 becomes 1.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSiblingIndex(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetSiblingIndex(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Unlike the other getters this requires two arguments; the second is converted to int and
	/// passed on, so calling it with only the object raises an argument-count error.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetSiblingIndex(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			int o = Extension.XObject.GetSiblingIndex(arg0,arg1);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number is truncated to int, so 120.8 arrives as 120.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetWidth(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetWidth(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same int truncation as SetWidth, forwarding to XObject.SetHeight.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetHeight(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetHeight(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Three arguments whose order is kept; both numbers are truncated, so 100.9 and 50.2 arrive as
	/// 100 and 50.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSize(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 3);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			int arg2 = (int)LuaDLL.luaL_checknumber(L, 3);
			
			Extension.XObject.SetSize(arg0,arg1,arg2);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes a single int after the object; it is truncated like the other integer arguments.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSizeByRange(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetSizeByRange(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One-argument getter whose result is pushed with the ToLua.Push overload matching
	/// XObject.GetSize's return type.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetSize(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			var o = Extension.XObject.GetSize(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The depth is truncated to int before it is forwarded.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetDepth(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetDepth(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and one int, forwarding to XObject.UpdateChildrenDepth, with no result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UpdateChildrenDepth(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.UpdateChildrenDepth(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the int from XObject.GetDepth with lua_pushinteger.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetDepth(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			int o = Extension.XObject.GetDepth(arg0);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The value is narrowed from double to float before it reaches XObject.SetAlpha.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetAlpha(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetAlpha(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two colour forms: a string at index 2 is tested first, then a Lua Color value; any other
	/// type falls through to the error.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetColor(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			if(count == 2 && TypeChecker.CheckTypes<string>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.ToString(L, 2);
				
				Extension.XObject.SetColor(arg0,arg1);
				return 0;
			}
			else if(count == 2 && TypeChecker.CheckTypes<Color>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				// ToColor reads without checking here because CheckTypes<Color> has already
				// confirmed index 2.
				Color arg1 = ToLua.ToColor(L, 2);
				
				Extension.XObject.SetColor(arg0,arg1);
				return 0;
			}
			
			
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.SetColor");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same string-or-Color choice as SetColor, forwarding to XObject.SetOutlineColor.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetOutlineColor(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			if(count == 2 && TypeChecker.CheckTypes<string>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.ToString(L, 2);
				
				Extension.XObject.SetOutlineColor(arg0,arg1);
				return 0;
			}
			else if(count == 2 && TypeChecker.CheckTypes<Color>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				Color arg1 = ToLua.ToColor(L, 2);
				
				Extension.XObject.SetOutlineColor(arg0,arg1);
				return 0;
			}
			
			
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.SetOutlineColor");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and checked flag forwarded to XObject.SetWidget.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetWidget(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			
			Extension.XObject.SetWidget(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Four forms chosen by count and by the type at index 3. The order matters: with three
	/// arguments the bool test runs before the string test.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSprite(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			// Any two-argument call comes here; the checked read raises a Lua error if index 2 is
			// not a string.
			if(count == 2) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.CheckString(L, 2);
				
				Extension.XObject.SetSprite(arg0,arg1);
				return 0;
			}
			else if(count == 3 && TypeChecker.CheckTypes<bool>(L, 3)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.CheckString(L, 2);
				// lua_toboolean is enough here because CheckTypes<bool> has already confirmed
				// index 3.
				bool arg2= LuaDLL.lua_toboolean(L, 3);
				
				Extension.XObject.SetSprite(arg0,arg1,arg2);
				return 0;
			}
			else if(count == 3 && TypeChecker.CheckTypes<string>(L, 3)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.CheckString(L, 2);
				string arg2 = ToLua.ToString(L, 3);
				
				Extension.XObject.SetSprite(arg0,arg1,arg2,false);
				return 0;
			}
			else if(count == 4) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.CheckString(L, 2);
				string arg2 = ToLua.CheckString(L, 3);
				bool arg3 = LuaDLL.luaL_checkboolean(L, 4);
				
				Extension.XObject.SetSprite(arg0,arg1,arg2,arg3);
				return 0;
			}
			
			
			// Reached, for example, by SetSprite(go, "a", 1), since a number at index 3 matches
			// neither three-argument branch.
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.SetSprite");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same count split as SetEnable, but each branch pushes the bool result, so the script always
	/// gets true or false back.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int TrySetSprite(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			if(count == 2) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.CheckString(L, 2);
				
				bool o = Extension.XObject.TrySetSprite(arg0,arg1);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			else if(count == 3) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.CheckString(L, 2);
				bool arg2 = LuaDLL.luaL_checkboolean(L, 3);
				
				bool o = Extension.XObject.TrySetSprite(arg0,arg1,arg2);
				LuaDLL.lua_pushboolean(L, o);
				return 1;
			}
			
			
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.TrySetSprite");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and a checked string forwarded to XObject.SetSpriteAtlas.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSpriteAtlas(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			
			Extension.XObject.SetSpriteAtlas(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number is truncated to int and passed as is; this callback does not map it to any other
	/// value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSpriteFlip(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetSpriteFlip(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Two ints after the object; both are truncated, and their order is kept.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSpriteSize(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 3);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			int arg2 = (int)LuaDLL.luaL_checknumber(L, 3);
			
			Extension.XObject.SetSpriteSize(arg0,arg1,arg2);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// ToColor reads argument 2 without a type test, unlike SetColor's overload branches; only the
	/// count is checked.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSpriteColor(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Color arg1 = ToLua.ToColor(L, 2);
			
			Extension.XObject.SetSpriteColor(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The only callback whose first argument is a string rather than a GameObject; the list
	/// returned is pushed with the matching ToLua.Push overload.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetAtlasSpriteDataList(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			string arg0 = ToLua.CheckString(L, 1);
			
			var o = Extension.XObject.GetAtlasSpriteDataList(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The amount is narrowed to float; no range is enforced here, so any number reaches
	/// XObject.SetSpriteFill.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetSpriteFill(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetSpriteFill(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and a checked string, with no result returned to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadTexture(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			
			Extension.XObject.LoadTexture(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object and pushes nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int MakeUITexturePixelPerfect(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.MakeUITexturePixelPerfect(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and a checked string forwarded to XObject.SetLabel.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLabel(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			
			Extension.XObject.SetLabel(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// The string from XObject.GetLabel is pushed with lua_pushstring.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLabel(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			string o = Extension.XObject.GetLabel(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same object-and-string shape as SetLabel, forwarding to XObject.SetClampLabel.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetClampLabel(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			
			Extension.XObject.SetClampLabel(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One colour read without a type test and forwarded with the object.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLabelEffectColor(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Color arg1 = ToLua.ToColor(L, 2);
			
			Extension.XObject.SetLabelEffectColor(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// CheckTypes with two type parameters tests indexes 2 and 3 together, so both colours must be
	/// strings or both must be Color values.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGradientColor(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			if(count == 3 && TypeChecker.CheckTypes<string, string>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				string arg1 = ToLua.ToString(L, 2);
				string arg2 = ToLua.ToString(L, 3);
				
				Extension.XObject.SetGradientColor(arg0,arg1,arg2);
				return 0;
			}
			else if(count == 3 && TypeChecker.CheckTypes<Color, Color>(L, 2)) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				Color arg1 = ToLua.ToColor(L, 2);
				Color arg2 = ToLua.ToColor(L, 3);
				
				Extension.XObject.SetGradientColor(arg0,arg1,arg2);
				return 0;
			}
			
			
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.SetGradientColor");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Exactly four arguments: the object and three colours, each read with ToColor and passed in
	/// stack order.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLabelEffect(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 4);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Color arg1 = ToLua.ToColor(L, 2);
			Color arg2 = ToLua.ToColor(L, 3);
			Color arg3 = ToLua.ToColor(L, 4);
			
			Extension.XObject.SetLabelEffect(arg0,arg1,arg2,arg3);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and two colours in stack order, with no result.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLabelColor(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 3);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Color arg1 = ToLua.ToColor(L, 2);
			Color arg2 = ToLua.ToColor(L, 3);
			
			Extension.XObject.SetLabelColor(arg0,arg1,arg2);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The number is truncated to int and forwarded unchanged; any meaning of the value is decided
	/// by XObject.SetFontType.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetFontType(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetFontType(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The size is truncated to int, so 24.6 becomes 24.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetFontSize(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetFontSize(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// One-argument getter pushing what XObject.GetLabelPrintSize returns.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLabelPrintSize(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			var o = Extension.XObject.GetLabelPrintSize(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The int is passed as is, with no mapping in this callback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLabelOverFlowMethod(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetLabelOverFlowMethod(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same int pass-through as SetLabelOverFlowMethod, forwarding to XObject.SetLabelAlignment.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetLabelAlignment(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetLabelAlignment(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and a checked string forwarded to XObject.SetInput.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInput(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			
			Extension.XObject.SetInput(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// The string from XObject.GetInput is pushed with lua_pushstring.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetInput(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			string o = Extension.XObject.GetInput(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and a checked string forwarded to XObject.SetInputDefault.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInputDefault(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			string arg1 = ToLua.CheckString(L, 2);
			
			Extension.XObject.SetInputDefault(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// Pushes the string from XObject.GetInputDefault.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetInputDefault(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			string o = Extension.XObject.GetInputDefault(arg0);
			LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The int is passed unchanged to XObject.SetInputType.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInputType(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetInputType(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// CheckLuaFunction wraps the Lua function at index 2 in a LuaFunction object, and
	/// XObject.AddInputSubmit receives that object; how long it is kept is decided there.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddInputSubmit(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddInputSubmit(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Receives a LuaFunction read from the stack in the same way as AddInputSubmit; whether it
	/// matches an earlier registration is decided by XObject.RemoveInputSubmit.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveInputSubmit(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.RemoveInputSubmit(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddInputChange.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddInputChange(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddInputChange(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Counterpart of AddInputChange, taking the object and a function in the same order.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveInputChange(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.RemoveInputChange(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The limit is truncated to int before forwarding.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInputCharacterLimit(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetInputCharacterLimit(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// The int is passed unchanged to XObject.SetInputValidation.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInputValidation(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetInputValidation(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddDragOver.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDragOver(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddDragOver(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddDragOut.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDragOut(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddDragOut(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddDrag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDrag(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddDrag(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddPress.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddPress(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddPress(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddOnSelect.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddOnSelect(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddOnSelect(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// Takes only the object and no function, so it cannot target one registration passed from Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ClearPress(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.ClearPress(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The value is narrowed to float; no range is enforced in this callback.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetProgressValue(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetProgressValue(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// The float result is widened back to a Lua number by lua_pushnumber.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetProgressValue(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			float o = Extension.XObject.GetProgressValue(arg0);
			LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddProgressChange.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddProgressChange(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddProgressChange(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Counterpart of AddProgressChange with the same argument order.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveProgressChange(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.RemoveProgressChange(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The step count is truncated to int before forwarding.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetUISliderSteps(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetUISliderSteps(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object and returns nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UpdateLayout(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.UpdateLayout(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The width stays fractional here: it is narrowed to float, not truncated to int.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGridCellWidth(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetGridCellWidth(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Same float handling as SetGridCellWidth.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetGridCellHeight(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			float arg1 = (float)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetGridCellHeight(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddUIWrapUpdateItemEvent.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddUIWrapUpdateItemEvent(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddUIWrapUpdateItemEvent(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// Three arguments: the object and two ints in stack order, each truncated, so 0.5 and 9.9
	/// arrive as 0 and 9.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetUIWrapRangeLimit(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 3);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			int arg2 = (int)LuaDLL.luaL_checknumber(L, 3);
			
			Extension.XObject.SetUIWrapRangeLimit(arg0,arg1,arg2);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and checked flag forwarded to XObject.SetUIWrapEnable.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetUIWrapEnable(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			
			Extension.XObject.SetUIWrapEnable(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object and returns nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ResetUIWrapPosition(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.ResetUIWrapPosition(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Count alone picks the overload: two arguments pass only the vector, and three add a float.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int PlayScroll(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			if(count == 2) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				Vector3 arg1 = ToLua.ToVector3(L, 2);
				
				Extension.XObject.PlayScroll(arg0,arg1);
				return 0;
			}
			else if(count == 3) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				Vector3 arg1 = ToLua.ToVector3(L, 2);
				// The third number is narrowed to float, so 0.25 arrives as 0.25f.
				float arg2 = (float)LuaDLL.luaL_checknumber(L, 3);
				
				Extension.XObject.PlayScroll(arg0,arg1,arg2);
				return 0;
			}
			
			
			// Reached for any count other than 2 or 3.
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.PlayScroll");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One-argument call with no result; ResetScrollToTop and ResetScrollToBottom below have the
	/// same shape.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ResetScroll(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.ResetScroll(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object, forwarding to XObject.ResetScrollToTop.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ResetScrollToTop(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.ResetScrollToTop(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object, forwarding to XObject.ResetScrollToBottom.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ResetScrollToBottom(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.ResetScrollToBottom(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Unlike the other reset calls this needs a second argument, truncated to int.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ResetScrollToPivot(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.ResetScrollToPivot(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the bool from XObject.ShouldMoveScrollVertically as true or false.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShouldMoveScrollVertically(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			bool o = Extension.XObject.ShouldMoveScrollVertically(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Pushes the bool from XObject.IsScrollViewBottomBound.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsScrollViewBottomBound(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			bool o = Extension.XObject.IsScrollViewBottomBound(arg0);
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddDragStartedEvent.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDragStartedEvent(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddDragStartedEvent(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddDragFinishedEvent.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDragFinishedEvent(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddDragFinishedEvent(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddDragMoveEvent.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDragMoveEvent(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddDragMoveEvent(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and Lua function forwarded to XObject.AddStoppedMovingEvent.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddStoppedMovingEvent(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
			
			Extension.XObject.AddStoppedMovingEvent(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object, unlike RemoveInputSubmit, RemoveInputChange and RemoveProgressChange,
	/// which also take the function.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveStoppedMovingEvent(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.RemoveStoppedMovingEvent(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and checked flag forwarded to XObject.SetScroll.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetScroll(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			
			Extension.XObject.SetScroll(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Takes only the object and returns nothing.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int UpdateScrollbars(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			Extension.XObject.UpdateScrollbars(arg0);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and checked flag forwarded to XObject.SetDisableDragIfFits.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetDisableDragIfFits(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			bool arg1 = LuaDLL.luaL_checkboolean(L, 2);
			
			Extension.XObject.SetDisableDragIfFits(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// The third argument is optional from Lua: with two arguments this callback supplies 200
	/// itself, and with three it uses the truncated script value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDragOverTopEvent(IntPtr L) {
		try {
		
			int count = LuaDLL.lua_gettop(L);

			if(count == 2) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
				
				// The 200 is fixed here in the callback, so scripts that omit the third argument
				// get exactly that value.
				Extension.XObject.AddDragOverTopEvent(arg0,arg1,200);
				return 0;
			}
			else if(count == 3) {
				GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
				LuaFunction arg1 = ToLua.CheckLuaFunction(L, 2);
				int arg2 = (int)LuaDLL.luaL_checknumber(L, 3);
				
				Extension.XObject.AddDragOverTopEvent(arg0,arg1,arg2);
				return 0;
			}
			
			
			// Reached for any count other than 2 or 3.
			return LuaDLL.luaL_throw(L, "invalid arguments to method: Extension.XObject.AddDragOverTopEvent");
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Argument 2 is converted as a Vector2, so only two components reach XObject.SetPanelOffset.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetPanelOffset(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Vector2 arg1 = ToLua.ToVector2(L, 2);
			
			Extension.XObject.SetPanelOffset(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Argument 2 is converted as a Vector4, with all four components passed on.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetPanelClip(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			Vector4 arg1 = ToLua.ToVector4(L, 2);
			
			Extension.XObject.SetPanelClip(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// One-argument getter; the result is pushed with the ToLua.Push overload that matches the
	/// return type of XObject.GetPanelClipSize.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPanelClipSize(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			var o = Extension.XObject.GetPanelClipSize(arg0);
			ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
	/// <summary>
	/// Pushes the int from XObject.GetPanelDepth with lua_pushinteger.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetPanelDepth(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 1);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			
			int o = Extension.XObject.GetPanelDepth(arg0);
			LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Object and an int truncated from the Lua number, forwarded to XObject.SetPanelDeath under
	/// that exact name.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetPanelDeath(IntPtr L) {
		try {
		
			ToLua.CheckArgsCount(L, 2);
			GameObject arg0 = (GameObject)ToLua.CheckObject(L, 1, typeof(GameObject));
			int arg1 = (int)LuaDLL.luaL_checknumber(L, 2);
			
			Extension.XObject.SetPanelDeath(arg0,arg1);
			return 0;
		}
		catch(Exception e) {
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}

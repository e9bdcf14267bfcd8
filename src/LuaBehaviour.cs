/*
 * Connects a GameObject to a Lua module: Awake and Start call that module's Awake and Start
 * functions, the first one with the GameObject. Lua click handlers are kept by GameObject instance
 * id. Replacing or removing a handler disposes the old LuaFunction. OnDestroy disposes all of them
 * and unloads the asset named after the object.
 */
using Framework;
using LuaInterface;
using UnityEngine;
using System.Collections.Generic;

public class LuaBehaviour : View {
    public string luaModule;

    private Dictionary<int, LuaFunction> buttons = new Dictionary<int, LuaFunction>();

    /// <summary>
    /// Falls back to the GameObject name when luaModule is null or empty, so an object "Panel" with
    /// no luaModule calls Panel.Awake and Panel.Start.
    /// </summary>
    private string moduleName {
        get {
            if (string.IsNullOrEmpty(luaModule))
            {
                return name; 
            }
            return luaModule;
        }
    }

	protected override void Awake () {
        Base.luaMgr.CallLua(moduleName + ".Awake", gameObject);
	}

    protected void Start()
    {
        Base.luaMgr.CallLua(moduleName + ".Start");
    }

    public void AddClick(GameObject go,LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;

        LuaFunction func = null;
        // One handler per GameObject: a second AddClick for the same object disposes the earlier
        // LuaFunction and stores the new one in its place.
        if (buttons.TryGetValue(go.GetInstanceID(), out func))
        {
            func.Dispose();
            func = null;
            buttons[go.GetInstanceID()] = luafunc;
        }
        else
        {
            buttons.Add(go.GetInstanceID(), luafunc);
        }

        #region 基础点击事件
        // Assigns onClick rather than adding to it, so any earlier delegate is replaced; the Lua
        // function receives the registered go, not the argument o.
        UIEventListener.Get(go).onClick = delegate (GameObject o) {
            luafunc.Call(go);
        };
        #endregion
    }

    public void RemoveClick(GameObject go)
    {
        if (go == null) return;

        LuaFunction func = null;
        if (buttons.TryGetValue(go.GetInstanceID(), out func))
        {
            buttons.Remove(go.GetInstanceID());
            func.Dispose();
            func = null;
        }

        // Clears the listener even when buttons held no entry for this object.
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener != null)
            listener.onClick = null;
    }

    public void ClearClick()
    {
        foreach(KeyValuePair<int,LuaFunction> btn in buttons)
        {
            if (btn.Value != null) btn.Value.Dispose();
        }
        buttons.Clear();
    }

    public void SendEvent(string message)
    {
        messager.Broadcast(message);
    }

    protected override void OnDestroy () {
        ClearClick();
        if (Base.resMgr != null)
		    Base.resMgr.UnloadAsset(name, false);
    }
}

/*
 * Owns the single Lua state. Awake creates it, opens the native libraries and binds C# types.
 * StartLua, which AppManager calls after resources are in place, adds the data directory's lua
 * folder to the search path, starts the state and attaches a LuaLooper. The call helpers look up a
 * function by its dotted name, call it and dispose the handle; a missing function is skipped and
 * returns default or null. Close tears down the looper and then the state.
 */
using UnityEngine;
using LuaInterface;

namespace Framework
{
    public class LuaManager : Manager
    {
        private LuaLooper loop;
        private LuaState lua;

        public void Awake()
        {
            lua = new LuaInterface.LuaState();
            this.OpenLibs();
            // Clears the Lua stack, including the _LOADED table that OpenCJson leaves pushed.
            lua.LuaSetTop(0);
            LuaBinder.Bind(lua);
            DelegateFactory.Init();
            LuaCoroutine.Register(lua, this);
        }

        public void StartLua()
        {
            InitLuaPath();
            lua.Start();
            StartLooper();
        }

        void StartLooper()
        {
            loop = gameObject.AddComponent<LuaLooper>();
            loop.luaState = lua;
        }

        protected void OpenCJson()
        {
            // Pushes the registry's _LOADED table. Each cjson module opened next is stored into it
            // at index -2 under its module name, so require finds it already loaded.
            lua.LuaGetField(LuaIndexes.LUA_REGISTRYINDEX, "_LOADED");
            lua.OpenLibs(LuaDLL.luaopen_cjson);
            lua.LuaSetField(-2, "cjson");

            lua.OpenLibs(LuaDLL.luaopen_cjson_safe);
            lua.LuaSetField(-2, "cjson.safe");
        }

        private void OpenLibs()
        {
            lua.OpenLibs(LuaDLL.luaopen_pb);
            lua.OpenLibs(LuaDLL.luaopen_lpeg);
            lua.OpenLibs(LuaDLL.luaopen_bit);
            lua.OpenLibs(LuaDLL.luaopen_socket_core);
            this.OpenCJson();
        }

        /// <summary>
        /// 初始化加载第三方模块
        /// </summary>
        private void InitLuaPath()
        {
            // Lua files are loaded from the data directory, so StartLua depends on extraction or
            // hotfix unpacking having already run.
            lua.AddSearchPath(Extension.XUtils.DataPath() + "lua");
        }

        public void DoFile(string filename)
        {
            lua.DoFile(filename);
        }

        public void CallLua(string funcName)
        {
            LuaFunction func = lua.GetFunction(funcName, true);
            if (func != null)
            {
                func.Call();
                // The function handle is disposed after each call, so every call looks the
                // function up again.
                func.Dispose();
            }
        }

        public void CallLua<T>(string funcName, T args)
        {
            LuaFunction func = lua.GetFunction(funcName, true);
            if (func != null)
            {
                func.Call(args);
                func.Dispose();
            }
        }

        public void CallLua<T1, T2>(string funcName, T1 args1, T2 args2)
        {
            LuaFunction func = lua.GetFunction(funcName, true);
            if (func != null)
            {
                func.Call(args1, args2);
                func.Dispose();
            }
        }

        public R1 InvokeLua<R1>(string funcName)
        {
            R1 result = default(R1);
            LuaFunction func = lua.GetFunction(funcName, true);
            if (func != null)
            {
                result = func.Invoke<R1>();
                func.Dispose();
            }
            return result;
        }

        public R1 InvokeString<R1>(string luaString)
        {
            R1 result = default(R1);
            if (!string.IsNullOrEmpty(luaString))
            {
                // A null or empty string returns default without running anything.
                result = lua.DoString<R1>(luaString, "LuaState.cs");
            }
            return result;
        }

        public object[] CallFunction(string funcName, params object[] args)
        {
            LuaFunction func = lua.GetFunction(funcName, true);
            if (func != null)
            {
                // Returns Lua's results, or null when the function does not exist.
                object[] result = func.Call(args);
                func.Dispose();
                return result;
            }
            return null;
        }

        public void LuaGC()
        {
            // Runs a full Lua garbage collection cycle.
            lua.LuaGC(LuaGCOptions.LUA_GCCOLLECT, 0);
        }

        public void Close()
        {
            if (lua != null)
            {
                if (loop != null)
                {
                    // The looper is destroyed before the state is disposed. Because lua is set to
                    // null, a second Close does nothing.
                    loop.Destroy();
                    loop = null;
                }
                lua.Dispose();
                lua = null;
            }
        }
    }
}

// Stand-in for tolua#'s LuaBaseRef and LuaFunction (the ToLua Lua binding, not available here): a Lua function
// held by a registry reference, called from C# with C# arguments (pushed as ToLua.Push does). A Lua error in the
// call becomes a LuaException. Dispose releases the reference; CallOnce calls, then disposes.
using System;
using System.Collections.Generic;

namespace LuaInterface
{
    public class LuaBaseRef : IDisposable
    {
        public string name;
        protected int reference;
        protected LuaState luaState;

        public LuaBaseRef(int reference, LuaState state, string name)
        {
            this.reference = reference;
            this.luaState = state;
            this.name = name;
        }

        internal int GetReference()
        {
            return reference;
        }

        internal bool IsAlive
        {
            get { return luaState != null && luaState.L != IntPtr.Zero; }
        }

        /// <summary>
        /// There is no reference count here, unlike tolua#'s LuaBaseRef, whose AddRef and Dispose
        /// keep the reference until the count drops to zero. The first Dispose releases the
        /// registry reference and ends the function for every holder. A function already disposed
        /// throws in Begin if it is called again.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsAlive)
            {
                LuaDLL.luaL_unref(luaState.L, LuaIndexes.LUA_REGISTRYINDEX, reference);
            }
            luaState = null;
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        public LuaFunction(int reference, LuaState state, string name = null) : base(reference, state, name)
        {
        }

        // pushes the function; returns the stack top it was pushed above
        int Begin()
        {
            if (!IsAlive)
            {
                throw new LuaException("LuaFunction " + name + " has been disposed");
            }
            IntPtr L = luaState.L;
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, reference);
            return top;
        }

        void PushArg(object arg)
        {
            ToLua.Push(luaState.L, arg);
        }

        void End(int top)
        {
            LuaDLL.lua_settop(luaState.L, top);
        }

        public void Call()
        {
            int top = Begin();
            luaState.Call(top, 0, 0);
            End(top);
        }

        public void Call<T1>(T1 arg1)
        {
            int top = Begin();
            PushArg(arg1);
            luaState.Call(top, 1, 0);
            End(top);
        }

        public void Call<T1, T2>(T1 arg1, T2 arg2)
        {
            int top = Begin();
            PushArg(arg1);
            PushArg(arg2);
            luaState.Call(top, 2, 0);
            End(top);
        }

        public void Call<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3)
        {
            int top = Begin();
            PushArg(arg1);
            PushArg(arg2);
            PushArg(arg3);
            luaState.Call(top, 3, 0);
            End(top);
        }

        public void Call<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            int top = Begin();
            PushArg(arg1);
            PushArg(arg2);
            PushArg(arg3);
            PushArg(arg4);
            luaState.Call(top, 4, 0);
            End(top);
        }

        // all results, as ToLua.ToObject reads them (numbers as double, userdata as their C# object)
        public object[] Call(params object[] args)
        {
            int top = Begin();
            IntPtr L = luaState.L;
            int count = args == null ? 0 : args.Length;
            for (int i = 0; i < count; i++)
            {
                PushArg(args[i]);
            }
            luaState.Call(top, count, LuaDLL.LUA_MULTRET);
            int n = LuaDLL.lua_gettop(L) - top;
            object[] results = new object[n];
            for (int i = 0; i < n; i++)
            {
                results[i] = ToLua.ToObject(L, top + 1 + i);
            }
            End(top);
            return results;
        }

        public void CallOnce()
        {
            try
            {
                Call();
            }
            finally
            {
                Dispose();
            }
        }

        public R1 Invoke<R1>()
        {
            int top = Begin();
            luaState.Call(top, 0, 1);
            R1 result = (R1)ToLua.ToVarObject(luaState.L, top + 1, typeof(R1));
            End(top);
            return result;
        }
    }
}

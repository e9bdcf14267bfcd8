// Stand-in for tolua#'s LuaState (the ToLua Lua binding, not available here): one Lua 5.1 state of Debian's
// liblua5.1 with the standard libraries, the search path for `<name>.lua` modules (also set as package.path, so
// Lua's own `require` finds them), DoFile/DoString, GetFunction("A.B"), GC, and the registration calls of the
// Wrap files: modules, classes (a metatable per C# type whose __index/__newindex reach the registered functions
// and variables, with inheritance through the base type), static libraries and their variables.
// Every registered C# function is called through one dispatcher C function and wrapped in a small Lua closure
// that raises the error a C# function reports (see LuaDLL), so no Lua error longjmps across managed frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        const string Bootstrap = @"
local ERR = {}
local error, select, rawget, rawset, setmetatable, type, tostring = error, select, rawget, rawset, setmetatable, type, tostring
local gmatch = string.gmatch

local function chk(...)
    if (...) == ERR then error((select(2, ...)), 0) end
    return ...
end

-- a registered C# function as Lua sees it
local function wrap(cs)
    return function(...) return chk(cs(...)) end
end

-- a class table, also the metatable of the userdata of its C# type
local function class(cls, base)
    local getters, setters = {}, {}
    rawset(cls, '.cs', true)
    rawset(cls, '.get', getters)
    rawset(cls, '.set', setters)
    rawset(cls, '.base', base)
    rawset(cls, '__index', function(obj, key)
        local c = cls
        while c do
            local v = rawget(c, key)
            if v ~= nil then return v end
            local g = rawget(c, '.get')[key]
            if g then return g(obj) end
            c = rawget(c, '.base')
        end
        return nil
    end)
    rawset(cls, '__newindex', function(obj, key, value)
        local c = cls
        while c do
            local s = rawget(c, '.set')[key]
            if s then s(obj, value) return end
            c = rawget(c, '.base')
        end
        error('field or property ' .. tostring(key) .. ' does not exist', 2)
    end)
end

-- a static library table whose variables go through getters and setters
local function staticlib(t)
    local getters, setters = {}, {}
    setmetatable(t, {
        ['.get'] = getters,
        ['.set'] = setters,
        __index = function(self, key)
            local g = getters[key]
            if g then return g(self) end
            return nil
        end,
        __newindex = function(self, key, value)
            local s = setters[key]
            if s then s(self, value) else rawset(self, key, value) end
        end,
    })
end

-- 'A.B.C' looked up from the globals
local function find(name)
    local v = _G
    for part in gmatch(name, '[^%.]+') do
        local tv = type(v)
        if tv ~= 'table' and tv ~= 'userdata' then return nil end
        v = v[part]
    end
    return v
end

return ERR, wrap, class, staticlib, find, debug.traceback
";

        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
        static readonly List<LuaState> stateList = new List<LuaState>();

        // C# functions registered in Lua, by the id the dispatcher closure carries as its upvalue
        static readonly List<LuaCSFunction> functions = new List<LuaCSFunction>();
        static readonly Dictionary<LuaCSFunction, int> functionIds = new Dictionary<LuaCSFunction, int>();
        static readonly LuaCSFunction dispatcher = Dispatch;
        static readonly IntPtr dispatcherPtr = Marshal.GetFunctionPointerForDelegate(dispatcher);
        static readonly LuaCSFunction collector = Collect;
        static readonly IntPtr collectorPtr = Marshal.GetFunctionPointerForDelegate(collector);

        internal IntPtr L;
        readonly int stateId;
        int errRef, wrapRef, classRef, staticRef, findRef, tracebackRef;
        internal int uboxRef;
        readonly List<string> searchPaths = new List<string>();
        readonly List<LuaCSFunction> openers = new List<LuaCSFunction>();
        readonly Dictionary<Type, int> classRefs = new Dictionary<Type, int>();
        readonly Dictionary<Type, int> metaCache = new Dictionary<Type, int>();
        readonly Stack<bool> regStack = new Stack<bool>(); // true: static library, false: class or module
        int moduleDepth;

        public LuaState()
        {
            L = LuaDLL.luaL_newstate();
            LuaDLL.luaL_openlibs(L);
            states[L] = this;
            stateId = stateList.Count;
            stateList.Add(this);
            LuaDLL.lua_pushnumber(L, stateId);
            LuaDLL.lua_setfield(L, LuaIndexes.LUA_REGISTRYINDEX, "_cs_state");

            byte[] code = Encoding.UTF8.GetBytes(Bootstrap);
            if (LuaDLL.luaL_loadbuffer(L, code, code.Length, "=LuaState") != 0 || LuaDLL.lua_pcall(L, 0, 6, 0) != 0)
            {
                throw new LuaException(LuaDLL.lua_tostring(L, -1));
            }
            tracebackRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
            findRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
            staticRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
            classRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
            wrapRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
            errRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);

            // userdata of pushed C# objects by handle, weak so Lua's GC decides their life
            LuaDLL.lua_newtable(L);
            LuaDLL.lua_newtable(L);
            LuaDLL.lua_pushstring(L, "v");
            LuaDLL.lua_setfield(L, -2, "__mode");
            LuaDLL.lua_setmetatable(L, -2);
            uboxRef = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);

            // the metatable of C# objects whose type has no registered class
            LuaDLL.lua_newtable(L);
            SetupClass(null);
            LuaDLL.lua_pushstring(L, "__tostring");
            PushCSFunction(ToLua.op_ToString);
            LuaDLL.lua_rawset(L, -3);
            classRefs[typeof(object)] = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
        }

        internal static LuaState Get(IntPtr L)
        {
            LuaState state;
            if (states.TryGetValue(L, out state)) return state;
            // a coroutine's thread: the registry is shared with the main state
            LuaDLL.lua_getfield(L, LuaIndexes.LUA_REGISTRYINDEX, "_cs_state");
            int id = (int)LuaDLL.lua_tonumber(L, -1);
            LuaDLL.lua_pop(L, 1);
            return stateList[id];
        }

        /// <summary>
        /// tolua# throws a LuaException for a path that is not rooted. Here a relative path is
        /// resolved against the working folder instead, a path already added is ignored, and each
        /// new path goes ahead of the earlier ones both in the search list and in package.path.
        /// </summary>
        public void AddSearchPath(string fullPath)
        {
            // XUtils.DataPath() gives "c:/GameFramework/" off mobile; on Linux that is a relative path, which is
            // taken from the working folder (where the data package is unpacked too).
            fullPath = Path.GetFullPath(fullPath).TrimEnd('/', '\\');
            if (searchPaths.Contains(fullPath)) return;
            searchPaths.Insert(0, fullPath);

            LuaDLL.lua_getglobal(L, "package");
            LuaDLL.lua_getfield(L, -1, "path");
            string current = LuaDLL.lua_tostring(L, -1);
            LuaDLL.lua_pop(L, 1);
            LuaDLL.lua_pushstring(L, fullPath + "/?.lua;" + current);
            LuaDLL.lua_setfield(L, -2, "path");
            LuaDLL.lua_pop(L, 1);
        }

        // Runs a C opener (luaopen_xxx) and leaves the value it returns on the stack.
        public void OpenLibs(LuaCSFunction open)
        {
            // tolua# calls the opener delegate directly. Here it runs as a C closure under
            // lua_pcall, so an error becomes a LuaException and exactly one result is left on the
            // stack. The delegate is kept in openers so its function pointer stays usable.
            openers.Add(open);
            LuaDLL.lua_pushcclosure(L, Marshal.GetFunctionPointerForDelegate(open), 0);
            if (LuaDLL.lua_pcall(L, 0, 1, 0) != 0)
            {
                string msg = LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_pop(L, 1);
                throw new LuaException(msg);
            }
        }

        public void LuaSetTop(int newTop)
        {
            LuaDLL.lua_settop(L, newTop);
        }

        public void LuaGetField(int idx, string key)
        {
            LuaDLL.lua_getfield(L, idx, key);
        }

        public void LuaSetField(int idx, string key)
        {
            LuaDLL.lua_setfield(L, idx, key);
        }

        /// <summary>
        /// This only empties the stack. tolua#'s Start also loads its own base Lua libraries and
        /// the helper functions they define.
        /// </summary>
        public void Start()
        {
            LuaDLL.lua_settop(L, 0);
        }

        public int LuaGC(LuaGCOptions what, int data = 0)
        {
            return LuaDLL.lua_gc(L, what, data);
        }

        // Runs `<fileName>.lua` (".lua" added when missing) found on the search path.
        public void DoFile(string fileName)
        {
            string path = FindFile(fileName);
            if (path == null)
            {
                throw new LuaException(string.Format("cannot open {0}: not found on the search path", fileName));
            }
            byte[] buffer = File.ReadAllBytes(path);
            int top = LuaDLL.lua_gettop(L);
            Load(buffer, "@" + path);
            Call(top, 0, 0);
            LuaDLL.lua_settop(L, top);
        }

        public void DoString(string chunk, string chunkName = "LuaState.cs")
        {
            int top = LuaDLL.lua_gettop(L);
            Load(Encoding.UTF8.GetBytes(chunk), chunkName);
            Call(top, 0, 0);
            LuaDLL.lua_settop(L, top);
        }

        public T DoString<T>(string chunk, string chunkName = "LuaState.cs")
        {
            int top = LuaDLL.lua_gettop(L);
            Load(Encoding.UTF8.GetBytes(chunk), chunkName);
            Call(top, 0, 1);
            T result = (T)ToLua.ToVarObject(L, -1, typeof(T));
            LuaDLL.lua_settop(L, top);
            return result;
        }

        // The function at "A.B.C" (nested fields from the globals), or null when there is none.
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, findRef);
            LuaDLL.lua_pushstring(L, name);
            if (LuaDLL.lua_pcall(L, 1, 1, 0) == 0 && LuaDLL.lua_type(L, -1) == LuaTypes.LUA_TFUNCTION)
            {
                // A new registry reference and a new LuaFunction are made on each call. tolua#
                // reuses one cached LuaFunction per name and raises its count. Here every result
                // holds its own reference until it is disposed.
                int reference = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
                LuaDLL.lua_settop(L, top);
                return new LuaFunction(reference, this, name);
            }
            LuaDLL.lua_settop(L, top);
            if (beLogMiss)
            {
                UnityEngine.Debug.LogWarning("Lua function " + name + " not exists");
            }
            return null;
        }

        public void Dispose()
        {
            if (L == IntPtr.Zero) return;
            IntPtr l = L;
            L = IntPtr.Zero;
            LuaDLL.lua_close(l);
            states.Remove(l);
        }

        // ---- registration (the Wrap files and LuaBinder) ----

        public void BeginModule(string name)
        {
            PushCurrent();
            if (name != null)
            {
                GetOrCreateTable(name);
                LuaDLL.lua_remove(L, -2);
            }
            moduleDepth++;
            regStack.Push(false);
        }

        public void EndModule()
        {
            moduleDepth--;
            regStack.Pop();
            LuaDLL.lua_pop(L, 1);
        }

        public int BeginClass(Type t, Type baseType, string name = null)
        {
            if (name == null) name = t.Name;
            PushCurrent();
            LuaDLL.lua_newtable(L);
            SetupClass(baseType);
            LuaDLL.lua_pushvalue(L, -1);
            int reference = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
            classRefs[t] = reference;
            metaCache.Clear();
            LuaDLL.lua_pushstring(L, name);
            LuaDLL.lua_pushvalue(L, -2);
            LuaDLL.lua_rawset(L, -4);
            LuaDLL.lua_remove(L, -2);
            regStack.Push(false);
            return reference;
        }

        public void EndClass()
        {
            regStack.Pop();
            LuaDLL.lua_pop(L, 1);
        }

        public void BeginStaticLibs(string name)
        {
            PushCurrent();
            GetOrCreateTable(name);
            LuaDLL.lua_remove(L, -2);
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, staticRef);
            LuaDLL.lua_pushvalue(L, -2);
            Call(LuaDLL.lua_gettop(L) - 2, 1, 0);
            regStack.Push(true);
        }

        public void EndStaticLibs()
        {
            regStack.Pop();
            LuaDLL.lua_pop(L, 1);
        }

        public void RegFunction(string name, LuaCSFunction func)
        {
            LuaDLL.lua_pushstring(L, name);
            PushCSFunction(func);
            LuaDLL.lua_rawset(L, -3);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            RegAccessor(".get", name, get);
            RegAccessor(".set", name, set);
        }

        void RegAccessor(string which, string name, LuaCSFunction func)
        {
            if (func == null) return;
            if (regStack.Peek())
            {
                LuaDLL.lua_getmetatable(L, -1);
                PushRawField(-1, which);
                LuaDLL.lua_remove(L, -2);
            }
            else
            {
                PushRawField(-1, which);
            }
            LuaDLL.lua_pushstring(L, name);
            PushCSFunction(func);
            LuaDLL.lua_rawset(L, -3);
            LuaDLL.lua_pop(L, 1);
        }

        // ---- internals ----

        void PushCurrent()
        {
            if (moduleDepth == 0 && regStack.Count == 0)
            {
                LuaDLL.lua_pushvalue(L, LuaIndexes.LUA_GLOBALSINDEX);
            }
            else
            {
                LuaDLL.lua_pushvalue(L, -1);
            }
        }

        // table[name] of the table on top, made when missing
        void GetOrCreateTable(string name)
        {
            PushRawField(-1, name);
            if (LuaDLL.lua_type(L, -1) != LuaTypes.LUA_TTABLE)
            {
                LuaDLL.lua_pop(L, 1);
                LuaDLL.lua_newtable(L);
                LuaDLL.lua_pushstring(L, name);
                LuaDLL.lua_pushvalue(L, -2);
                LuaDLL.lua_rawset(L, -4);
            }
        }

        void PushRawField(int idx, string key)
        {
            int abs = idx < 0 ? LuaDLL.lua_gettop(L) + idx + 1 : idx;
            LuaDLL.lua_pushstring(L, key);
            LuaDLL.lua_rawget(L, abs);
        }

        // The table on top becomes a class table (base: the class of baseType or of its nearest registered
        // ancestor); it gets the __gc that releases the C# object's handle.
        void SetupClass(Type baseType)
        {
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, classRef);
            LuaDLL.lua_pushvalue(L, -2);
            PushClassTable(baseType);
            Call(LuaDLL.lua_gettop(L) - 3, 2, 0);
            LuaDLL.lua_pushstring(L, "__gc");
            LuaDLL.lua_pushcclosure(L, collectorPtr, 0);
            LuaDLL.lua_rawset(L, -3);
        }

        void PushClassTable(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                int reference;
                if (classRefs.TryGetValue(t, out reference))
                {
                    LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, reference);
                    return;
                }
            }
            LuaDLL.lua_pushnil(L);
        }

        // the metatable for an object of type t: its class, its nearest registered ancestor's, or the plain one
        internal void PushMetatable(IntPtr l, Type t)
        {
            int reference;
            if (!metaCache.TryGetValue(t, out reference))
            {
                reference = classRefs[typeof(object)];
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                {
                    if (classRefs.TryGetValue(b, out reference)) break;
                    reference = classRefs[typeof(object)];
                }
                metaCache[t] = reference;
            }
            LuaDLL.lua_rawgeti(l, LuaIndexes.LUA_REGISTRYINDEX, reference);
        }

        // pushes a C# function as Lua sees it: the Lua wrapper around the dispatcher closure
        internal void PushCSFunction(LuaCSFunction func)
        {
            int id;
            if (!functionIds.TryGetValue(func, out id))
            {
                id = functions.Count;
                functions.Add(func);
                functionIds[func] = id;
            }
            int top = LuaDLL.lua_gettop(L);
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, wrapRef);
            LuaDLL.lua_pushnumber(L, id);
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, errRef);
            LuaDLL.lua_pushcclosure(L, dispatcherPtr, 2);
            Call(top, 1, 1);
        }

        void Load(byte[] buffer, string chunkName)
        {
            if (LuaDLL.luaL_loadbuffer(L, buffer, buffer.Length, chunkName) != 0)
            {
                string msg = LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_pop(L, 1);
                throw new LuaException(msg);
            }
        }

        // Calls the function above `top` with nargs arguments under debug.traceback; results stay on the stack
        // where the function was. A Lua error becomes a LuaException.
        internal void Call(int top, int nargs, int nresults)
        {
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, tracebackRef);
            LuaDLL.lua_insert(L, top + 1);
            if (LuaDLL.lua_pcall(L, nargs, nresults, top + 1) != 0)
            {
                string msg = LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_settop(L, top);
                throw new LuaException(msg);
            }
            LuaDLL.lua_remove(L, top + 1);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int Dispatch(IntPtr L)
        {
            int n;
            LuaDLL.pendingError = null;
            try
            {
                LuaCSFunction func = functions[(int)LuaDLL.lua_tonumber(L, LuaDLL.lua_upvalueindex(1))];
                n = func(L);
            }
            catch (Exception e)
            {
                n = LuaDLL.toluaL_exception(L, e);
            }
            if (LuaDLL.pendingError != null)
            {
                string msg = LuaDLL.pendingError;
                LuaDLL.pendingError = null;
                LuaDLL.lua_pushvalue(L, LuaDLL.lua_upvalueindex(2));
                LuaDLL.lua_pushstring(L, Where(L) + msg);
                return 2;
            }
            return n;
        }

        // "chunk:line: " of the script that called the C# function: level 1 is the Lua wrapper, and the class
        // accessors of the bootstrap chunk are skipped
        static string Where(IntPtr L)
        {
            for (int level = 2; level < 6; level++)
            {
                LuaDLL.luaL_where(L, level);
                string where = LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_pop(L, 1);
                if (!where.StartsWith("LuaState:")) return where;
            }
            return string.Empty;
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int Collect(IntPtr L)
        {
            try
            {
                IntPtr p = LuaDLL.lua_touserdata(L, 1);
                if (p != IntPtr.Zero) ObjectTranslator.Release(Marshal.ReadInt32(p));
            }
            catch (Exception)
            {
            }
            return 0;
        }

        string FindFile(string fileName)
        {
            if (!fileName.EndsWith(".lua")) fileName += ".lua";
            if (Path.IsPathRooted(fileName)) return File.Exists(fileName) ? fileName : null;
            foreach (string dir in searchPaths)
            {
                string path = Path.Combine(dir, fileName);
                if (File.Exists(path)) return path;
            }
            return null;
        }
    }
}

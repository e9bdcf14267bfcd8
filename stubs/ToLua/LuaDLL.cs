// Stand-in for tolua#'s LuaDLL (the ToLua Lua binding, not available here): the Lua 5.1 C API reached by
// P/Invoke on Debian's liblua5.1.so.0, the C openers of Debian's lua-cjson, lua-lpeg, lua-bitop and lua-socket
// libraries, and the tolua helpers the Wrap files call. Lua 5.1's macros (lua_pop, lua_newtable,
// lua_pushcfunction, lua_tostring, ...) are written here over the real functions.
// Errors: a C# function called from Lua never longjmps (lua_error across managed frames is not safe under
// Mono). luaL_throw / toluaL_exception record the message; the dispatcher in LuaState hands it back to a small
// Lua wrapper around every registered function, which raises it as a Lua error. The luaL_check* helpers throw
// LuaException, which the Wrap files' catch blocks turn into that error.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LuaInterface
{
    /// <summary>
    /// LUA_TTHREAD (8) is not defined here, unlike Lua 5.1 and tolua#. A coroutine's lua_type comes
    /// back as the unnamed value 8, which luaL_typename sends to its default case, "thread".
    /// </summary>
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
    }

    /// <summary>
    /// Only LUA_GCCOLLECT is defined here. Lua 5.1 also has LUA_GCSTOP, LUA_GCRESTART, LUA_GCCOUNT,
    /// LUA_GCCOUNTB, LUA_GCSTEP, LUA_GCSETPAUSE and LUA_GCSETSTEPMUL, which lua_gc would accept as
    /// their numbers.
    /// </summary>
    public enum LuaGCOptions
    {
        LUA_GCCOLLECT = 2,
    }

    public static class LuaIndexes
    {
        public static int LUA_REGISTRYINDEX = -10000;
        public static int LUA_GLOBALSINDEX = -10002;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int LuaCSFunction(IntPtr luaState);

    public static class LuaDLL
    {
        const string LUADLL = "liblua5.1.so.0";
        const string CJSONDLL = "liblua5.1-cjson.so.0";
        const string LPEGDLL = "liblua5.1-lpeg.so.2";
        const string BITDLL = "liblua5.1-bitop.so.0";
        const string SOCKETDLL = "liblua5.1-socket.so.2";

        public const int LUA_MULTRET = -1;

        // Message of the error a C# function called from Lua has raised; read by LuaState's dispatcher.
        internal static string pendingError;

        // --- state ---
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr luaL_newstate();
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void luaL_openlibs(IntPtr L);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_close(IntPtr L);

        // --- stack ---
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_gettop(IntPtr L);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_settop(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushvalue(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_remove(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_insert(IntPtr L, int idx);

        // --- access ---
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern LuaTypes lua_type(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_isnumber")]
        static extern int lua_isnumber_raw(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern double lua_tonumber(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_toboolean")]
        static extern int lua_toboolean_raw(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lua_tolstring(IntPtr L, int idx, out IntPtr len);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lua_touserdata(IntPtr L, int idx);

        // --- push ---
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushnil(IntPtr L);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushnumber(IntPtr L, double n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushlstring")]
        static extern void lua_pushlstring_raw(IntPtr L, byte[] s, IntPtr len);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "lua_pushboolean")]
        static extern void lua_pushboolean_raw(IntPtr L, int b);

        // --- get / set ---
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_getfield(IntPtr L, int idx, string k);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_rawget(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_rawgeti(IntPtr L, int idx, int n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_createtable(IntPtr L, int narr, int nrec);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lua_newuserdata(IntPtr L, IntPtr size);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_getmetatable(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_setfield(IntPtr L, int idx, string k);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_rawset(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void lua_rawseti(IntPtr L, int idx, int n);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_setmetatable(IntPtr L, int idx);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr lua_objlen(IntPtr L, int idx);

        // --- calls, gc, refs, loading ---
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int lua_gc(IntPtr L, LuaGCOptions what, int data);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaL_ref(IntPtr L, int t);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void luaL_unref(IntPtr L, int t, int reference);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern void luaL_where(IntPtr L, int lvl);
        [DllImport(LUADLL, CallingConvention = CallingConvention.Cdecl, EntryPoint = "luaL_loadbuffer")]
        static extern int luaL_loadbuffer_raw(IntPtr L, byte[] buff, IntPtr size, string name);

        // --- C openers of Debian's Lua libraries ---
        [DllImport(CJSONDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaopen_cjson(IntPtr L);
        [DllImport(CJSONDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaopen_cjson_safe(IntPtr L);
        [DllImport(LPEGDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaopen_lpeg(IntPtr L);
        [DllImport(BITDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaopen_bit(IntPtr L);
        [DllImport(SOCKETDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int luaopen_socket_core(IntPtr L);

        // lua-protobuf has no Debian package: a plain stand-in that registers an empty `pb` table
        // (package.loaded.pb and the global pb) and returns it.
        public static int luaopen_pb(IntPtr L)
        {
            lua_newtable(L);
            lua_getfield(L, LuaIndexes.LUA_REGISTRYINDEX, "_LOADED");
            lua_pushvalue(L, -2);
            lua_setfield(L, -2, "pb");
            lua_pop(L, 1);
            lua_pushvalue(L, -1);
            lua_setfield(L, LuaIndexes.LUA_GLOBALSINDEX, "pb");
            return 1;
        }

        // --- Lua 5.1 macros ---
        public static void lua_pop(IntPtr L, int n) { lua_settop(L, -n - 1); }
        public static void lua_newtable(IntPtr L) { lua_createtable(L, 0, 0); }
        public static int lua_upvalueindex(int i) { return LuaIndexes.LUA_GLOBALSINDEX - i; }
        public static bool lua_isnumber(IntPtr L, int idx) { return lua_isnumber_raw(L, idx) != 0; }
        public static bool lua_toboolean(IntPtr L, int idx) { return lua_toboolean_raw(L, idx) != 0; }
        public static void lua_pushboolean(IntPtr L, bool value) { lua_pushboolean_raw(L, value ? 1 : 0); }
        public static void lua_pushinteger(IntPtr L, long n) { lua_pushnumber(L, n); }
        public static void lua_getglobal(IntPtr L, string name) { lua_getfield(L, LuaIndexes.LUA_GLOBALSINDEX, name); }

        public static void lua_pushlstring(IntPtr L, byte[] str, int size)
        {
            lua_pushlstring_raw(L, str ?? new byte[0], (IntPtr)size);
        }

        public static void lua_pushstring(IntPtr L, string str)
        {
            if (str == null)
            {
                lua_pushnil(L);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            lua_pushlstring_raw(L, bytes, (IntPtr)bytes.Length);
        }

        public static byte[] lua_tobytes(IntPtr L, int idx)
        {
            IntPtr len;
            IntPtr p = lua_tolstring(L, idx, out len);
            if (p == IntPtr.Zero) return null;
            byte[] buf = new byte[(int)len];
            Marshal.Copy(p, buf, 0, buf.Length);
            return buf;
        }

        public static string lua_tostring(IntPtr L, int idx)
        {
            byte[] buf = lua_tobytes(L, idx);
            return buf == null ? null : Encoding.UTF8.GetString(buf);
        }

        public static int luaL_loadbuffer(IntPtr L, byte[] buff, int size, string name)
        {
            return luaL_loadbuffer_raw(L, buff, (IntPtr)size, name);
        }

        public static string luaL_typename(IntPtr L, int idx)
        {
            switch (lua_type(L, idx))
            {
                case LuaTypes.LUA_TNONE: return "no value";
                case LuaTypes.LUA_TNIL: return "nil";
                case LuaTypes.LUA_TBOOLEAN: return "boolean";
                case LuaTypes.LUA_TLIGHTUSERDATA: return "userdata";
                case LuaTypes.LUA_TNUMBER: return "number";
                case LuaTypes.LUA_TSTRING: return "string";
                case LuaTypes.LUA_TTABLE: return "table";
                case LuaTypes.LUA_TFUNCTION: return "function";
                case LuaTypes.LUA_TUSERDATA: return "userdata";
                default: return "thread";
            }
        }

        // --- checks (throw LuaException; the Wrap files' catch blocks turn it into a Lua error) ---
        public static double luaL_checknumber(IntPtr L, int stackPos)
        {
            // In tolua# this is Lua's C luaL_checknumber, which raises "bad argument #n to 'name'
            // (number expected, got x)" as a Lua error at once. Here a LuaException is thrown, and
            // its message names no function. A numeric string still passes, as in Lua, because
            // lua_isnumber accepts it.
            if (!lua_isnumber(L, stackPos)) throw ArgError(L, stackPos, "number");
            return lua_tonumber(L, stackPos);
        }

        public static bool luaL_checkboolean(IntPtr luaState, int index)
        {
            // tolua# raises a Lua type error here. This stub throws a LuaException that uses the
            // same message format as luaL_checknumber, and it accepts only a real boolean, not nil
            // or any other value.
            if (lua_type(luaState, index) != LuaTypes.LUA_TBOOLEAN) throw ArgError(luaState, index, "boolean");
            return lua_toboolean(luaState, index);
        }

        // int64 travels as a Lua number (a double: exact up to 2^53); a numeric string is accepted too.
        public static long tolua_checkint64(IntPtr L, int stackPos)
        {
            if (lua_type(L, stackPos) == LuaTypes.LUA_TSTRING)
            {
                long v;
                if (long.TryParse(lua_tostring(L, stackPos), out v)) return v;
            }
            return (long)luaL_checknumber(L, stackPos);
        }

        public static void tolua_pushint64(IntPtr L, long n)
        {
            lua_pushnumber(L, n);
        }

        internal static LuaException ArgError(IntPtr L, int stackPos, string expected)
        {
            return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", stackPos, expected, luaL_typename(L, stackPos)));
        }

        // --- errors raised by C# functions called from Lua ---
        public static int luaL_throw(IntPtr L, string message)
        {
            // In tolua# this call raises the Lua error at once and never returns. Here it only
            // records the message and returns 0, so the rest of the calling C# function still
            // runs. The error is raised only after that function returns to the dispatcher.
            pendingError = message;
            return 0;
        }

        public static int toluaL_exception(IntPtr L, Exception e)
        {
            return toluaL_exception(L, e, null, null);
        }

        // With a message: used when the object was not found (o == null), as in "attempt to index x on a nil
        // value"; otherwise the exception's own message is raised.
        public static int toluaL_exception(IntPtr L, Exception e, object o, string msg = null)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            pendingError = (o == null && msg != null) ? msg : (e is LuaException ? e.Message : e.GetType().Name + ": " + e.Message);
            return 0;
        }
    }
}

// Stand-in for tolua#'s ToLua, TypeChecker and object translator (the ToLua Lua binding, not available here):
// the Check/To/Push helpers the Wrap files call. How values travel:
// nil <-> null; numbers, strings and booleans as themselves (enums and int64 as numbers); byte[] and
// LuaByteBuffer as Lua strings; Vector2/3/4 as tables {x=,y=[,z=][,w=]}, Color as {r=,g=,b=,a=}; arrays as
// 1-based tables; a Lua function as a LuaFunction; any other C# object as a userdata holding a handle, with the
// metatable of its type's registered class (or of the nearest registered base class).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;

namespace LuaInterface
{
    // C# objects pushed to Lua, by the handle their userdata holds
    static class ObjectTranslator
    {
        class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        static readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        static readonly Dictionary<object, int> ids = new Dictionary<object, int>(new RefComparer());
        static int nextId = 1;

        public static bool TryGetId(object o, out int id)
        {
            return ids.TryGetValue(o, out id);
        }

        public static int Add(object o)
        {
            int id = nextId++;
            objects[id] = o;
            ids[o] = id;
            return id;
        }

        public static object Get(int id)
        {
            object o;
            objects.TryGetValue(id, out o);
            return o;
        }

        public static void Release(int id)
        {
            object o;
            if (!objects.TryGetValue(id, out o)) return;
            objects.Remove(id);
            int current;
            if (ids.TryGetValue(o, out current) && current == id) ids.Remove(o);
        }
    }

    public static class ToLua
    {
        // ---- reading ----

        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = LuaDLL.lua_gettop(L);
            if (n != count)
            {
                throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
            }
        }

        public static string CheckString(IntPtr L, int stackPos)
        {
            switch (LuaDLL.lua_type(L, stackPos))
            {
                case LuaTypes.LUA_TNIL: return null;
                case LuaTypes.LUA_TSTRING:
                case LuaTypes.LUA_TNUMBER: return LuaDLL.lua_tostring(L, stackPos);
            }
            throw LuaDLL.ArgError(L, stackPos, "string");
        }

        public static string ToString(IntPtr L, int stackPos)
        {
            LuaTypes t = LuaDLL.lua_type(L, stackPos);
            return t == LuaTypes.LUA_TSTRING || t == LuaTypes.LUA_TNUMBER ? LuaDLL.lua_tostring(L, stackPos) : null;
        }

        public static byte[] CheckByteBuffer(IntPtr L, int stackPos)
        {
            switch (LuaDLL.lua_type(L, stackPos))
            {
                case LuaTypes.LUA_TNIL: return null;
                case LuaTypes.LUA_TSTRING: return LuaDLL.lua_tobytes(L, stackPos);
                case LuaTypes.LUA_TUSERDATA:
                    object o = ToObject(L, stackPos);
                    if (o is byte[]) return (byte[])o;
                    if (o is LuaByteBuffer) return ((LuaByteBuffer)o).buffer;
                    break;
            }
            throw LuaDLL.ArgError(L, stackPos, "string");
        }

        public static LuaFunction ToLuaFunction(IntPtr L, int stackPos)
        {
            if (LuaDLL.lua_type(L, stackPos) != LuaTypes.LUA_TFUNCTION) return null;
            LuaDLL.lua_pushvalue(L, stackPos);
            int reference = LuaDLL.luaL_ref(L, LuaIndexes.LUA_REGISTRYINDEX);
            return new LuaFunction(reference, LuaState.Get(L));
        }

        public static LuaFunction CheckLuaFunction(IntPtr L, int stackPos)
        {
            LuaTypes t = LuaDLL.lua_type(L, stackPos);
            if (t == LuaTypes.LUA_TNIL) return null;
            if (t != LuaTypes.LUA_TFUNCTION) throw LuaDLL.ArgError(L, stackPos, "function");
            return ToLuaFunction(L, stackPos);
        }

        public static Delegate CheckDelegate(Type t, IntPtr L, int stackPos)
        {
            if (LuaDLL.lua_type(L, stackPos) == LuaTypes.LUA_TUSERDATA)
            {
                Delegate d = ToObject(L, stackPos) as Delegate;
                if (d != null && t.IsInstanceOfType(d)) return d;
                throw LuaDLL.ArgError(L, stackPos, t.Name);
            }
            return DelegateTraits.Create(t, CheckLuaFunction(L, stackPos));
        }

        public static Delegate CheckDelegate<T>(IntPtr L, int stackPos)
        {
            return CheckDelegate(typeof(T), L, stackPos);
        }

        // the C# object of a userdata, or the plain value of anything else (numbers as double)
        public static object ToObject(IntPtr L, int stackPos)
        {
            switch (LuaDLL.lua_type(L, stackPos))
            {
                case LuaTypes.LUA_TNUMBER: return LuaDLL.lua_tonumber(L, stackPos);
                case LuaTypes.LUA_TSTRING: return LuaDLL.lua_tostring(L, stackPos);
                case LuaTypes.LUA_TBOOLEAN: return LuaDLL.lua_toboolean(L, stackPos);
                case LuaTypes.LUA_TFUNCTION: return ToLuaFunction(L, stackPos);
                case LuaTypes.LUA_TUSERDATA:
                    int id;
                    return GetHandle(L, stackPos, out id) ? ObjectTranslator.Get(id) : null;
            }
            return null;
        }

        public static object CheckObject(IntPtr L, int stackPos, Type type)
        {
            LuaTypes t = LuaDLL.lua_type(L, stackPos);
            if (t == LuaTypes.LUA_TNIL) return null;
            if (t == LuaTypes.LUA_TUSERDATA)
            {
                int id;
                if (GetHandle(L, stackPos, out id))
                {
                    object o = ObjectTranslator.Get(id);
                    if (o == null || type.IsInstanceOfType(o)) return o;
                }
            }
            throw LuaDLL.ArgError(L, stackPos, type.Name);
        }

        public static object CheckObject<T>(IntPtr L, int stackPos)
        {
            return CheckObject(L, stackPos, typeof(T));
        }

        public static T[] CheckObjectArray<T>(IntPtr L, int stackPos)
        {
            LuaTypes t = LuaDLL.lua_type(L, stackPos);
            if (t == LuaTypes.LUA_TNIL) return null;
            if (t != LuaTypes.LUA_TTABLE) throw LuaDLL.ArgError(L, stackPos, typeof(T).Name + "[]");
            int abs = AbsIndex(L, stackPos);
            int n = (int)LuaDLL.lua_objlen(L, abs);
            T[] array = new T[n];
            for (int i = 0; i < n; i++)
            {
                LuaDLL.lua_rawgeti(L, abs, i + 1);
                array[i] = (T)ToVarObject(L, -1, typeof(T));
                LuaDLL.lua_pop(L, 1);
            }
            return array;
        }

        public static Vector2 ToVector2(IntPtr L, int stackPos)
        {
            return new Vector2(Field(L, stackPos, "x", 0), Field(L, stackPos, "y", 0));
        }

        public static Vector3 ToVector3(IntPtr L, int stackPos)
        {
            return new Vector3(Field(L, stackPos, "x", 0), Field(L, stackPos, "y", 0), Field(L, stackPos, "z", 0));
        }

        public static Vector4 ToVector4(IntPtr L, int stackPos)
        {
            return new Vector4(Field(L, stackPos, "x", 0), Field(L, stackPos, "y", 0), Field(L, stackPos, "z", 0), Field(L, stackPos, "w", 0));
        }

        public static Color ToColor(IntPtr L, int stackPos)
        {
            return new Color(Field(L, stackPos, "r", 0), Field(L, stackPos, "g", 0), Field(L, stackPos, "b", 0), Field(L, stackPos, "a", 1));
        }

        // The value at stackPos as type t (for LuaFunction results, DoString<T> and the reflection types);
        // nil gives t's default.
        internal static object ToVarObject(IntPtr L, int stackPos, Type t)
        {
            LuaTypes lt = LuaDLL.lua_type(L, stackPos);
            if (lt == LuaTypes.LUA_TNIL || lt == LuaTypes.LUA_TNONE)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(object)) return ToObject(L, stackPos);
            if (t == typeof(string)) return CheckString(L, stackPos);
            if (t == typeof(bool)) return LuaDLL.lua_toboolean(L, stackPos);
            if (t.IsEnum) return Enum.ToObject(t, (long)LuaDLL.luaL_checknumber(L, stackPos));
            if (t.IsPrimitive)
            {
                double d = LuaDLL.luaL_checknumber(L, stackPos);
                return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? d : Math.Truncate(d), t);
            }
            if (t == typeof(Vector2)) return ToVector2(L, stackPos);
            if (t == typeof(Vector3)) return ToVector3(L, stackPos);
            if (t == typeof(Vector4)) return ToVector4(L, stackPos);
            if (t == typeof(Color)) return ToColor(L, stackPos);
            if (t == typeof(byte[])) return CheckByteBuffer(L, stackPos);
            if (t == typeof(LuaByteBuffer)) return new LuaByteBuffer(CheckByteBuffer(L, stackPos));
            if (t == typeof(LuaFunction)) return CheckLuaFunction(L, stackPos);
            if (typeof(Delegate).IsAssignableFrom(t)) return CheckDelegate(t, L, stackPos);
            return CheckObject(L, stackPos, t);
        }

        // ---- writing ----

        public static void Push(IntPtr L, object obj)
        {
            if (obj == null)
            {
                LuaDLL.lua_pushnil(L);
                return;
            }
            if (obj is string) { LuaDLL.lua_pushstring(L, (string)obj); return; }
            if (obj is bool) { LuaDLL.lua_pushboolean(L, (bool)obj); return; }
            if (obj is Enum) { LuaDLL.lua_pushnumber(L, Convert.ToDouble(Convert.ChangeType(obj, Enum.GetUnderlyingType(obj.GetType())))); return; }
            // Every primitive becomes a double here, long and ulong included, so integers beyond
            // 2^53 lose precision. tolua# instead pushes 64-bit integers as its own int64 and
            // uint64 values.
            if (obj is IConvertible && obj.GetType().IsPrimitive) { LuaDLL.lua_pushnumber(L, Convert.ToDouble(obj)); return; }
            if (obj is decimal) { LuaDLL.lua_pushnumber(L, (double)(decimal)obj); return; }
            if (obj is byte[]) { byte[] b = (byte[])obj; LuaDLL.lua_pushlstring(L, b, b.Length); return; }
            if (obj is LuaByteBuffer) { byte[] b = ((LuaByteBuffer)obj).buffer; LuaDLL.lua_pushlstring(L, b, b == null ? 0 : b.Length); return; }
            if (obj is LuaFunction) { PushFunction(L, (LuaFunction)obj); return; }
            if (obj is Vector2) { Push(L, (Vector2)obj); return; }
            if (obj is Vector3) { Push(L, (Vector3)obj); return; }
            if (obj is Vector4) { PushVector4(L, (Vector4)obj); return; }
            if (obj is Color) { PushColor(L, (Color)obj); return; }
            if (obj is Array) { Push(L, (Array)obj); return; }
            if (obj is UnityEngine.Object) { Push(L, (UnityEngine.Object)obj); return; }
            PushUserObject(L, obj);
        }

        public static void Push(IntPtr L, UnityEngine.Object obj)
        {
            if (obj == null)
            {
                LuaDLL.lua_pushnil(L);
                return;
            }
            PushUserObject(L, obj);
        }

        public static void Push(IntPtr L, Array array)
        {
            if (array == null)
            {
                LuaDLL.lua_pushnil(L);
                return;
            }
            LuaDLL.lua_createtable(L, array.Length, 0);
            for (int i = 0; i < array.Length; i++)
            {
                Push(L, array.GetValue(i));
                LuaDLL.lua_rawseti(L, -2, i + 1);
            }
        }

        static void PushFunction(IntPtr L, LuaFunction func)
        {
            if (func == null || !func.IsAlive)
            {
                LuaDLL.lua_pushnil(L);
                return;
            }
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, func.GetReference());
        }

        /// <summary>
        /// Builds a bare table with no metatable, so Lua code can't call vector methods or use
        /// arithmetic operators on it. In tolua#, by contrast, a pushed vector carries the Vector2
        /// or Vector3 class from its Lua-side UnityEngine scripts.
        /// </summary>
        public static void Push(IntPtr L, Vector2 v2)
        {
            LuaDLL.lua_createtable(L, 0, 2);
            SetField(L, "x", v2.x);
            SetField(L, "y", v2.y);
        }

        public static void Push(IntPtr L, Vector3 v3)
        {
            LuaDLL.lua_createtable(L, 0, 3);
            SetField(L, "x", v3.x);
            SetField(L, "y", v3.y);
            SetField(L, "z", v3.z);
        }

        static void PushVector4(IntPtr L, Vector4 v4)
        {
            LuaDLL.lua_createtable(L, 0, 4);
            SetField(L, "x", v4.x);
            SetField(L, "y", v4.y);
            SetField(L, "z", v4.z);
            SetField(L, "w", v4.w);
        }

        static void PushColor(IntPtr L, Color clr)
        {
            LuaDLL.lua_createtable(L, 0, 4);
            SetField(L, "r", clr.r);
            SetField(L, "g", clr.g);
            SetField(L, "b", clr.b);
            SetField(L, "a", clr.a);
        }

        // always as a userdata
        public static void PushObject(IntPtr L, object o)
        {
            if (o == null)
            {
                LuaDLL.lua_pushnil(L);
                return;
            }
            PushUserObject(L, o);
        }

        public static void PushSealed<T>(IntPtr L, T o)
        {
            Push(L, (object)o);
        }

        // ---- metamethods and lifetime ----

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        public static int op_ToString(IntPtr L)
        {
            object obj = ToObject(L, 1);
            LuaDLL.lua_pushstring(L, obj != null ? obj.ToString() : "null");
            return 1;
        }

        // releases the C# object of the userdata at 1 (the userdata then reads as null)
        public static void Destroy(IntPtr L)
        {
            int id;
            if (GetHandle(L, 1, out id)) ObjectTranslator.Release(id);
        }

        // ---- internals ----

        static void PushUserObject(IntPtr L, object o)
        {
            LuaState state = LuaState.Get(L);
            int id;
            if (ObjectTranslator.TryGetId(o, out id))
            {
                LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, state.uboxRef);
                LuaDLL.lua_rawgeti(L, -1, id);
                if (LuaDLL.lua_type(L, -1) == LuaTypes.LUA_TUSERDATA)
                {
                    LuaDLL.lua_remove(L, -2);
                    return;
                }
                LuaDLL.lua_pop(L, 2);
            }
            id = ObjectTranslator.Add(o);
            IntPtr p = LuaDLL.lua_newuserdata(L, (IntPtr)4);
            Marshal.WriteInt32(p, id);
            state.PushMetatable(L, o.GetType());
            LuaDLL.lua_setmetatable(L, -2);
            LuaDLL.lua_rawgeti(L, LuaIndexes.LUA_REGISTRYINDEX, state.uboxRef);
            LuaDLL.lua_pushvalue(L, -2);
            LuaDLL.lua_rawseti(L, -2, id);
            LuaDLL.lua_pop(L, 1);
        }

        // the handle of a userdata made by PushUserObject (its metatable is a class table)
        static bool GetHandle(IntPtr L, int stackPos, out int id)
        {
            id = 0;
            if (LuaDLL.lua_type(L, stackPos) != LuaTypes.LUA_TUSERDATA) return false;
            int abs = AbsIndex(L, stackPos);
            if (LuaDLL.lua_getmetatable(L, abs) == 0) return false;
            LuaDLL.lua_pushstring(L, ".cs");
            LuaDLL.lua_rawget(L, -2);
            bool ours = LuaDLL.lua_toboolean(L, -1);
            LuaDLL.lua_pop(L, 2);
            if (!ours) return false;
            id = Marshal.ReadInt32(LuaDLL.lua_touserdata(L, abs));
            return true;
        }

        internal static int AbsIndex(IntPtr L, int idx)
        {
            return idx < 0 && idx > LuaIndexes.LUA_REGISTRYINDEX ? LuaDLL.lua_gettop(L) + idx + 1 : idx;
        }

        static void SetField(IntPtr L, string key, double value)
        {
            LuaDLL.lua_pushstring(L, key);
            LuaDLL.lua_pushnumber(L, value);
            LuaDLL.lua_rawset(L, -3);
        }

        // a number field of a plain table (raw access, so no metamethod runs)
        internal static float Field(IntPtr L, int stackPos, string key, float def)
        {
            if (LuaDLL.lua_type(L, stackPos) != LuaTypes.LUA_TTABLE) return def;
            int abs = AbsIndex(L, stackPos);
            LuaDLL.lua_pushstring(L, key);
            LuaDLL.lua_rawget(L, abs);
            float value = LuaDLL.lua_type(L, -1) == LuaTypes.LUA_TNUMBER ? (float)LuaDLL.lua_tonumber(L, -1) : def;
            LuaDLL.lua_pop(L, 1);
            return value;
        }

        internal static bool HasNumberField(IntPtr L, int stackPos, string key)
        {
            if (LuaDLL.lua_type(L, stackPos) != LuaTypes.LUA_TTABLE) return false;
            int abs = AbsIndex(L, stackPos);
            LuaDLL.lua_pushstring(L, key);
            LuaDLL.lua_rawget(L, abs);
            bool has = LuaDLL.lua_type(L, -1) == LuaTypes.LUA_TNUMBER;
            LuaDLL.lua_pop(L, 1);
            return has;
        }
    }

    public static class TypeChecker
    {
        public static bool CheckTypes<T1>(IntPtr L, int pos)
        {
            return CheckType(typeof(T1), L, pos);
        }

        public static bool CheckTypes<T1, T2>(IntPtr L, int pos)
        {
            return CheckType(typeof(T1), L, pos) && CheckType(typeof(T2), L, pos + 1);
        }

        // whether the value at pos can be read as t (nil passes for reference types)
        static bool CheckType(Type t, IntPtr L, int pos)
        {
            LuaTypes lt = LuaDLL.lua_type(L, pos);
            if (t == typeof(object)) return lt != LuaTypes.LUA_TNONE;
            if (t == typeof(string)) return lt == LuaTypes.LUA_TSTRING || lt == LuaTypes.LUA_TNIL;
            if (t == typeof(bool)) return lt == LuaTypes.LUA_TBOOLEAN;
            if (t.IsPrimitive || t.IsEnum) return lt == LuaTypes.LUA_TNUMBER;
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4))
            {
                return ToLua.HasNumberField(L, pos, "x") && ToLua.HasNumberField(L, pos, "y");
            }
            if (t == typeof(Color)) return ToLua.HasNumberField(L, pos, "r");
            if (t == typeof(byte[]) || t == typeof(LuaByteBuffer)) return lt == LuaTypes.LUA_TSTRING || lt == LuaTypes.LUA_TNIL;
            if (t == typeof(LuaFunction) || typeof(Delegate).IsAssignableFrom(t)) return lt == LuaTypes.LUA_TFUNCTION || lt == LuaTypes.LUA_TNIL;
            if (lt == LuaTypes.LUA_TNIL) return !t.IsValueType;
            if (lt != LuaTypes.LUA_TUSERDATA) return false;
            object o = ToLua.ToObject(L, pos);
            return o != null && t.IsInstanceOfType(o);
        }
    }
}

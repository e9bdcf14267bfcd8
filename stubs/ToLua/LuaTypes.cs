// Stand-in for tolua#'s small support types (the ToLua Lua binding, not available here): the
// MonoPInvokeCallback attribute the Wrap files carry, LuaException, LuaByteBuffer (bytes that travel to Lua as a
// Lua string) and the table through which the project's DelegateFactory makes C# delegates from Lua functions.
using System;
using System.Collections.Generic;

namespace LuaInterface
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t)
        {
        }
    }

    public class LuaException : Exception
    {
        public LuaException(string msg) : base(msg)
        {
        }
    }

    public class LuaByteBuffer
    {
        public byte[] buffer;

        public LuaByteBuffer(byte[] buf)
        {
            buffer = buf;
        }
    }

    public delegate Delegate DelegateCreate(LuaFunction func);

    // Filled by the project's DelegateFactory.Init(): one maker per delegate type that Lua functions are
    // turned into (ToLua.CheckDelegate).
    public static class DelegateTraits
    {
        static readonly Dictionary<Type, DelegateCreate> creators = new Dictionary<Type, DelegateCreate>();

        public static void Init(Type t, DelegateCreate create)
        {
            creators[t] = create;
        }

        public static Delegate Create(Type t, LuaFunction func)
        {
            if (func == null) return null;
            DelegateCreate create;
            if (!creators.TryGetValue(t, out create))
            {
                throw new LuaException("Delegate " + t.FullName + " not register");
            }
            return create(func);
        }
    }
}

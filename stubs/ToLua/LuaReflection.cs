// Stand-in for tolua#'s reflection helpers (the ToLua Lua binding, not available here): EventObject (a Lua
// `event + func` / `event - func` operand) and LuaMethod, LuaField, LuaProperty, LuaConstructor, which reach a
// C# member by reflection with arguments read from the Lua stack. Index 1 holds the helper itself; for an
// instance member index 2 holds the target object and the arguments follow. Only the members the Wrap files
// call are here: nothing in the project makes these objects (tolua's reflection library, which does, is unused).
using System;
using System.Reflection;

namespace LuaInterface
{
    public enum EventOp
    {
        Add = 1,
        Sub = 2,
    }

    public class EventObject
    {
        public EventOp op;
        public Delegate func;
        public Type type;
    }

    public sealed class LuaMethod
    {
        MethodInfo method;

        public int Call(IntPtr L)
        {
            int pos = 2;
            object target = null;
            if (!method.IsStatic)
            {
                target = ToLua.CheckObject(L, pos++, method.DeclaringType);
            }
            object[] args = ReadArgs(L, pos, method.GetParameters());
            object ret = method.Invoke(target, args);
            if (method.ReturnType == typeof(void)) return 0;
            ToLua.Push(L, ret);
            return 1;
        }

        public void Destroy()
        {
            method = null;
        }

        internal static object[] ReadArgs(IntPtr L, int pos, ParameterInfo[] ps)
        {
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                args[i] = ToLua.ToVarObject(L, pos + i, ps[i].ParameterType);
            }
            return args;
        }
    }

    public sealed class LuaField
    {
        FieldInfo field;

        public int Get(IntPtr L)
        {
            object target = field.IsStatic ? null : ToLua.CheckObject(L, 2, field.DeclaringType);
            ToLua.Push(L, field.GetValue(target));
            return 1;
        }

        public int Set(IntPtr L)
        {
            int pos = 2;
            object target = field.IsStatic ? null : ToLua.CheckObject(L, pos++, field.DeclaringType);
            field.SetValue(target, ToLua.ToVarObject(L, pos, field.FieldType));
            return 0;
        }
    }

    public sealed class LuaProperty
    {
        PropertyInfo property;

        bool IsStatic
        {
            get { MethodInfo m = property.GetGetMethod(true) ?? property.GetSetMethod(true); return m.IsStatic; }
        }

        public int Get(IntPtr L)
        {
            object target = IsStatic ? null : ToLua.CheckObject(L, 2, property.DeclaringType);
            ToLua.Push(L, property.GetValue(target, null));
            return 1;
        }

        public int Set(IntPtr L)
        {
            int pos = 2;
            object target = IsStatic ? null : ToLua.CheckObject(L, pos++, property.DeclaringType);
            property.SetValue(target, ToLua.ToVarObject(L, pos, property.PropertyType), null);
            return 0;
        }
    }

    public sealed class LuaConstructor
    {
        ConstructorInfo constructor;

        public int Call(IntPtr L)
        {
            object[] args = LuaMethod.ReadArgs(L, 2, constructor.GetParameters());
            ToLua.PushObject(L, constructor.Invoke(args));
            return 1;
        }

        public void Destroy()
        {
            constructor = null;
        }
    }
}

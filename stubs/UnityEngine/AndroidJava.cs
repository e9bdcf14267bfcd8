// Stand-in for UnityEngine's AndroidJavaClass and AndroidJavaObject (Unity engine, not available here): there
// is no Java VM here. Every call prints its name and arguments; where an AndroidJavaObject is asked for it
// returns another such stand-in object, otherwise the default value of the asked type.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // What the object stands for, e.g. "com.unity3d.player.UnityPlayer.currentActivity".
        protected readonly string m_Name;

        protected AndroidJavaObject(string name, bool unused) { m_Name = name; }

        public void Call(string methodName, params object[] args)
        {
            Print(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Print(methodName + "<" + typeof(ReturnType).Name + ">", args);
            return Result<ReturnType>(m_Name + "." + methodName + "()");
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Console.WriteLine("AndroidJava " + m_Name + ".GetStatic<" + typeof(FieldType).Name + ">(" + fieldName + ")");
            return Result<FieldType>(m_Name + "." + fieldName);
        }

        static T Result<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name, false);
            return default(T);
        }

        void Print(string methodName, object[] args)
        {
            string list = args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a is string ? "\"" + a + "\"" : a.ToString()));
            Console.WriteLine("AndroidJava " + m_Name + "." + methodName + "(" + list + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}

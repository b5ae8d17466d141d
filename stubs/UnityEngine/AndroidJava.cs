// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: calls reach, by reflection, the class of that Java name in the Android assembly.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static Assembly java;

        Type type;
        object obj;

        internal AndroidJavaObject(Type type, object obj)
        {
            this.type = type;
            this.obj = obj;
        }

        protected AndroidJavaObject(string className)
        {
            java = java ?? Assembly.Load("Android");
            type = java.GetType(className);
            if (type == null)
                throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        /// <summary>
        /// Dispose does nothing here, while Unity's releases the Java object reference.
        /// </summary>
        public void Dispose()
        {
        }

        public void Call(string methodName, params object[] args)
        {
            invoke(BindingFlags.InvokeMethod | BindingFlags.Instance, methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return convert<ReturnType>(invoke(BindingFlags.InvokeMethod | BindingFlags.Instance, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            invoke(BindingFlags.InvokeMethod | BindingFlags.Static, methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return convert<ReturnType>(invoke(BindingFlags.InvokeMethod | BindingFlags.Static, methodName, args));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return convert<FieldType>(invoke(BindingFlags.GetField | BindingFlags.GetProperty | BindingFlags.Static, fieldName, new object[0]));
        }

        object invoke(BindingFlags flags, string name, object[] args)
        {
            try
            {
                // Calls reach a .NET type through reflection rather than a Java object through
                // JNI, and only public members are found.
                return type.InvokeMember(name, flags | BindingFlags.Public, null, obj, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        static T convert<T>(object value)
        {
            if (value == null)
                return default(T);
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            if (value is IConvertible)
                return (T)Convert.ChangeType(value, typeof(T));
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (Unity engine): no Java here; each call is printed
// as one line "AndroidJava: <class>.<method>(<args>)".
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;

        internal AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) { Print(methodName, args); }

        internal void Print(string methodName, object[] args)
        {
            string summary = string.Join(", ", (args ?? new object[0]).Select(a => a is Array arr ? a.GetType().GetElementType().Name + "[" + arr.Length + "]" : Convert.ToString(a)));
            Console.WriteLine("AndroidJava: " + className + "." + methodName + "(" + summary + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            // Unlike Unity, which returns the Java call's result, a T of AndroidJavaObject gets a
            // new object of this class name, and any other T gets default(T).
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className) : default(T);
        }
    }
}

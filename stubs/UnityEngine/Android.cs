// Stand-in for Unity's Android bridge, the device's side: every call is printed with its class, method and
// arguments. The MM billing wrapper answers an order unpaid, as the Java side would through UnitySendMessage.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Only a test's own call may set this: then an MM order answers paid.</summary>
        public static bool mmOrdersPaid;

        protected readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public void Call(string methodName, params object[] args)
        {
            Print("Call", methodName, args);
            if (className.EndsWith(".payWrapperMM") && methodName == "Unity_Order")
            {
                string info = "order " + args[0] + (mmOrdersPaid ? " paid" : " unpaid");
                Engine.CallAll(mmOrdersPaid ? "Handler_PaySucceed" : "Handler_PayFailed", info);
            }
        }

        public void CallStatic(string methodName, params object[] args) { Print("CallStatic", methodName, args); }

        void Print(string kind, string methodName, object[] args)
        {
            var shown = Array.ConvertAll(args ?? new object[0], a => a is AndroidJavaObject ? ((AndroidJavaObject)a).className : Convert.ToString(a));
            Debug.Log("Android " + kind + ": " + className + "." + methodName + "(" + string.Join(", ", shown) + ")");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject (the engine is not on these machines). There is no
// Java VM or device bridge here, so every call into Java fails with an AndroidJavaException, as the bridge does
// when it can't reach the class; the game's own error handling then runs.
using System;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        protected Exception NoBridge(string member)
        {
            return new AndroidJavaException("java.lang.ClassNotFoundException: " + className + " (no Android bridge; " + member + ")");
        }
        public void Call(string methodName, params object[] args) { throw NoBridge(methodName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) { throw NoBridge(fieldName); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NoBridge(methodName); }
    }
}

// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass and AndroidJavaException: the Java side of an Android player on which only the game is installed.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A handle on a Java object. The Unity player's current activity and its package manager answer; another
    /// package's launch intent is null, as Android gives for an app that is not installed; starting a null intent
    /// throws, and so does any other call, as a failed JNI call does.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity" && args.Length == 1 && args[0] == null)
            {
                throw new AndroidJavaException("java.lang.NullPointerException: startActivity with a null intent");
            }
            throw NoSuch(methodName);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (typeof(ReturnType) == typeof(AndroidJavaObject) && methodName == "getPackageManager")
            {
                return (ReturnType)(object)new AndroidJavaObject("android.content.pm.PackageManager");
            }
            if (typeof(ReturnType) == typeof(AndroidJavaObject) && methodName == "getLaunchIntentForPackage")
            {
                return default(ReturnType);
            }
            throw NoSuch(methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(AndroidJavaObject) && fieldName == "currentActivity")
            {
                return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
            }
            throw NoSuch(fieldName);
        }

        public void Dispose()
        {
        }

        private AndroidJavaException NoSuch(string member)
        {
            return new AndroidJavaException("java.lang.NoSuchMethodError: " + _className + "." + member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }
}

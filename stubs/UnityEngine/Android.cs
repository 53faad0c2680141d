// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: this machine has no Android, so making one throws, as off-device Unity fails.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("AndroidJavaObject: there is no Java VM off an Android device (" + className + ").");
        }

        public void Call(string methodName, params object[] args)
        {
            throw new NotSupportedException();
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            throw new NotSupportedException();
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

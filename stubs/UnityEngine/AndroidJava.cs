// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject): prints each call it is asked to make.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            string list = string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a is string ? "\"" + a + "\"" : a.ToString()));
            Debug.Log("AndroidJava: " + className + "." + methodName + "(" + list + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            // Logs the read and returns default(T), unlike Unity, which returns the value of the
            // static Java field.
            Debug.Log("AndroidJava: get " + className + "." + fieldName);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}

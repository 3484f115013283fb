// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (the Android JNI bridge): there is no Java VM here.
// A Java class that has a stand-in of the same full name in this assembly (a static class, e.g. stubs/Storage) gets the
// static calls by method name; the other classes of the build (Android's, the Unity player's and the game's own helpers,
// android.*, com.unity3d.*, com.welveren.*) do nothing and answer the default value. Any other class (a third-party agent
// or SDK this build lacks, such as the Bugly agent) is not found, as JNI says: the constructor throws AndroidJavaException.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly Type standIn;
		public AndroidJavaObject(string className, params object[] args)
		{
			standIn = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (standIn == null && !className.StartsWith("android.") && !className.StartsWith("com.unity3d.") && !className.StartsWith("com.welveren."))
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args)
		{
			var m = standIn == null ? null : standIn.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
			return m == null ? default(T) : (T)m.Invoke(null, args);
		}
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

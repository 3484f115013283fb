// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass (the Android JNI bridge): there is no Java VM here,
// so calls do nothing and answer the default value; the device's network state (the game's NetworkUtil helper)
// is answered from Application.internetReachability.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_Class;
		public AndroidJavaObject(string className, params object[] args) { m_Class = className; }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (m_Class == "com.welveren.utils.NetworkUtil" && methodName == "getNetworkState" && typeof(T) == typeof(int))
			{
				var r = Application.internetReachability;
				return (T)(object)(r == NetworkReachability.ReachableViaLocalAreaNetwork ? 2 : r == NetworkReachability.ReachableViaCarrierDataNetwork ? 1 : 0);
			}
			return default(T);
		}
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

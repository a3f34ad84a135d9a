// Stand-in for UnityEngine's Android bridge: present for the compiler only (the platform here is never Android).
using System;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		internal AndroidJavaObject() { }
		public T Call<T>(string method, params object[] args) => throw new NotSupportedException("Android only");
		public T CallStatic<T>(string method, params object[] args) => throw new NotSupportedException("Android only");
		public T Get<T>(string field) => throw new NotSupportedException("Android only");
		public T GetStatic<T>(string field) => throw new NotSupportedException("Android only");
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject {
		/// <summary>
		/// Always throws here, while Unity on Android binds the named Java class.
		/// </summary>
		public AndroidJavaClass(string className) => throw new NotSupportedException("Android only");
	}
	public static class AndroidJNI {
		public static int AttachCurrentThread() => throw new NotSupportedException("Android only");
	}
}

// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNI): answers only the Java
// calls the game makes on the device (locale, current activity, Moga getters, NetworkState, toast and share),
// and reports toasts and shares through s_report.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public static Action<string> s_report;
		public static string s_language = "en";
		public static string s_appVersion = "1.0.0";

		protected string m_className;

		public AndroidJavaObject(string className) { m_className = className; }

		/// <summary>
		/// Always IntPtr.Zero here, while Unity returns the underlying JNI object pointer.
		/// </summary>
		public IntPtr GetRawObject() { return IntPtr.Zero; }

		/// <summary>
		/// Unlike Unity, which invokes the Java method through JNI, this stub answers only
		/// Locale.getLanguage and throws NotSupportedException otherwise.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (m_className == "java/util/Locale" && methodName == "getLanguage")
				return (T)(object)s_language;
			throw new NotSupportedException(m_className + "." + methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "getDefault":
					return (T)(object)new AndroidJavaObject(m_className);
				case "getMogaKeyPressed":
				case "getMogaKeyDown":
				case "getMogaConnectionState":
					return (T)(object)0;
				case "getMogaAxisX":
				case "getMogaAxisY":
					return (T)(object)0f;
				case "checknetworkStatus":
					return (T)(object)(Application.internetReachability == NetworkReachability.NotReachable ? "NONE" : "WIFI");
				case "getAppVersion":
					return (T)(object)s_appVersion;
			}
			throw new NotSupportedException(m_className + "." + methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (s_report != null)
				s_report(methodName + " " + string.Join(" ", Array.ConvertAll(args, a => Convert.ToString(a))));
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)(object)new AndroidJavaObject(m_className + "." + fieldName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static IntPtr NewGlobalRef(IntPtr obj) { return obj; }
	}
}
